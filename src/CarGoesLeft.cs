/*
 * Holds an exported Speed of 400, but both engine callbacks are empty.
 */
using Godot;

public partial class CarGoesLeft : StaticBody2D
{
	[Export] public int Speed { get; set; } = 400;
	public override void _Ready()
	{
	}

	public override void _Process(double delta)
	{
	}
}
