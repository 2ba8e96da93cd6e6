// The game's scenes, built in code because no .tscn is shipped: the plainest trees that the scripts
// in src/ look up, export, check and connect (../shared/scenes.md lists them).
using System.Linq;
using System.Reflection;
using Godot;

public static class Scenes
{
	/// <summary>Registers the scenes that src/ loads by path.</summary>
	public static void Register()
	{
		// The two car scripts name their screen handlers differently, so Car takes the two method
		// names to connect.
		new PackedScene(() => Car<CarDrivingLeft>("_on_visible_on_screen_notifier_2d_screen_entered", "_on_visible_on_screen_notifier_2d_screen_exited")).TakeOverPath("res://car_left.tscn");
		new PackedScene(() => Car<CarDriveRight>("ScreenEntered", "ScreenExited")).TakeOverPath("res://CarRight.tscn");
		// The builder is passed, not called, so each Instantiate of this path builds a fresh
		// bicycle.
		new PackedScene(Bicycle<BicycleLeft>).TakeOverPath("res://BicycleLeft.tscn");
		new PackedScene(Bicycle<BicycleRight>).TakeOverPath("res://BicycleRight.tscn");
		new PackedScene(LootBox).TakeOverPath("res://LootBox/LootBox.tscn");
		for (int i = 1; i <= 9; i++) new PackedScene(Road).TakeOverPath($"res://RandomGeneratingMap/gen1/road{i}.tscn");
	}

	public static Node MainScene()
	{
		// A null parent makes this the scene root; ChangeSceneToPacked adds it under the tree's
		// root.
		var main = Add<Node2D>(null, "Main");
		// Two points, the first color at offset 0 and white at 1, so Sample(0.5) gives the color
		// midway between them.
		Add<DayAndNight>(main, "DayAndNight").Gradient = new GradientTexture1D
		{
			Gradient = new Gradient { Offsets = [0, 1], Colors = [new Color(0.1f, 0.1f, 0.3f), new Color(1, 1, 1)] },
		};
		// This road is built directly, not loaded from a registered path.
		main.AddChild(Road());

		var player = Add<topdown>(main, "Player", "Player");
		Add<Sprite2D>(Add<Node2D>(player, "BackBufferCopy"), "Light");
		Add<AudioStreamPlayer>(player, "Music");
		Add<AudioStreamPlayer>(player, "GameOver");
		Add<AudioStreamPlayer2D>(player, "JumpSound");
		Add<GpuParticles2D>(player, "GPUParticles2D");
		Add<LightOccluder2D>(player, "LightOccluder2D");
		Add<CollisionShape2D>(player, "CollisionShape2D");
		var area = Add<Area2D>(player, "Area2D", "Player");
		Add<CollisionShape2D>(area, "CollisionShape2D");
		Connect(area, "body_entered", player, "_on_area_2d_body_entered");
		var empty = Add<Node2D>(player, "empty");
		Add<Sprite2D>(empty, "Frogplink");
		Add<Pallora>(empty, "Pallora");
		Add<Sprite2D>(empty, "Pallorajump");
		var hats = Add<HatManager>(empty, "HatManager");
		// 79 sprites, hat0 to hat78.
		for (int i = 0; i < 79; i++) Add<Sprite2D>(hats, "hat" + i);

		// The path is relative to the camera: .. goes up to Main, then down to Player.
		Add<CameraSmoothFollow>(main, "Camera2D").TargetPath = "../Player";
		Add<Area2D>(main, "CarRemove", "CarRemove");

		var ui = Add<Node2D>(main, "UI");
		Add<SwipeScreen>(ui, "SwipeScreen");
		var crt = Add<ColorRect>(ui, "CRT");
		var rain = Add<ColorRect>(ui, "Rain");
		Add<PlayButton>(ui, "PlayButton");
		Add<ExitButton>(ui, "ExitButton");
		Add<Coins>(ui, "Coins");
		Add<HighScore>(ui, "HighScore");
		Add<Score>(ui, "Score").Visible = false;

		var options = Add<Options>(ui, "Options");
		// With toggle mode on, press on this node flips ButtonPressed, which emits toggled, and
		// then emits pressed.
		options.ToggleMode = true;
		// The CRT and Rain rects reach Options through fields of the same names.
		Export(options, "CRT", crt);
		Export(options, "Rain", rain);
		Add<AudioStreamPlayer>(options, "Click");
		var panel = Add<Panel>(options, "Panel");
		Add<CheckButton>(panel, "CheckButton");
		Add<CheckButton>(panel, "CheckButton2");
		Add<CheckButton>(panel, "CheckButton3");
		Add<Button>(panel, "Save");

		var shop = Add<Shop>(ui, "Shop");
		shop.ToggleMode = true;
		var list = Add<ItemListScroll>(shop, "ItemList");
		// Items get indices 0 to 78, matching the hat sprite names.
		for (int i = 0; i < 79; i++) list.AddItem("hat" + i);
		Connect(list, "item_selected", shop, "_on_item_list_item_selected");
		Add<Panel>(shop, "Panel");
		Add<AudioStreamPlayer>(shop, "Click");

		// Menu and Buttons only hold the button, giving the path UI/Menu/Buttons/BuyLootBox.
		var buy = Add<BuyLootBox>(Add<Node2D>(Add<Node2D>(ui, "Menu"), "Buttons"), "BuyLootBox");
		buy.click = Add<AudioStreamPlayer>(buy, "Click");

		var gameOver = Add<GameOver>(ui, "GameOver");
		Add<AudioStreamPlayer>(gameOver, "Click");
		var timer = Add<Timer>(gameOver, "Timer");
		// A one-second one-shot timer; it counts down only after Start.
		timer.OneShot = true;
		timer.WaitTime = 1;
		Add<Label>(gameOver, "CoinsCollected");
		Add<TextureButton>(gameOver, "Button");

		// The saver is added to Main and also handed to the player's field.
		player.dataSaver = Add<DataSaver>(main, "DataSaver");
		Add<CharacterBody2d>(main, "CharacterBody2d");
		Add<CollisionRegister>(main, "CollisionRegister");
		Add<Playermovement>(main, "Playermovement");
		Add<carmovingleft>(main, "carmovingleft");
		Add<CarGoesLeft>(main, "CarGoesLeft");
		var collider = Add<OnEnterCollider>(main, "OnEnterCollider");
		Connect(Add<Area2D>(collider, "Area2D"), "body_entered", collider, "_on_area_2d_body_entered");
		return main;
	}

	/// <summary>All nine road pieces share this tree.</summary>
	static Node Road()
	{
		var road = Add<spawningComponent>(null, "Road");
		// The spawner field points back at the road root.
		Export(Add<RoadSpawner>(road, "RoadSpawner"), "spawner", road);
		var onEnter = Add<Onenter>(road, "Onenter");
		// Onenter connects its own area_entered signal to its own handler.
		Connect(onEnter, "area_entered", onEnter, "_on_area_2d_body_entered");
		Connect(Add<Node2D>(road, "VisibleOnScreenNotifier2D"), "screen_exited", road, "_on_visible_on_screen_notifier_2d_screen_exited");
		// ItemSpawner: cars left, ItemSpawner2: cars right, ItemSpawner3: bicycles left, ItemSpawner4: bicycles right.
		foreach (var (right, bicycle) in new[] { (false, false), (true, false), (false, true), (true, true) })
		{
			// All four get the same name, and AddChild renames the later ones. In tuple order this
			// gives ItemSpawner, ItemSpawner2, ItemSpawner3 and ItemSpawner4.
			var spawner = Add<ItemSpawner>(road, "ItemSpawner");
			spawner.Right = right;
			spawner.Bicycle = bicycle;
		}

		var money = Add<Money>(road, "Money");
		Add<GpuParticles2D>(money, "GPUParticles2D");
		Add<Sprite2D>(money, "Sprite2D");
		Connect(Add<Area2D>(money, "Area2D"), "body_entered", money, "_on_area_2d_body_entered");
		Add<AudioStreamPlayer2D>(money, "CoinSound");

		var lights = Add<TrafficLights>(road, "TrafficLights");
		foreach (var name in new[] { "GreenLight2D", "GreenLightShadow", "RedLight2D", "RedLightShadow" }) Add<PointLight2D>(lights, name);
		var fake = Add<Node2D>(lights, "FakeLights");
		// Each fake light sprite goes to the TrafficLights field with its name.
		foreach (var name in new[] { "Fake_Red", "Fake_Green" }) Export(lights, name, Add<Sprite2D>(fake, name));
		Add<AudioStreamPlayer2D>(lights, "RedLight");
		Add<AudioStreamPlayer2D>(lights, "GreenLightSound");
		Add<StaticBody2D>(lights, "StaticBody2D", "Stop");
		// The timer is connected but not started here.
		Connect(Add<Timer>(lights, "Timer"), "timeout", lights, "_on_timer_timeout");
		var notifier = Add<Node2D>(lights, "VisibleOnScreenNotifier2D");
		Connect(notifier, "screen_entered", lights, "ScreenEntered");
		Connect(notifier, "screen_exited", lights, "ScreenExited");
		Add<StreetLight>(road, "StreetLight");
		return road;
	}

	static Node Car<T>(string screenEntered, string screenExited) where T : CharacterBody2D, new()
	{
		// The root takes the class name and joins group Damage.
		var car = Add<T>(null, typeof(T).Name, "Damage");
		foreach (var name in new[] { "Car1", "Car2", "Car3" }) Add<RandomColor>(car, name);
		var lights = Add<Node2D>(car, "Node2D");
		// Each light goes to the car field with the node's name; a missing field makes Export
		// throw.
		foreach (var name in new[] { "HeadLight", "HeadLightShadow", "BrakeLight", "BrakeLightShadow" }) Export(car, name, Add<PointLight2D>(lights, name));
		var fake = Add<Node2D>(car, "FakeLights");
		foreach (var name in new[] { "Fake_Head_Light", "Fake_Brake_Light" }) Export(car, name, Add<Sprite2D>(fake, name));
		Add<AudioStreamPlayer2D>(car, "Drive");
		Add<AudioStreamPlayer2D>(car, "Brake");
		var area = Add<Area2D>(car, "Area2D");
		// Handler names follow the signal: body_entered calls _on_area_2d_body_entered.
		foreach (var signal in new[] { "body_entered", "body_exited", "area_entered" }) Connect(area, signal, car, "_on_area_2d_" + signal);
		var notifier = Add<Node2D>(car, "VisibleOnScreenNotifier2D");
		Connect(notifier, "screen_entered", car, screenEntered);
		Connect(notifier, "screen_exited", car, screenExited);
		return car;
	}

	static Node Bicycle<T>() where T : CharacterBody2D, new()
	{
		var bicycle = Add<T>(null, typeof(T).Name, "Damage");
		Connect(Add<Area2D>(bicycle, "Area2D"), "area_entered", bicycle, "_on_area_2d_area_entered");
		return bicycle;
	}

	static Node LootBox()
	{
		var box = Add<Node2D>(null, "LootBox");
		var chest = Add<Sprite2D>(box, "Chest");
		// The closed chest sits at y -300 relative to the box; the opened one starts hidden.
		chest.Position = new Vector2(0, -300);
		var opened = Add<Sprite2D>(box, "OpenedChest");
		opened.Visible = false;
		// The button is added last, so once the box enters the tree its _Ready runs after its
		// siblings', with all these fields already set.
		var button = new ButtonChestOpen
		{
			Name = "ChestButton", Visible = false, TargetNode = chest, OpenedChest = opened,
			FadingNode1 = Add<Sprite2D>(box, "FadingNode1"), FadingNode2 = Add<Sprite2D>(box, "FadingNode2"), openLight = Add<Sprite2D>(box, "OpenLight"),
		};
		// Smokes gives five hidden nodes, Smoke1 to Smoke5, in that order.
		var smokes = Smokes(box);
		(button.smoke1, button.smoke2, button.smoke3, button.smoke4, button.smoke5) = (smokes[0], smokes[1], smokes[2], smokes[3], smokes[4]);
		button.openingAudio = Add<AudioStreamPlayer2D>(box, "opening");
		button.openingAudio2 = Add<AudioStreamPlayer2D>(box, "opening 2");
		button.stopAudio = Add<AudioStreamPlayer2D>(box, "stop");
		button.LootBoxFall = Add<AudioStreamPlayer2D>(box, "fall");

		// clothes holds 78 nodes, hat1 to hat78; hat0 has no wheel entry.
		var wheel = Add<RandomItemWheel>(box, "Wheel");
		// Wheel index i unlocks hat i + 1.
		wheel.clothes = Enumerable.Range(1, 78).Select(i => Add<Node2D>(wheel, "hat" + i)).ToArray();
		wheel.pulseTarget = wheel;
		wheel.spinAudio = Add<AudioStreamPlayer2D>(wheel, "Spin");
		wheel.prizeAudio = Add<AudioStreamPlayer2D>(wheel, "Prize");
		wheel.smoke = Add<AudioStreamPlayer2D>(wheel, "Smoke");
		smokes = Smokes(wheel);
		(wheel.smoke1, wheel.smoke2, wheel.smoke3, wheel.smoke4, wheel.smoke5) = (smokes[0], smokes[1], smokes[2], smokes[3], smokes[4]);

		// Both button fields refer to the ChestButton itself.
		button.TouchButton = button.button = button;
		// randomItemWheel goes through Export, which reaches non-public fields too.
		Export(button, "randomItemWheel", wheel);
		box.AddChild(button);
		return box;
	}

	/// <summary>
	/// Each smoke is a hidden RandomDirection with a Sprite2D child; the cast builds a Node2D
	/// array.
	/// </summary>
	static Node2D[] Smokes(Node parent) => Enumerable.Range(1, 5).Select(i =>
	{
		var smoke = Add<RandomDirection>(parent, "Smoke" + i);
		smoke.Visible = false;
		Add<Sprite2D>(smoke, "Sprite2D");
		return (Node2D)smoke;
	}).ToArray();

	static T Add<T>(Node parent, string name, params string[] groups) where T : Node, new()
	{
		// Name is set before AddChild, which keeps it unless a sibling already has it; in that
		// case it appends 2, 3 and so on.
		var node = new T { Name = name };
		foreach (var group in groups) node.AddToGroup(group);
		// A null parent leaves the node detached. Under a parent not yet in the tree, as
		// everywhere here, _Ready waits until the finished root is added, and by then all fields
		// and connections are set.
		parent?.AddChild(node);
		return node;
	}

	/// <summary>Sets an [Export] member, private ones too, as the scene file would.</summary>
	static void Export(Node node, string member, Node value)
	{
		const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
		// Only fields are searched; for a missing name GetField gives null and SetValue throws a
		// NullReferenceException.
		node.GetType().GetField(member, flags).SetValue(node, value);
	}

	/// <summary>
	/// Flags 0 make a lasting connection; the Callable looks the method up by name, public or not,
	/// each time the signal fires.
	/// </summary>
	static void Connect(GodotObject source, string signal, GodotObject target, string method) =>
		source.Connect(signal, new Callable(target, method));
}
