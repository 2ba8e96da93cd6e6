/*
 * Reacts to another area entering: when it is in the Player group, logs it and sets a one-time
 * flag.
 */
using Godot;

public partial class Onenter : Area2D
{
	private bool alreadyCollided = false;
	[Export]
	public RoadSpawner spawner;

	private void _on_area_2d_body_entered(Area2D ar) 
	{ 
		if (ar.IsInGroup("Player")) {
			GD.Print("PlayerReg");

			 if (!alreadyCollided) {
			  
				alreadyCollided = true;
			 }
		}

	}


}
