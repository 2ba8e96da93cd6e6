/*
 * Slides the body left at Speed units per second, 1800 by default, scaled by frame time.
 */
using Godot;

public partial class carmovingleft : CharacterBody2D
{
	[Export] public int Speed { get; set; } = 1800;
	public override void _Ready()
	{
	}

	public override void _Process(double delta)
	{
		Position += new Vector2(-Speed * (float)delta, 0);
	}
}
