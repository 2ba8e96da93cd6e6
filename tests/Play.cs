using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using Godot;
using Xunit;

// The scripts' statics live for the whole process, as in Godot, so the games run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

static class Play
{
	static readonly (FieldInfo Field, object Value)[] firstValues = typeof(topdown).Assembly.GetTypes()
		.Where(t => t.IsSubclassOf(typeof(Node)))
		.SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
		.Where(f => !f.IsInitOnly && !f.IsLiteral)
		.Select(f => (f, Copy(f.GetValue(null))))
		.ToArray();

	static object Copy(object value) => value is Array array ? array.Clone() : value;

	/// <summary>Starts the game as a new process would: the scripts' statics at their first values and
	/// a fresh user:// folder, holding the given save file if any.</summary>
	public static Game Start(string save = null)
	{
		// The scripts' endless async loops would keep xunit's context waiting for them.
		SynchronizationContext.SetSynchronizationContext(null);
		foreach (var (field, value) in firstValues) field.SetValue(null, Copy(value));
		Environment.SetEnvironmentVariable("XDG_DATA_HOME", Directory.CreateTempSubdirectory().FullName);
		if (save != null) WriteSave(save);
		return new Game();
	}

	public static string SavePath => ProjectSettings.GlobalizePath("user://SaveGame1.json");

	public static void WriteSave(string json)
	{
		Directory.CreateDirectory(Path.GetDirectoryName(SavePath));
		File.WriteAllText(SavePath, json);
	}

	public static string Save(int money = 0, int highScore = 0, string options = "[1,0,0]", int hat = 0, int unlocked = 0) =>
		$"{{\"money\":{money},\"HS\":{highScore},\"Options\":{options},\"hat\":{hat},\"Uhats\":[{string.Join(",", Enumerable.Range(0, 79).Select(i => i == unlocked ? 1 : 0))}]}}";

	public static T Get<T>(this Game game, string path) where T : class => game.Scene.GetNode<T>(path);

	public static bool Has(this Game game, string parent, string child) => game.Get<Node>(parent).GetChildren().Any(n => n.Name == child);

	public static void Hop(this Game game, string command = "tap")
	{
		game.Run(command);
		game.Run("wait 0.3");
	}

	/// <summary>Waits for the first car of the road and puts it on the player.</summary>
	public static void Die(this Game game)
	{
		game.Run("wait 6.1");
		game.Run("enter Player/Area2D Road/ItemSpawner/CarDrivingLeft");
	}
}
