using Godot;

public partial class ExitButton : Button
{
	// Called when the node enters the scene tree for the first time.
	public override void _Ready()
	{
		Pressed += OnButtonPressed;
	}
	private void OnButtonPressed()
	{
		GD.Print("Button Pressed");
		GetTree().Quit();
	}
	public override void _PhysicsProcess(double delta)
	{
		// Visibility is recomputed every physics frame, so it follows PlayButton.isPressed both
		// ways.
		if(PlayButton.isPressed){
			Visible = false;
		}
		else{
			Visible = true;
		}
	}

}
