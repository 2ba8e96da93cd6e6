/*
 * On ready, moves the spawner 3200 pixels up (negative y) and picks a road variant from 1 to 9.
 * SpawnObject adds that road scene to the parent at the spawner's position and rotation, and the
 * spawner frees itself once offscreen.
 */
using Godot;

public partial class spawningComponent : StaticBody2D
{
	public string  road =  "res://RandomGeneratingMap/gen1/road";

	public int roadrandom;

	// Called when the node enters the scene tree for the first time.
	public override void _Ready()
	{
		Position =  Position + new Vector2(0,-3200);
		
		RandomNumberGenerator rando = new RandomNumberGenerator();
		rando.Randomize();
		roadrandom = rando.RandiRange(1,9);
	}

	public void SpawnObject()
	{
		 // With roadrandom 4, this loads "road4.tscn" from the gen1 folder.
		 var Scene =GD.Load<PackedScene>(road +roadrandom+".tscn") ;
        StaticBody2D instance = (StaticBody2D)Scene.Instantiate();
		instance.Position = Position;
		instance.Rotation = Rotation;
		GetParent() .AddChild(instance);
		
	}

	private void _on_visible_on_screen_notifier_2d_screen_exited()
	{
		QueueFree();
	}

}
