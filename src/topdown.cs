using Godot;
using System;

public partial class topdown : CharacterBody2D
{
	Vector2 up = new Vector2(0, -10);
	Vector2 down = new Vector2(0, 15);
	Vector2 left = new Vector2(-15, 0);
	Vector2 right = new Vector2(15, 0);
	Vector2 startpos;
	Vector2 targetPos;
	Vector2 Swipe;
	Vector2 swipestart;
	Vector2 swipeend;
	AudioStreamPlayer2D JumpSound;
	GpuParticles2D particles=new GpuParticles2D();
	Node2D empty= new Node2D();
	CollisionShape2D collision;
	Area2D area;
	CollisionShape2D areaCollision;
	LightOccluder2D Shadows;
	AudioStreamPlayer Music;
	AudioStreamPlayer GameOverSound;
	Sprite2D Light;
	[Export] public DataSaver dataSaver;
	bool once= false;
	[Export] bool immortal= false;
	bool isMoving= false;
	public static bool isDead;
	bool isidle=false;

	public override void _Ready()
	{
		Light = GetNode<Sprite2D>("BackBufferCopy/Light");
		Music = GetNode<AudioStreamPlayer>("Music");
		Music.Play();
		GameOverSound = GetNode<AudioStreamPlayer>("GameOver");
		empty.Visible = true;
		Shadows = GetNode<LightOccluder2D>("LightOccluder2D");
		collision = GetNode<CollisionShape2D>("CollisionShape2D");
		area = GetNode<Area2D>("Area2D");
		areaCollision = area.GetNode<CollisionShape2D>("CollisionShape2D");
		areaCollision.Disabled= false;
		collision.Disabled= false;
		startpos = Position;
	}

	/// <summary>
	/// The name must match the signal connection made in the scene.
	/// </summary>
	private void _on_area_2d_body_entered(Node body)//Godot function,  used to save data and start the game over after collision.
	{
		GD.Print("SomethingEntered");
	    if (body.IsInGroup("Damage") && !immortal)
		{
			Music.Stop();
			GameOverSound.Play();
			particles.Emitting = true;
			CameraSmoothFollow.SmoothSpeed = 5;
			dataSaver.Save();
			isDead = true;
			// -1 starts the timer with its configured wait time.
			GameOver.timer.Start(-1);
		}
	}

	public void GetInput()//Used in every frame for taking Input
	{	

		JumpSound = GetNode<AudioStreamPlayer2D>("JumpSound");
		particles= GetNode<GpuParticles2D>("GPUParticles2D");
		empty= GetNode<Node2D>("empty");
		Node2D Blink= empty.GetNode<Node2D>("Frogplink");
		Node2D Palle= empty.GetNode<Node2D>("Pallora");
		Node2D PalleJump= empty.GetNode<Node2D>("Pallorajump");
		// Sets the starting sprite state only on the first physics frame.
		if (!once)
		{
			once=true;
			PalleJump.Visible=false;
			Palle.Visible=true;
			Blink.Visible=false;
		}

		if (PlayButton.isPressed &&  !isDead)//Short press jumps up, long drag sets swipe direction.
		{
			if(Input.IsActionJustPressed("Up")){
				swipestart=GetGlobalMousePosition();
				
			}
			if(Input.IsActionJustReleased("Up")){
				JumpSound.Play();
				swipeend=GetGlobalMousePosition();
				// A release under 50 px counts as a tap and hops up, unless a hop is under way. A
				// longer drag only records a direction for the checks below.
				if (swipestart.DistanceTo(swipeend) > 50)
				{
					Swipe = swipestart.DirectionTo(swipeend);
					GD.Print(Swipe.ToString() + "testi");
				}
				else if (!isMoving)
				{
					targetPos = up;
					movement();
					// Set after the call, because movement clears this flag only after its awaits.
					isMoving = true;
					// Only one 10 px step has been applied here, so the first hop from startpos
					// ends the check at start − 10 and does not score. From then on the previous
					// hop's 90 px pushes past 80, so each forward hop scores.
					if (Position.Y < startpos.Y - 80)//score logic
					{
						Score.score++;
						startpos = Position;
					}
				}
			}
		}
		if (!isMoving && PlayButton.isPressed && !isDead)
		{
			if (!isidle)
			{
				isidle = true;
				idle();
			}
			// Swipe is a unit vector, so 0.8 accepts swipes within about 37° of an axis. A pure
			// diagonal, 0.707 on each axis, matches no direction.
			if (Swipe.X < -0.8 || Input.IsActionJustPressed("ui_left"))//left2
			{
				// The occluder is mirrored with the sprite so the shadow faces the hop direction.
				Shadows.Scale = new Vector2(1, 1);
				JumpSound.Play();
				empty.Scale = new Vector2(1, 1);
				targetPos = left;
				movement();
				isMoving = true;
				Swipe=Vector2.Zero;
			}
			if (Swipe.X > 0.8 || Input.IsActionJustPressed("ui_right"))
			{
				Shadows.Scale = new Vector2(-1, 1);
				JumpSound.Play();
				empty.Scale = new Vector2(-1, 1);
				targetPos = right;
				movement();
				isMoving = true;
				Swipe=Vector2.Zero;

			}
			if (Swipe.Y > 0.8 || Input.IsActionJustPressed("ui_down"))
			{
				JumpSound.Play();
				targetPos = down;
				movement();
				isMoving = true;
				Swipe=Vector2.Zero;
				// A backward hop always costs a point, with no distance check.
				Score.score--;
			}
			if (Swipe.Y < -0.8 || Input.IsActionJustPressed("ui_up"))
			{
				JumpSound.Play();
				targetPos = up;
				movement();
				isMoving = true;
				Swipe=Vector2.Zero;
				if (Position.Y < startpos.Y - 80)
				{
					Score.score++;
					startpos = Position;
				}

			}
			
			
		}
	}

	public override void _PhysicsProcess(double delta)
	{
		
		GetInput();//every frame input
		

		MoveAndSlide();
		if (isDead)//At death collisions turn off and particles show instead of the sprites.
		{
			collision.Disabled=true;
			areaCollision.Disabled= true;
			GameOver.game_over=true;
			
			empty.Visible=false;
			particles.Visible=true;
		}

		if (DayAndNight.isDay)
		{
			Light.Visible = false;
		
		}
		else
		{
			Light.Visible = true;
		}
		
	}

	/// <summary>
	/// Returns to the caller at its first await, when only one step has been applied, so code after
	/// the call sees the position just one step into the hop.
	/// </summary>
	public async void movement()//Call this to move nice
	{
		int i = 0;//value needed for movement
		Node2D empty = GetNode<Node2D>("empty");
		Node2D PalleJump = empty.GetNode<Node2D>("Pallorajump");
		Node2D Palle = empty.GetNode<Node2D>("Pallora");
		PalleJump.Scale = new Vector2(1.3f, 1.3f);
		Node2D Blink = empty.GetNode<Node2D>("Frogplink");//Endless hell of getnodes
		Blink.Visible=false;
		Palle.Visible=false;
		PalleJump.Visible=true;//Enable jump sprite

			while (true)//Endless loop...
			{
				// Runs for i = 0 to 8, so a hop is nine steps: up moves 90 px (9 × 10) and the
				// other directions 135 px (9 × 15).
				if (i <= 8)//move
				{
					Position += targetPos;
				}
				else if (i >= 8)
				{
					PalleJump.Scale = new Vector2(1, 1);
					isMoving = false;
					// Passing true lets the timer run while the tree is paused.
					await ToSignal(GetTree().CreateTimer(0.05, true), Timer.SignalName.Timeout);
					PalleJump.Visible=false;
					Palle.Visible=true;
					break;//Bye bye!
				}
				i++;
				await ToSignal(GetTree().CreateTimer(0.001, true), Timer.SignalName.Timeout);//Wait a bit and the loop continues
			}

	}
	public async void idle()//call this for idle sprite switching.
	{
			while (true)
			{
				Node2D empty = GetNode<Node2D>("empty");
				Node2D Blink = empty.GetNode<Node2D>("Frogplink");
				Blink.Visible=false;
				await ToSignal(GetTree().CreateTimer(1.5, true), Timer.SignalName.Timeout);//Wait for 1.5s and then switch to blink sprite for 0.2s
				Blink.Visible=true;
				await ToSignal(GetTree().CreateTimer(0.2, true), Timer.SignalName.Timeout);
				// Keeps blinking during a hop. Once idle it clears isidle so the next idle frame
				// starts the loop again.
				if(!isMoving)
				{
				isidle=false;
				Blink.Visible=false;
				break;//Bye, hide the blink sprite and stop when not moving
				}
			}
	}

	public void RestartGame()
	{
		GetTree().ReloadCurrentScene();
		
	}
}
