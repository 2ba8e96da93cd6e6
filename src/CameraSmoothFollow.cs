/*
 * Eases the camera toward a target body found through an exported path, doing nothing if the
 * target is missing.
 */
using Godot;

public partial class CameraSmoothFollow : Camera2D
{
	private Vector2 startpos;
	private Vector2 currentPos;

    private float length = 50f;
    private bool isSwiping = false;

	[Export]public NodePath TargetPath;
	private CharacterBody2D target;
	
	public static float SmoothSpeed = 5f;
    public override void _Ready()
    {
		// SmoothSpeed is static and shared, so each camera's _Ready resets it to 5.
		SmoothSpeed = 5;
		if (!string.IsNullOrEmpty(TargetPath))
		{
			target = GetNode<CharacterBody2D>(TargetPath);
		}
		if (target == null)
		{
			GD.PrintErr("Target node not set or invalid.");
		}
	}

	public override void _Process(double delta)
	{
	if(target==null) return;
	Vector2 currentPos=target.GlobalPosition;
	// The weight is SmoothSpeed times delta: at 5 and 0.016 s, the camera closes 8% of the gap
	// each frame.
	GlobalPosition=GlobalPosition.Lerp(currentPos,(float)(SmoothSpeed*delta));
    }
}
