/*
 * A touch screen button whose ready and per-frame callbacks are both empty.
 */
using Godot;

public partial class SwipeScreen : TouchScreenButton
{
	public override void _Ready()
	{
	
	}

	public override void _Process(double delta)
	{

	}
}
