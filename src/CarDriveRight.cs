/*
 * Moves a car to the right at a random speed, using one of three randomly chosen sprites. The car
 * brakes to a halt while a body in the "Damage" or "Stop" group overlaps its area, then speeds
 * back up once that body leaves. Speed is kept negative and the position moves by its negation, so
 * braking raises Speed toward zero and accelerating lowers it toward -1500. Every frame, the car
 * switches between real lights and fake light sprites based on Options.Performance, and hides both
 * during the day.
 */
using Godot;

[ScriptPath("res://cars/CarDriveRight.cs")]
public partial class CarDriveRight : CharacterBody2D
{
	public float Stop = 0;
	public float Go = 0;
	public float Speed;
	private int CarType;

	public AudioStreamPlayer2D Drive;
	public AudioStreamPlayer2D Brake;

	private Sprite2D Car1;
	private Sprite2D Car2;
	private Sprite2D Car3;

	private Node2D CarLight;
	[Export]
	private PointLight2D BrakeLight;
	[Export]
	private PointLight2D BrakeLightShadow;
	[Export]
	private PointLight2D HeadLight;
	[Export]
	private PointLight2D HeadLightShadow;

	private Node2D FakeLight;
	[Export]
	private Sprite2D Fake_Head_Light;
	[Export]
	private Sprite2D Fake_Brake_Light;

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

		// The light group starts hidden and is shown only while ScreenEntered has fired and
		// ScreenExited has not.
		CarLight.Visible = false;
		RandomNumberGenerator rng = new RandomNumberGenerator();
		rng.Randomize();
		// Although the bounds are reversed, this yields a value between -1500 and -1000, which is
		// 1000 to 1500 pixels per second to the right.
		Speed = rng.RandfRange(-1000, -1500);
		CarType = rng.RandiRange(1, 3);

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
			// At 4000 per second, a car at -1200 stops in 0.3 s. Go is cleared so the two ramps
			// never run together.
			Stop = 4000;
			Go = 0;
			Drive.Stop();
			Brake.Play();
			BrakeLight.Energy = 4f;
			BrakeLightShadow.Energy = 4f;
		}
	}

	private void _on_area_2d_body_exited(Node ob)
	{
		if (ob.IsInGroup("Damage") || ob.IsInGroup("Stop"))
		{
			// Go stays at 1000 after this, and the clamp in _Process holds Speed at -1500.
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

	private void ScreenEntered()
	{
		CarLight.Visible = true;
	}

	private void ScreenExited()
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
		// The performance option is rechecked every frame, so a change takes effect immediately.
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
			// The clamp stops braking at zero so the car never reverses.
			Speed += (Stop * (float)delta);
			if (Speed > 0)
			{
				Speed = 0;
			}
		}
		if (Go > 0)
		{
			Speed -= (Go * (float)delta);
			if (Speed < -1500)
			{
				Speed = -1500;
			}
		}
		// Negating the negative Speed gives rightward motion, scaled by frame time.
		Position += new Vector2(-Speed * (float)delta, 0);
	}
}
