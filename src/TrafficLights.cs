/*
 * Runs a two-state traffic light whose timer, with a random wait, flips the sprite between frame 1
 * (green) and frame 0 (red). Each flip swaps which point lights, fake sprites and sound are active
 * and toggles collision layer 2 on the static body. Every frame, _Process chooses real point
 * lights or the fake-light node from Options.Performance, and sets light energy and shader
 * intensity from DayAndNight.isDay. The sprite starts hidden and is shown only between
 * ScreenEntered and ScreenExited.
 */
using Godot;

public partial class TrafficLights : Sprite2D
{
	private AudioStreamPlayer2D GreenLightSound;

	private AudioStreamPlayer2D RedLightSound;
	

	private StaticBody2D _staticBody2D;

	private PointLight2D RedLightLight;
	private PointLight2D RedLightShadow;
	private PointLight2D GreenLightLight;
	private PointLight2D GreenLightShadow;

	private Node2D FakeLight;

	[Export]
	private Sprite2D Fake_Red;
	[Export]
	private Sprite2D Fake_Green;



  public override void _Ready()
	{
		GreenLightLight = GetNode<PointLight2D>("GreenLight2D");
		GreenLightShadow = GetNode<PointLight2D>("GreenLightShadow");

		RedLightLight = GetNode<PointLight2D>("RedLight2D");
		RedLightShadow = GetNode<PointLight2D>("RedLightShadow");

		FakeLight = GetNode<Node2D>("FakeLights");

		RedLightSound = GetNode<AudioStreamPlayer2D>("RedLight");
		GreenLightSound = GetNode<AudioStreamPlayer2D>("GreenLightSound");

		_staticBody2D = GetNode<StaticBody2D>("StaticBody2D");
		
		var timer = GetNode<Timer>("Timer");

		RandomNumberGenerator rando = new RandomNumberGenerator();
		rando.Randomize();
		// RandiRange includes both ends, so the wait is a whole number of seconds from 2 to 7.
		timer.WaitTime = rando.RandiRange(2,7);
		timer.Start();

		
		Visible = false;	
		

	}

	private void _on_timer_timeout()
	{
		// Leaving green turns collision layer 2 off, and stops the green sound before the red one
		// plays.
		if (Frame == 1)
		{

			Frame = 0;
			_staticBody2D.SetCollisionLayerValue(2,false);
			RedLightLight.Visible = true;
			RedLightShadow.Visible = true;
			GreenLightLight.Visible = false;
			GreenLightShadow.Visible= false;
			Fake_Red.Visible = true;
			Fake_Green.Visible = false;
			

			GreenLightSound.Stop();
			RedLightSound.Play();
		}
		else
		{
			Frame = 1;
			RedLightLight.Visible = false;
			RedLightShadow.Visible = false;
			GreenLightLight.Visible = true;
			GreenLightShadow.Visible= true;
			Fake_Red.Visible = false;
			Fake_Green.Visible = true;
			// Going green turns layer 2 back on and starts only the green sound, without stopping
			// the red one.
			_staticBody2D.Visible= true;
			_staticBody2D.SetCollisionLayerValue(2,true);
			GreenLightSound.Play();
			
			
		}
	}
	private void ScreenEntered()
	{
		Visible = true;
	}

	private void ScreenExited()
	{
		Visible = false;
	}

	private void LightsOff()
	{
		// Performance mode disables all four point lights and shows the cheaper fake-light node
		// instead.
		if (Options.Performance) { 
			RedLightLight.Enabled = false;
			RedLightShadow.Enabled = false;
			GreenLightLight.Enabled = false;
			GreenLightShadow.Enabled= false;
			FakeLight.Visible = true;
		}
		else if (!Options.Performance)
        {
			RedLightLight.Enabled = true;
			RedLightShadow.Enabled = true;
			GreenLightLight.Enabled = true;
			GreenLightShadow.Enabled = true;
			FakeLight.Visible = false;
		}

    }

	public override void _Process(double delta)
	{
		LightsOff();
		// Night raises the energies (red 2.5, green 2) and the fake-light shader intensity from 2
		// to 20.
		if (DayAndNight.isDay)
		{
			
			RedLightLight.Energy = 1f;
			RedLightShadow.Energy = 1f;
			GreenLightLight.Energy = 1f;
			GreenLightShadow.Energy= 1f;
			Fake_Green.SetInstanceShaderParameter("intensity",2f);
			Fake_Red.SetInstanceShaderParameter("intensity", 2f);

        }
		else
        {
			RedLightLight.Energy =2.5f;
			RedLightShadow.Energy = 2.5f;
			GreenLightLight.Energy = 2f;
			GreenLightShadow.Energy = 2f;
			Fake_Green.SetInstanceShaderParameter("intensity", 20f);
			Fake_Red.SetInstanceShaderParameter("intensity", 20f);
		}
		
	}
}
