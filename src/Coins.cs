/*
 * Shows the shared static coin count, refreshing it each frame and copying it into
 * DataSaver.SaveMoney.
 */
using Godot;

public partial class Coins : Label
{
	public static int Coin;
	public override void _Ready()
	{
		Text = "" + Coin;
	}
	
	public void AddCoin()
	{
		Text = "" + Coin;
		DataSaver.SaveMoney = Coin;
	}
	
	public override void _Process(double delta)
	{
		AddCoin();
	}
}
