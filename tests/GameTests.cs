/*
 * Tests the game through the Play helpers: each test starts a fresh game, with static fields back
 * at their first values and a new user folder holding an optional save. It drives the game with
 * text commands such as taps, swipes, keys, presses, waits and area entries, then checks node
 * state, static fields and the save file. Hop runs a command and then waits 0.3 seconds so the
 * move can finish. Die waits 6.1 seconds for the first car and then puts it on the player.
 */
using System.IO;
using System.Linq;
using System.Text.Json;
using Godot;
using Xunit;

public class GameTests
{
	[Fact]
	public void PlayHidesTheMenuAndForwardHopsScoreAfterTheFirst()
	{
		var game = Play.Start();
		var player = game.Get<topdown>("Player");
		game.Hop();
		// The tap comes before PlayButton is pressed, so the frog stays at Y 0.
		Assert.Equal(0, player.Position.Y);

		game.Run("press UI/PlayButton");
		foreach (var menu in new[] { "UI/PlayButton", "UI/ExitButton", "UI/Options", "UI/Shop", "UI/HighScore" })
			Assert.False(game.Get<CanvasItem>(menu).Visible, menu);
		Assert.True(game.Get<Score>("UI/Score").Visible);

		// Each forward hop moves the frog 90 up. The first hop scores 0, so after three hops the
		// score is 2.
		foreach (var (y, score) in new[] { (-90, 0), (-180, 1), (-270, 2) })
		{
			game.Hop();
			Assert.Equal(y, player.Position.Y);
			Assert.Equal(score, Score.score);
		}
		// A down hop moves the frog 135 back, from -270 to -135, and drops the score to 1. The
		// label still shows the best value, 2.
		game.Hop("key ui_down");
		Assert.Equal(1, Score.score);
		Assert.Equal("2", game.Get<Score>("UI/Score").Text);

		// A tap during a hop is dropped, not stacked onto it.
		game.Run("tap");
		game.Hop();
		// Only one hop of 90 counts, from -135 to -225.
		Assert.Equal(-225, player.Position.Y);
	}

	[Fact]
	public void SwipesAndKeysMoveTheFrog()
	{
		var game = Play.Start();
		var player = game.Get<topdown>("Player");
		var sprite = game.Get<Node2D>("Player/empty");
		game.Run("press UI/PlayButton");

		// A horizontal swipe of 100 moves the frog 135 sideways. Moving left leaves Scale.X at 1,
		// and moving right flips it to -1.
		game.Hop("swipe 300 300 200 300");
		Assert.Equal(new Vector2(-135, 0), player.Position);
		Assert.Equal(1, sprite.Scale.X);
		// The swipe is mostly horizontal (dx 100, dy 20), so it counts as a right move.
		game.Hop("swipe 300 300 400 320");
		Assert.Equal(new Vector2(0, 0), player.Position);
		Assert.Equal(-1, sprite.Scale.X);
		game.Hop("swipe 300 300 300 400");
		Assert.Equal(new Vector2(0, 135), player.Position);
		// With equal dx and dy the frog does not move.
		game.Hop("swipe 300 300 400 400");
		Assert.Equal(new Vector2(0, 135), player.Position);

		// Up moves 90 and down moves 135. From (0,135), left then up gives (-135,45), and right
		// then down gives (0,180).
		game.Hop("key ui_left");
		game.Hop("key ui_up");
		Assert.Equal(new Vector2(-135, 45), player.Position);
		game.Hop("key ui_right");
		game.Hop("key ui_down");
		Assert.Equal(new Vector2(0, 180), player.Position);
	}

	[Fact]
	public void CameraFollowsThePlayer()
	{
		var game = Play.Start();
		game.Run("press UI/PlayButton");
		game.Hop();
		game.Hop("key ui_right");
		// The camera gets two seconds to catch up. It then has to be within 1 unit of the player.
		game.Run("wait 2");
		Assert.True(game.Get<Node2D>("Camera2D").GlobalPosition.DistanceTo(game.Get<Node2D>("Player").GlobalPosition) < 1);
	}

	[Fact]
	public void ACoinCountsOnce()
	{
		var game = Play.Start();
		// The second entry into the same coin must not count again.
		game.Run("enter Road/Money/Area2D Player");
		game.Run("enter Road/Money/Area2D Player");
		Assert.Equal(1, Coins.Coin);
		Assert.Equal(1, GameOver.Coins);
		Assert.Equal("1", game.Get<Label>("UI/Coins").Text);
		Assert.False(game.Get<Sprite2D>("Road/Money/Sprite2D").Visible);
	}

	[Fact]
	public void DeathSavesTheGameStopsInputAndShowsGameOver()
	{
		var game = Play.Start();
		game.Run("press UI/PlayButton");
		game.Run("enter Road/Money/Area2D Player");
		// The death needs no hops, so the save written at death can be checked against known
		// values.
		game.Die();

		using (var save = JsonDocument.Parse(File.ReadAllText(Play.SavePath)))
		{
			var root = save.RootElement;
			Assert.Equal(1, root.GetProperty("money").GetInt32());
			Assert.Equal(0, root.GetProperty("HS").GetInt32());
			Assert.Equal("[1,0,0]", root.GetProperty("Options").GetRawText());
			// The save holds 79 hat flags, as Play.Save builds them.
			Assert.Equal(79, root.GetProperty("Uhats").GetArrayLength());
			Assert.Equal(0, root.GetProperty("hat").GetInt32());
		}
		// After death a tap must not move the frog.
		game.Hop();
		Assert.Equal(0, game.Get<Node2D>("Player").Position.Y);
		var panel = game.Get<GameOver>("UI/GameOver");
		Assert.False(panel.Visible);
		// The game-over panel appears only after a delay, not at the moment of death.
		game.Run("wait 1");
		Assert.True(panel.Visible);
		Assert.Equal("Coins: 1", game.Get<Label>("UI/GameOver/CoinsCollected").Text);
	}

	[Fact]
	public void RestartStartsANewRoundFromTheSave()
	{
		var game = Play.Start();
		game.Run("press UI/PlayButton");
		game.Hop();
		game.Hop();
		game.Run("enter Road/Money/Area2D Player");
		game.Die();
		game.Run("wait 1");
		// The save is replaced before the restart, so the restart has to read the file again
		// rather than keep this round's values.
		Play.WriteSave(Play.Save(money: 40, highScore: 7, options: "[0,1,1]", hat: 5, unlocked: 5));

		game.Run("press UI/GameOver/Button");
		game.Run("wait 0.2");
		Assert.Equal(0, Score.score);
		Assert.Equal(0, GameOver.Coins);
		Assert.True(game.Get<PlayButton>("UI/PlayButton").Visible);
		Assert.Equal(0, game.Get<Node2D>("Player").Position.Y);
		Assert.Equal("40", game.Get<Label>("UI/Coins").Text);
		Assert.Equal("7", game.Get<Label>("UI/HighScore").Text);
		Assert.False(game.Get<ColorRect>("UI/CRT").Visible);
		Assert.True(game.Get<ColorRect>("UI/Rain").Visible);
		// Options [0,1,1] turn CRT off, Rain on and Performance off.
		Assert.False(Options.Performance);
		// With unlocked 5, only hat 5 is enabled among items 5 and 6, and it is the hat worn.
		Assert.False(game.Get<ItemList>("UI/Shop/ItemList").IsItemDisabled(5));
		Assert.True(game.Get<ItemList>("UI/Shop/ItemList").IsItemDisabled(6));
		Assert.True(game.Get<Sprite2D>("Player/empty/HatManager/hat5").Visible);
	}

	[Fact]
	public void HighScoreKeepsTheRecordAcrossRounds()
	{
		var game = Play.Start();
		game.Run("press UI/PlayButton");
		// Three hops score 2, and that becomes the high score.
		for (int i = 0; i < 3; i++) game.Hop();
		game.Die();
		game.Run("wait 1");
		game.Run("press UI/GameOver/Button");
		Assert.Equal("2", game.Get<Label>("UI/HighScore").Text);

		game.Run("press UI/PlayButton");
		game.Hop();
		game.Hop();
		game.Die();
		// Two hops score 1, which is below the record, so both the stored and the saved high score
		// stay 2.
		Assert.Equal(1, Score.score);
		Assert.Equal(2, HighScore.HScore);
		using var save = JsonDocument.Parse(File.ReadAllText(Play.SavePath));
		Assert.Equal(2, save.RootElement.GetProperty("HS").GetInt32());
	}

	[Fact]
	public void OptionsSwitchOverlaysAndLights()
	{
		var game = Play.Start();
		// At 6.1 seconds the first car has spawned, so its lights can be checked.
		game.Run("wait 6.1");
		var car = game.Get<Node2D>("Road/ItemSpawner/CarDrivingLeft");
		// The default options [1,0,0] leave CRT on and Performance on. With those, the car's real
		// headlight is off and its fake lights are shown.
		Assert.True(Options.Performance);
		Assert.False(game.Get<PointLight2D>("Road/ItemSpawner/CarDrivingLeft/Node2D/HeadLight").Enabled);
		Assert.True(game.Get<Node2D>("Road/ItemSpawner/CarDrivingLeft/FakeLights").Visible);
		Assert.True(game.Get<ColorRect>("UI/CRT").Visible);

		game.Run("press UI/Options");
		Assert.True(game.Get<Panel>("UI/Options/Panel").Visible);
		// Each check button toggles one option, which turns [1,0,0] into [0,1,1].
		game.Run("press UI/Options/Panel/CheckButton");
		game.Run("press UI/Options/Panel/CheckButton2");
		game.Run("press UI/Options/Panel/CheckButton3");
		Assert.False(game.Get<ColorRect>("UI/CRT").Visible);
		Assert.True(game.Get<ColorRect>("UI/Rain").Visible);
		Assert.False(Options.Performance);
		Assert.True(game.Get<PointLight2D>("Road/ItemSpawner/CarDrivingLeft/Node2D/HeadLight").Enabled);
		Assert.False(game.Get<Node2D>("Road/ItemSpawner/CarDrivingLeft/FakeLights").Visible);
		Assert.True(game.Get<PointLight2D>("Road/TrafficLights/RedLight2D").Enabled);

		game.Run("press UI/Options/Panel/Save");
		Assert.False(game.Get<Panel>("UI/Options/Panel").Visible);
		Assert.Equal([0, 1, 1], DataSaver.SaveOptions);
	}

	[Fact]
	public void ShopWearsUnlockedHatsAndScrolls()
	{
		var game = Play.Start(Play.Save(unlocked: 3));
		var list = game.Get<ItemList>("UI/Shop/ItemList");
		game.Run("wait 0.1");
		// A selection made while the shop is closed must not change the hat.
		game.Run("select UI/Shop/ItemList 3");
		Assert.Equal(0, Shop.hatnum);

		game.Run("press UI/Shop");
		// Item 4 is locked by this save, so selecting it keeps hat 0.
		game.Run("select UI/Shop/ItemList 4");
		Assert.Equal(0, Shop.hatnum);
		game.Run("select UI/Shop/ItemList 3");
		game.Run("wait 0.1");
		Assert.True(game.Get<Sprite2D>("Player/empty/HatManager/hat3").Visible);
		Assert.False(game.Get<Sprite2D>("Player/empty/HatManager/hat0").Visible);

		// Dragging the list 30 up scrolls it 30 down.
		game.Run("drag UI/Shop/ItemList -30");
		Assert.Equal(30, list.GetVScrollBar().Value);
	}

	[Fact]
	public void ALootBoxCostsTwentyFiveCoins()
	{
		// 24 coins are one short: nothing is charged and no LootBox node is added.
		var game = Play.Start(Play.Save(money: 24));
		game.Run("press UI/Menu/Buttons/BuyLootBox");
		Assert.Equal(24, Coins.Coin);
		Assert.False(game.Has("UI", "LootBox"));

		game = Play.Start(Play.Save(money: 30));
		game.Run("press UI/Menu/Buttons/BuyLootBox");
		// 30 coins leave 5 after buying, so the box costs 25.
		Assert.Equal(5, Coins.Coin);
		Assert.True(game.Has("UI", "LootBox"));
	}

	[Fact]
	public void HoldingTheChestOpensItAndUnlocksOneHat()
	{
		var game = Play.Start(Play.Save(money: 25));
		game.Run("press UI/Menu/Buttons/BuyLootBox");
		game.Run("wait 1");
		var chest = game.Get<Node2D>("UI/LootBox/Chest");
		Assert.Equal(47.619f, chest.Position.Y, 0.001f);

		// A hold of half a second is too short. On release the chest goes back to its position and
		// nothing opens.
		game.Run("press UI/LootBox/ChestButton");
		game.Run("wait 0.5");
		game.Run("release UI/LootBox/ChestButton");
		Assert.Equal(47.619f, chest.Position.Y, 0.001f);
		Assert.Equal(0, game.Get<Node2D>("UI/LootBox/FadingNode1").Modulate.A);
		Assert.False(game.Get<Node2D>("UI/LootBox/OpenedChest").Visible);

		game.Run("press UI/LootBox/ChestButton");
		game.Run("wait 1.6");
		Assert.True(game.Get<Node2D>("UI/LootBox/OpenedChest").Visible);
		game.Run("wait 4");
		// Index 0 is already unlocked by the default save, so only indices 1 to 78 are checked for
		// the hat from the box.
		var hats = Enumerable.Range(1, 78).Where(i => DataSaver.unlockedhats[i] == 1).ToArray();
		Assert.Single(hats);
		Assert.False(game.Get<ItemList>("UI/Shop/ItemList").IsItemDisabled(hats[0]));
		game.Run("wait 3");
		Assert.False(game.Has("UI", "LootBox"));
	}

	[Fact]
	public void ARoadTriggerSpawnsTheNextPieceOnce()
	{
		var game = Play.Start();
		game.Run("enter Road/RoadSpawner Player/Area2D");
		// A second entry into the trigger must not spawn another piece.
		game.Run("enter Road/RoadSpawner Player/Area2D");
		Assert.Equal(-6400, game.Get<Node2D>("Road2").Position.Y);
		Assert.False(game.Has(".", "Road3"));

		// The old piece is freed once it leaves the screen.
		game.Run("signal Road/VisibleOnScreenNotifier2D screen_exited");
		Assert.False(game.Has(".", "Road"));
	}

	[Fact]
	public void VehiclesDriveBrakeAndLeave()
	{
		var game = Play.Start();
		game.Run("wait 6.1");
		var car = game.Get<CarDrivingLeft>("Road/ItemSpawner/CarDrivingLeft");
		Assert.NotNull(game.Get<CarDriveRight>("Road/ItemSpawner2/CarDriveRight"));
		var left = game.Get<BicycleLeft>("Road/ItemSpawner3/BicycleLeft");
		var right = game.Get<BicycleRight>("Road/ItemSpawner4/BicycleRight");
		float leftX = left.Position.X, rightX = right.Position.X;

		// A car that reaches the traffic light's body stops, and it gets its speed of 1500 back
		// after the body leaves.
		game.Run("enter Road/ItemSpawner/CarDrivingLeft/Area2D Road/TrafficLights/StaticBody2D");
		game.Run("wait 0.5");
		Assert.Equal(0, car.Speed);
		game.Run("exit Road/ItemSpawner/CarDrivingLeft/Area2D Road/TrafficLights/StaticBody2D");
		game.Run("wait 2");
		Assert.Equal(1500, car.Speed);
		game.Run("enter Road/ItemSpawner/CarDrivingLeft/Area2D CarRemove");
		Assert.False(GodotObject.IsInstanceValid(car));

		// The bicycles have driven in opposite directions since they were first read.
		Assert.True(left.Position.X < leftX);
		Assert.True(right.Position.X > rightX);
	}

	[Fact]
	public void TrafficLightsSwitchOnTheirTimer()
	{
		var game = Play.Start();
		var lights = game.Get<TrafficLights>("Road/TrafficLights");
		var body = game.Get<StaticBody2D>("Road/TrafficLights/StaticBody2D");
		// The wait is built from the timer's own WaitTime, so each step lands on exactly one
		// switch.
		var wait = $"wait {game.Get<Timer>("Road/TrafficLights/Timer").WaitTime}";
		game.Run("signal Road/TrafficLights/VisibleOnScreenNotifier2D screen_entered");
		Assert.True(lights.Visible);

		game.Run(wait);
		// Frame 1 turns on collision layer 2 and the green light. Frame 0 turns the layer off and
		// shows the fake red light.
		Assert.Equal(1, lights.Frame);
		Assert.True(body.GetCollisionLayerValue(2));
		Assert.True(game.Get<PointLight2D>("Road/TrafficLights/GreenLight2D").Visible);
		Assert.False(game.Get<PointLight2D>("Road/TrafficLights/RedLight2D").Visible);
		game.Run(wait);
		Assert.Equal(0, lights.Frame);
		Assert.False(body.GetCollisionLayerValue(2));
		Assert.True(game.Get<Sprite2D>("Road/TrafficLights/FakeLights/Fake_Red").Visible);
	}

	[Fact]
	public void NightFallsAndLightsComeOn()
	{
		var game = Play.Start();
		// TimeSpeed 20 makes the cycle fast enough that night falls within the 22 seconds waited.
		game.Get<DayAndNight>("DayAndNight").TimeSpeed = 20;
		game.Run("wait 1");
		Assert.True(DayAndNight.isDay);
		Assert.False(game.Get<StreetLight>("Road/StreetLight").Visible);
		game.Run("wait 21");
		Assert.False(DayAndNight.isDay);
		Assert.True(game.Get<StreetLight>("Road/StreetLight").Visible);
		Assert.True(game.Get<Sprite2D>("Player/BackBufferCopy/Light").Visible);
		Assert.True(game.Get<DayAndNight>("DayAndNight").Color.B < 1);
	}

	[Fact]
	public void ExitEndsTheGame()
	{
		var game = Play.Start();
		game.Run("press UI/ExitButton");
		Assert.False(game.Running);
	}

	[Fact]
	public void ACorruptSaveStartsAFreshGame()
	{
		// The save is cut off mid-object, so the game must start with default values. Coins are 0,
		// CRT is on, and hops still work.
		var game = Play.Start("{\"money\": 3,");
		Assert.Equal(0, Coins.Coin);
		Assert.True(game.Get<ColorRect>("UI/CRT").Visible);
		game.Run("press UI/PlayButton");
		game.Hop();
		Assert.Equal(-90, game.Get<Node2D>("Player").Position.Y);
	}
}
