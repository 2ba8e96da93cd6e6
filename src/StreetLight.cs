/*
 * Each frame, the light is hidden by day and shown at night, following DayAndNight.isDay.
 */
using Godot;

public partial class StreetLight : Node2D
{
	public override void _Process(double delta)
	{
		if(DayAndNight.isDay)
		{
			Visible=false;
		}
		else
		{
			Visible=true;
		}
	}
}
