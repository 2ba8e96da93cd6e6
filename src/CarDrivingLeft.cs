/*
 * Moves a car body left every frame at a random starting speed, showing one of three sprites. Area
 * signals decelerate it to a halt while a body from the "Damage" or "Stop" group overlaps it, and
 * accelerate it back to 1500 afterwards. They also swap the drive and brake sounds and change
 * brake-light energy. Touching a "CarRemove" area frees the car. Each frame, Options.Performance
 * chooses between real point lights and the sprite lights under "FakeLights", and
 * DayAndNight.isDay hides every light by day.
 */
using Godot;

public partial class CarDrivingLeft : CharacterBody2D
{
	public float Speed;
	public float Stop = 0;
	public float Go = 0;
	private int CarType;
	public AudioStreamPlayer2D Drive;
	public AudioStreamPlayer2D Brake;
	private Sprite2D Car1;
	private Sprite2D Car2;
	private Sprite2D Car3;
	
	private Node2D CarLight;
	[Export] PointLight2D BrakeLight;
	[Export] PointLight2D BrakeLightShadow;
	[Export] PointLight2D HeadLight;
	[Export] PointLight2D HeadLightShadow;
	private Node2D FakeLight;
	[Export] Sprite2D Fake_Head_Light;
	[Export] Sprite2D Fake_Brake_Light;
	public override void _Ready()
	{
		Car1 = GetNode<Sprite2D>("Car1");
		Car2 = GetNode<Sprite2D>("Car2");
		Car3 = GetNode<Sprite2D>("Car3");
		CarLight = GetNode<Node2D>("Node2D");
		FakeLight = GetNode<Node2D>("FakeLights");
		
		Drive = GetNode<AudioStreamPlayer2D>("Drive");
		Drive.Play();
		Brake = GetNode<AudioStreamPlayer2D>("Brake");
		
		CarLight.Visible = false;
		
		var random = new RandomNumberGenerator();
		random.Randomize();
		// The 1500 upper bound here is also the cap that acceleration restores after a stop.
		Speed = random.RandfRange(1000,1500);
		// RandiRange includes both ends, so each of 1, 2 and 3 selects one sprite below.
		CarType = random.RandiRange(1, 3);
		
		if (CarType == 1)
		{
			Car1.Visible = true;
			Car2.Visible = false;
			Car3.Visible = false;
		}
		if (CarType == 2)
		{
			Car1.Visible = false;
			Car2.Visible = true;
			Car3.Visible = false;
		}
		if (CarType == 3)
		{
			Car1.Visible = false;
			Car2.Visible = false;
			Car3.Visible = true;
		}
	}

	private void _on_area_2d_body_entered(Node ob)
	{
		if (ob.IsInGroup("Damage") || ob.IsInGroup("Stop"))
		{
			// Stop and Go are per-second speed changes, so a car at 1200 with Stop 4000 halts in
			// 0.3 s. Go is zeroed so the two do not act together.
			Stop = 4000;
			Go = 0;
			
			Drive.Stop();
			Brake.Play();
			
			BrakeLight.Energy = 4;
			BrakeLightShadow.Energy = 4;
		}
	}


	private void _on_area_2d_body_exited(Node ob)
	{
		if (ob.IsInGroup("Damage") || ob.IsInGroup("Stop"))
		{
			// With Go 1000, a car at 0 reaches the 1500 cap in 1.5 s.
			Go = 1000;
			Stop = 0;
			
			Drive.Play();
			Brake.Stop(); 
			
			BrakeLight.Energy = 1.15f;
			BrakeLightShadow.Energy = 1.15f;
		}
		
	}


	private void _on_area_2d_area_entered(Node ob)
	{
		if (ob.IsInGroup("CarRemove"))
		{
			QueueFree();
		}
	}


	private void _on_visible_on_screen_notifier_2d_screen_entered()
	{
		// Car lights are shown only while the car is on screen.
		CarLight.Visible = true;
	}


	private void _on_visible_on_screen_notifier_2d_screen_exited()
	{
		CarLight.Visible = false;
	}
	
	private void LightsOff()
	{
		if (Options.Performance)
		{
			HeadLight.Enabled = false;
			HeadLightShadow.Enabled = false;
			BrakeLight.Enabled = false;
			BrakeLightShadow.Enabled = false;
			FakeLight.Visible = true;
		}
		if (!Options.Performance)
		{
			HeadLight.Enabled = true;
			HeadLightShadow.Enabled = true;
			BrakeLight.Enabled = true;
			BrakeLightShadow.Enabled = true;
			FakeLight.Visible = false;
		}
	}
	
	public override void _Process(double delta)
	{
		// This runs every frame, so a change to Options.Performance applies at once.
		LightsOff();
		
		if (DayAndNight.isDay)
		{
			HeadLight.Visible = false;
			HeadLightShadow.Visible = false;
			BrakeLight.Visible = false;
			BrakeLightShadow.Visible = false;
			Fake_Head_Light.Visible = false;
			Fake_Brake_Light.Visible = false;
		}
		else
		{
			HeadLight.Visible = true;
			HeadLightShadow.Visible = true;
			BrakeLight.Visible = true;
			BrakeLightShadow.Visible = true;
			Fake_Head_Light.Visible = true;
			Fake_Brake_Light.Visible = true;
		}
		
		if (Stop > 0)
		{
			// At delta 0.016 and Stop 4000, this removes 64 per frame, clamped at 0.
			Speed -= Stop * (float)delta;
			if (Speed < 0)
			{
				Speed = 0;
			}
		}

		if (Go > 0)
		{
			Speed += Go * (float)delta;
			if (Speed > 1500)
			{
				Speed = 1500;
			}
		}
		
		// A negative x step moves the car left, and a Speed of 0 leaves it parked.
		Position += new Vector2(-Speed * (float)delta, 0);
	}
}
