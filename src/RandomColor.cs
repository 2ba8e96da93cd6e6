/*
 * Gives the sprite a random opaque tint once, when it enters the tree.
 */
using Godot;
using System;

public partial class RandomColor : Sprite2D
{
    // Declare random number generator

    private static Random random = new Random();
    public override void _Ready()
	{
        RandomizeColor();
    }
    private void RandomizeColor()
{
    // Each channel is a random value in [0, 1); alpha stays 1, so the sprite is never see-through.
    Color startColor = new Color((float)random.NextDouble(), (float)random.NextDouble(), (float)random.NextDouble(), 1.0f);
    
    Modulate = startColor;
}
}
