/*
 * Moves a bicycle left every frame at a speed picked once in _Ready, and frees it when it meets a
 * CarRemove area.
 */
using Godot;

public partial class BicycleLeft : CharacterBody2D
{
	public float Speed;
	public override void _Ready()
	{
		RandomNumberGenerator ran = new RandomNumberGenerator();
		ran.Randomize();
		Speed = ran.RandfRange(500f, 600f);
	}
	private void _on_area_2d_area_entered(Node ob)
	{
		if (ob.IsInGroup("CarRemove"))
		{
			QueueFree();
		}
	}

	public override void _Process(double delta)
	{
		// Scaling by delta keeps the speed per second, not per frame.
		Position += new Vector2(-Speed * (float)delta, 0);
	}

}
