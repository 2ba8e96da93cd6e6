/*
 * A CharacterBody2D node whose ready and per-frame hooks do nothing.
 */
using Godot;

public partial class CollisionRegister : CharacterBody2D
{
	public override void _Ready()
	{
	}
	public override void _Process(double delta)
	{
	}
}
