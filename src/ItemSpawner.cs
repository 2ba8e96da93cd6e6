/*
 * Adds a new vehicle instance as a child after a random 2 to 6 second wait, then waits again, with
 * no end. Right picks the right-side scenes and Bicycle picks bicycles over cars, giving four
 * scene choices, and each spawn calls spawnertimer again to keep the chain going.
 */
using Godot;
using System;

public partial class ItemSpawner : StaticBody2D
{
	
	[Export] public bool Right = false;
	[Export] public bool Bicycle = false;
	[Export] public PackedScene ObjectToSpawn;

	public override void _Ready()
	{
		spawnertimer();
	}
	
	public async void spawnertimer(){
		
	   var rng = new RandomNumberGenerator();
	   rng.Randomize();
	   float randomValue = rng.RandfRange(2f, 6f);
	   
	   // The first true lets this timer keep counting while the tree is paused.
	   await ToSignal(GetTree().CreateTimer(randomValue,true,false,false), "timeout");
	   if(!Right){
			if(!Bicycle){
				PackedScene scene  = (PackedScene)GD.Load("res://car_left.tscn");
				Node car = scene.Instantiate();
				// Vehicles are children of this spawner, so they are freed along with it.
				AddChild(car);
				spawnertimer();				
			}
			else{
				PackedScene scene  = (PackedScene)GD.Load("res://BicycleLeft.tscn");
				Node car = scene.Instantiate();
				AddChild(car);
				spawnertimer();				
			}

	   }else{
			if(!Bicycle){
				
				PackedScene scene  = (PackedScene)GD.Load("res://CarRight.tscn");
				Node car = scene.Instantiate();
				AddChild(car);
				spawnertimer();				
			}
			else{
				PackedScene scene  = (PackedScene)GD.Load("res://BicycleRight.tscn");
				Node car = scene.Instantiate();
				AddChild(car);
				spawnertimer();
			}
	   }
	}

}
