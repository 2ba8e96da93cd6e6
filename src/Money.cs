/*
 * Collectible coin: when a body in group Player enters its Area2D, it adds one to the Coins and
 * GameOver counters, plays the coin sound, hides the sprite and fires the particles once.
 */
using Godot;

public partial class Money : Sprite2D
{
	private GpuParticles2D _particles;
	private Sprite2D _sprite2D;
	private Area2D _area2D;

	private AudioStreamPlayer2D _audioStreamPlayer2D;
	
	public override void _Ready()
	{
		_particles = GetNode<GpuParticles2D>("GPUParticles2D");
		_sprite2D = GetNode<Sprite2D>("Sprite2D");
		_area2D = GetNode<Area2D>("Area2D");
		_audioStreamPlayer2D = GetNode<AudioStreamPlayer2D>("CoinSound");
	}

	private void _on_area_2d_body_entered(Node ob)
	{
		if(ob.IsInGroup("Player"))
		{
			Coins.Coin += 1;
			GameOver.Coins += 1;
			_audioStreamPlayer2D.Play();
			_sprite2D.Visible = false;
			_particles.Emitting = true;
			_particles.OneShot = true;
			// Deferred because monitoring can't change inside a physics callback; switching it off
			// stops a second pickup.
			_area2D.SetDeferred("monitoring", false);
		}
	}
	public override void _Process(double delta)
	{
	}
}
