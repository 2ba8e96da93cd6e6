// The example host: does the engine's part around src/. It starts the main scene, runs the frames and
// turns typed commands into the player's input and the engine's events.
using System;
using System.Collections;
using System.Globalization;
using System.Linq;
using System.Reflection;
using Godot;

public class Game
{
	/// <summary>
	/// Creating the tree makes it SceneTree.Current and empties the shared deferred and free
	/// queues, so each Game starts with a clean frame loop.
	/// </summary>
	public readonly SceneTree Tree = new();
	public bool Running { get; private set; } = true;
	public Node Scene => Tree.CurrentScene;

	public Game()
	{
		// Paths must be registered before the first Instantiate, because Load finds only
		// registered paths and the scene's _Ready methods run as soon as it joins the root.
		Scenes.Register();
		Tree.ChangeSceneToPacked(new PackedScene(Scenes.MainScene));
	}

	public void Frames(int count)
	{
		for (int i = 0; i < count && Running; i++) Running = Tree.Iterate();
	}

	/// <summary>Runs one command; PATH is relative to the current scene's root.</summary>
	public void Run(string line)
	{
		var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0) return;
		try
		{
			Command(words);
		}
		catch (Exception e)
		{
			// Bad paths, missing arguments and unparsable numbers throw; the error is printed with
			// the line and later commands still run.
			Console.WriteLine($"{line}: {e.Message}");
		}
	}

	void Command(string[] words)
	{
		// These five take numbers, an action or a class name as their second word; for any other
		// command it is a node path, null when missing.
		var node = words.Length > 1 && words[0] is not ("wait" or "tap" or "swipe" or "key" or "get") ? Scene.GetNode(words[1]) : null;
		if (node is CanvasItem item && !item.IsVisibleInTree() && words[0] is "press" or "release" or "select" or "drag")
		{
			Console.WriteLine(words[1] + " is hidden and takes no input");
			return;
		}
		switch (words[0])
		{
			case "quit":
				Running = false;
				return;
			case "wait":
				// Seconds become frames at 60 a second: wait 0.5 runs 30 frames.
				Frames((int)Math.Round(Number(words[1]) * 60));
				return;
			case "tap":
				Input.WarpMouse(words.Length > 2 ? new Vector2(Number(words[1]), Number(words[2])) : Vector2.Zero);
				Action("Up");
				return;
			case "key":
				Action(words[1]);
				return;
			case "swipe":
				// Press and release are one frame apart; the break reaches the frame after the
				// switch, where the release is seen.
				Input.WarpMouse(new Vector2(Number(words[1]), Number(words[2])));
				Input.ActionPress("Up");
				Frames(1);
				Input.WarpMouse(new Vector2(Number(words[3]), Number(words[4])));
				Input.ActionRelease("Up");
				break;
			case "press":
				if (node is BaseButton { ToggleMode: true } button) button.ButtonPressed = !button.ButtonPressed;
				node.EmitSignal("pressed");
				break;
			case "release":
				node.EmitSignal("released");
				break;
			case "select":
				int index = int.Parse(words[2]);
				if (((ItemList)node).IsItemDisabled(index)) Console.WriteLine($"item {index} is disabled");
				else node.EmitSignal("item_selected", index);
				break;
			case "drag":
				node.EmitSignal("gui_input", new InputEventScreenDrag { Relative = new Vector2(0, Number(words[2])) });
				break;
			case "enter" or "exit":
				var other = Scene.GetNode(words[2]);
				// With an Area2D as the other node, enter emits area_entered; with any other node
				// it emits body_entered. An area that is not monitoring gets nothing.
				if (((Area2D)node).Monitoring)
					node.EmitSignal((other is Area2D ? "area_" : "body_") + (words[0] == "enter" ? "entered" : "exited"), other);
				break;
			case "signal":
				node.EmitSignal(words[2]);
				break;
			case "tree":
				foreach (var child in Scene.GetChildren()) Print(child, child.Name);
				return;
			case "get":
				// A class name in this assembly gives its static members with a null target;
				// otherwise the word is a node path.
				var type = typeof(Game).Assembly.GetType(words[1]);
				object target = type == null ? Scene.GetNode(words[1]) : null;
				type ??= target.GetType();
				const BindingFlags flags = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static | BindingFlags.FlattenHierarchy;
				var value = type.GetField(words[2], flags)?.GetValue(target) ?? type.GetProperty(words[2], flags)?.GetValue(target);
				Console.WriteLine(value is IEnumerable list and not string ? string.Join(",", list.Cast<object>()) : value ?? "null");
				return;
			default:
				Console.WriteLine("unknown command: " + words[0]);
				return;
		}
		// One more frame lets the handlers' deferred calls and queued frees take effect before the
		// next command.
		Frames(1);
	}

	/// <summary>
	/// Presses are stamped for the next frame, so IsActionJustPressed holds in the first frame and
	/// IsActionJustReleased in the second.
	/// </summary>
	void Action(string action)
	{
		Input.ActionPress(action);
		Frames(1);
		Input.ActionRelease(action);
		Frames(1);
	}

	/// <summary>
	/// Invariant culture keeps the decimal point a dot in any locale.
	/// </summary>
	static float Number(string word) => float.Parse(word, CultureInfo.InvariantCulture);

	static void Print(Node node, string path)
	{
		Console.WriteLine($"{path} {node.GetType().Name}" + (node is CanvasItem item ? $" visible={item.Visible}" : "") + (node is Node2D node2D ? $" {node2D.Position}" : ""));
		foreach (var child in node.GetChildren()) Print(child, path + "/" + child.Name);
	}
}
