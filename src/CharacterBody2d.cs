/*
 * Prints two lines to the output when the node becomes ready.
 */
using Godot;

public partial class CharacterBody2d : CharacterBody2D
{
	public override void _Ready()
	{
		GD.Print("Hello, Godot!");
		
		int answer = 42;

		GD.Print($"The answer is {answer}.");
	}
}
