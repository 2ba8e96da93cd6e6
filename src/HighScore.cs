using Godot;

public partial class HighScore : Label
{
	public static int HScore;
	

	// Called when the node enters the scene tree for the first time.
	public override void _Ready()
	{
		this.Text = HScore.ToString();
	}
	public void AddHighScore()
	{
		// Only a strictly higher score replaces the record, so a tie leaves it as is.
		if (Score.score > HScore)
		{
			HScore = Score.score;
			// Save the new high score to the DataSaver
			DataSaver.SaveHScore = HScore;
		}
		this.Text = HScore.ToString();
	}
	
	 public override void _Process(double delta)
	{
		AddHighScore();
		// Hidden while a round is running and shown again once PlayButton.isPressed is false.
		if (PlayButton.isPressed){Visible = false;}
		if(!PlayButton.isPressed){Visible = true;}	
	}
}
