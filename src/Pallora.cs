using Godot;

public partial class Pallora : Sprite2D
{

}
