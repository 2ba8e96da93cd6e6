using Godot;

public partial class GameOver : Panel
{
	public AudioStreamPlayer click;
	public Label CoinsLabel = new Label();
	
	/// <summary>
	/// Static so the count survives ReloadCurrentScene; the restart handler must zero it by hand.
	/// </summary>
	public static int Coins;
	public TextureButton RestartButton;
	public static bool game_over;
	public static bool restart;
	public static Timer timer;
	
	

	public override void _Ready()
	{
		click = GetNode<AudioStreamPlayer>("Click");
		timer = GetNode<Timer>("Timer");
		CoinsLabel = GetNode<Label>("CoinsCollected");
		RestartButton = GetNode<TextureButton>("Button");
		 
		// Hide the Panel when the scene starts
		Visible = false;

		// Connect the Timeout signal of the Timer to the timeout method
		timer.Timeout += timeout;

		// Connect the Pressed signal of the RestartButton to a lambda function
		RestartButton.Pressed += () =>
		{
			// Every static flag is reset before the reload, since static fields keep their values
			// across scene reloads.
			game_over = false;
			topdown.isDead = false;
			Coins = 0;
			Score.score = 0;
			PlayButton.isPressed = false;
			click.Play(0.0f);
			GetTree().ReloadCurrentScene();
		};
	}

	private void timeout()
	{
		// Show the Panel when the game is over
		Visible = true;
	}

	public override void _Process(double delta)
	{
		// Refreshed every frame because Coins is a static field written elsewhere, with no change
		// signal.
		CoinsLabel.Text = "Coins: " + Coins.ToString();
	}
}
