using Godot;

public partial class Playermovement : CharacterBody2D
{
}
