/*
 * Moves the node along a random heading at 50 units per second for one second while it grows and
 * fades, then frees it; it only changes while it is visible.
 */
using Godot;

public partial class RandomDirection : Node2D
{
    private Vector2 direction;
    private float timeElapsed = 0f;
    private const float lifetime = 1f;
    private float speed = 50f;
    private Sprite2D sprite;

    public override void _Ready()
    {
        // Rotating the unit right vector by a random angle from 0 to Tau gives any heading at
        // length 1.
        direction = Vector2.Right.Rotated((float)GD.RandRange(0, Mathf.Tau));
        sprite = GetNode<Sprite2D>("Sprite2D");
        Modulate = new Color(1, 1, 1, 1);
        Scale = Vector2.One;
    }

    public override void _Process(double delta)
    {
        if (Visible)
        {
            float dt = (float)delta;
            timeElapsed += dt;
            Position += direction * speed * dt;
            // Scale grows linearly with age; at 0.5 s it is 1.5.
            float scaleAmount = 1f + timeElapsed;
            Scale = new Vector2(scaleAmount, scaleAmount);
            // Alpha falls from 1 to 0 over the lifetime, and the clamp holds it at 0 when a frame
            // overshoots.
            float alpha = Mathf.Clamp(1f - (timeElapsed / lifetime), 0f, 1f);
            Modulate = new Color(1, 1, 1, alpha);
            if (timeElapsed >= lifetime)
            {
                QueueFree();
            }
        }
    }
}
