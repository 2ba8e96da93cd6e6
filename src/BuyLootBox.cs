/*
 * Charges 25 coins when the button is pressed, then plays a click and spawns a loot box scene.
 */
using Godot;

public partial class BuyLootBox : TextureButton
{
	[Export] public AudioStreamPlayer click;
	public override void _Ready()
	{
		Pressed += OnButtonPressed;
	}
	public void spawnlootbox()
	{
	PackedScene lootbox=	(PackedScene)ResourceLoader.Load("res://LootBox/LootBox.tscn",cacheMode:ResourceLoader.CacheMode.Reuse);
	  var lootboxspawn=	lootbox.Instantiate();
		// The loot box goes under the button's great-grandparent, not the button itself.
		GetParent().GetParent().GetParent().AddChild(lootboxspawn);
	}
	private void OnButtonPressed()
	{
	
		// With fewer than 25 coins, nothing is charged, played or spawned.
		if (Coins.Coin >= 25)
		{
			Coins.Coin -= 25;
			DataSaver.SaveMoney = Coins.Coin;
		}
		else
		{
			GD.Print("Not enough coins");
			return;
		}
		click.Play();
		GD.Print("Button Pressed");
		spawnlootbox();
	}
}
