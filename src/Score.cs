/*
 * Each frame, this shows the label once PlayButton.isPressed is set and displays the highest value
 * the static score has reached.
 */
using Godot;

public partial class Score : Label
{
	 public static int score=0;
	 public int HighScore=0;
	

	public void AddScore()
	{
		if(PlayButton.isPressed)
		{
			Visible=true;
		}
		
        if(score>HighScore)
		{
			HighScore=score;
		}

		Text=$"{HighScore}";
	}

	public override void _Process(double delta)
	{
		AddScore();
		}
	

}
