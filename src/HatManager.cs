using Godot;

public partial class HatManager : Node2D
{
	// Called when the node enters the scene tree for the first time.
	public override void _Ready()
	{
	}
	
	public void ChangeHat(int hatnum)
	{
		// Expects children named hat0 to hat78; a missing one makes GetNode fail. A hatnum outside
		// 0-78 hides every hat.
		for (int x = 0; x < Shop.numberofhats; x++)
		{
			if (x != hatnum)
				GetNode<Sprite2D>("hat" + x).Visible = false;
			else
				GetNode<Sprite2D>("hat" + x).Visible = true;
		}
	}

	// Called every frame. 'delta' is the elapsed time since the previous frame.
	public override void _Process(double delta)
	{
		// Runs every frame, so a change to Shop.hatnum shows up on the next frame.
		ChangeHat(Shop.hatnum);
	}
}
