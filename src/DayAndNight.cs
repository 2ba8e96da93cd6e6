using Godot;

public partial class DayAndNight : CanvasModulate
{
    [Export]
    public GradientTexture1D Gradient;
	[Export]
	public float TimeSpeed = 1.0f;
	[Export]
	public float StartTime = 12.0f;
	
	/// <summary>
	/// Radians per second at TimeSpeed 1. A full 2π cycle takes 1440 seconds, one game minute per
	/// second.
	/// </summary>
	public float SecondToMinute = Mathf.Pi / 60 / 12;
    public static bool isDay;
    public float Time;
    // Called when the node enters the scene tree for the first time.
    public override void _Ready()
    {
        // StartTime 12 gives Time = π, the midpoint of the cycle.
        Time = SecondToMinute * StartTime * 60;
    }

    // Called every frame. 'delta' is the elapsed time since the previous frame.
    public override void _Process(double delta)
    {
        Time += (float)delta * SecondToMinute * TimeSpeed;
        if(Time > Mathf.Pi * 2)
        {
            Time = 0;
        }
        if(Time > 1.4000111f  &&  Time < 4.974843f){
            isDay = true;
        }
        else{isDay = false;}
        float sineValue = Mathf.Sin(Time - (Mathf.Pi/2));
		// Maps the sine from -1..1 to 0..1, so Time 0 samples 0 and Time π samples 1.
		float sineValueD = (sineValue + 1)/2;
        Color = Gradient.Gradient.Sample(sineValueD);
        
	}
}
