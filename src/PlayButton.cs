/*
 * Hides itself when pressed and sets the static isPressed flag, which Options reads each frame to
 * hide its own button.
 */
using Godot;

public partial class PlayButton : TextureButton
{
	public static bool isPressed;
    public override void _Ready()
    {
        Pressed += OnButtonPressed;
    }

    private void OnButtonPressed()
    {
        Visible = false;
		GD.Print("Button Pressed");
        isPressed = true;
    }

    public override void _Process(double delta)
    {
    }
}
