/*
 * Prints a debug line when a Player-group body enters its area.
 */
using Godot;

public partial class OnEnterCollider : CharacterBody2D
{
	private void _on_area_2d_body_entered(Node ob){
		if(ob.IsInGroup("Player"))
		{
			GD.Print("SomethingEntered");
		}
	}
}
