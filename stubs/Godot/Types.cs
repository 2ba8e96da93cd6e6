// Stand-in for the Godot engine (see Engine.cs): values, resources, input, JSON and the GD helpers.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;

namespace Godot
{
	public struct Vector2(float x, float y)
	{
		public float X = x, Y = y;
		public static readonly Vector2 Zero = new(0, 0), One = new(1, 1), Right = new(1, 0);

		public static Vector2 operator +(Vector2 a, Vector2 b) => new(a.X + b.X, a.Y + b.Y);
		public static Vector2 operator -(Vector2 a, Vector2 b) => new(a.X - b.X, a.Y - b.Y);
		public static Vector2 operator *(Vector2 v, float scale) => new(v.X * scale, v.Y * scale);

		public readonly float Length() => MathF.Sqrt(X * X + Y * Y);
		public readonly Vector2 Normalized() => Length() == 0 ? this : this * (1 / Length());
		public readonly float DistanceTo(Vector2 to) => (to - this).Length();
		public readonly Vector2 DirectionTo(Vector2 to) => (to - this).Normalized();
		public readonly Vector2 Lerp(Vector2 to, float weight) => this + (to - this) * weight;
		public readonly Vector2 Rotated(float angle) =>
			new(X * MathF.Cos(angle) - Y * MathF.Sin(angle), X * MathF.Sin(angle) + Y * MathF.Cos(angle));
		public override readonly string ToString() => $"({X}, {Y})";
	}

	public struct Color(float r, float g, float b, float a = 1)
	{
		public float R = r, G = g, B = b, A = a;
		public override readonly string ToString() => $"({R}, {G}, {B}, {A})";
	}

	public static class Mathf
	{
		public const float Pi = MathF.PI, Tau = 2 * MathF.PI;
		public static float Sin(float s) => MathF.Sin(s);
		public static float Clamp(float value, float min, float max) => Math.Clamp(value, min, max);
		public static float Lerp(float from, float to, float weight) => from + (to - from) * weight;
		public static float Min(float a, float b) => Math.Min(a, b);
	}

	public static class GD
	{
		public static void Print(string what) => Console.WriteLine(what);
		public static void PrintErr(string what) => Console.Error.WriteLine(what);
		public static double RandRange(double from, double to) => from + Random.Shared.NextDouble() * (to - from);
		public static int RandRange(int from, int to) => Random.Shared.Next(from, to + 1);
		public static Resource Load(string path) => ResourceLoader.Load(path);
		public static T Load<T>(string path) where T : class => (T)(object)ResourceLoader.Load(path);
	}

	public class RandomNumberGenerator : RefCounted
	{
		Random random = new();
		public void Randomize() => random = new Random();
		public float RandfRange(float from, float to) => from + (float)random.NextDouble() * (to - from);
		public int RandiRange(int from, int to) => random.Next(Math.Min(from, to), Math.Max(from, to) + 1);
	}

	public sealed class NodePath(string path)
	{
		readonly string path = path;
		public static implicit operator NodePath(string path) => new(path);
		public static implicit operator string(NodePath path) => path?.path;
		public override string ToString() => path;
	}

	public readonly struct Variant
	{
		public readonly object Obj;
		Variant(object obj) => Obj = obj;

		public static implicit operator Variant(bool value) => new(value);
		public static implicit operator Variant(int value) => new(value);
		public static implicit operator Variant(double value) => new(value);
		public static implicit operator Variant(string value) => new(value);
		public static implicit operator Variant(int[] value) => new(value);
		public static implicit operator Variant(GodotObject value) => new(value);
		public static implicit operator Variant(Collections.Dictionary value) => new(value);
		public static implicit operator Variant(Collections.Array value) => new(value);
		public static explicit operator int(Variant value) => Convert.ToInt32(value.Obj);
		public static explicit operator int[](Variant value) => value.Obj as int[] ?? ((Collections.Array)value.Obj).Select(v => (int)v).ToArray();
		public static explicit operator Collections.Dictionary(Variant value) => (Collections.Dictionary)value.Obj;

		internal object To(Type type) =>
			type == typeof(Variant) ? this : Obj == null || type.IsInstanceOfType(Obj) ? Obj : Convert.ChangeType(Obj, type);
		public override string ToString() => Obj?.ToString() ?? "<null>";
	}

	public class Json : RefCounted
	{
		public Variant Data { get; private set; }

		public static string Stringify(Variant data, string indent = "", bool sortKeys = true, bool fullPrecision = false) =>
			JsonSerializer.Serialize(Plain(data));

		static object Plain(Variant value) => value.Obj switch
		{
			Collections.Dictionary d => d.items.ToDictionary(p => p.Key, p => Plain(p.Value)),
			Collections.Array a => a.Select(Plain).ToArray(),
			var other => other,
		};

		/// <summary>Numbers come back as doubles, as Godot's parser gives them.</summary>
		public Error Parse(string jsonText, bool keepText = false)
		{
			try
			{
				using var document = JsonDocument.Parse(jsonText);
				Data = From(document.RootElement);
				return Error.Ok;
			}
			catch (JsonException)
			{
				return Error.ParseError;
			}
		}

		static Variant From(JsonElement element)
		{
			switch (element.ValueKind)
			{
				case JsonValueKind.Object:
					var dictionary = new Collections.Dictionary();
					foreach (var property in element.EnumerateObject()) dictionary[property.Name] = From(property.Value);
					return dictionary;
				case JsonValueKind.Array: return new Collections.Array(element.EnumerateArray().Select(From));
				case JsonValueKind.Number: return element.GetDouble();
				case JsonValueKind.String: return element.GetString();
				case JsonValueKind.True or JsonValueKind.False: return element.GetBoolean();
				default: return default;
			}
		}
	}

	public static class ProjectSettings
	{
		/// <summary>user:// is the folder Godot uses on Linux, under $XDG_DATA_HOME (else ~/.local/share).</summary>
		public static string GlobalizePath(string path)
		{
			var data = Environment.GetEnvironmentVariable("XDG_DATA_HOME");
			if (string.IsNullOrEmpty(data)) data = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".local/share");
			return path.StartsWith("user://") ? System.IO.Path.Combine(data, "godot/app_userdata/Pallora/", path[7..]) : path;
		}
	}

	public static class Input
	{
		static readonly Dictionary<string, (bool Down, ulong Frame)> actions = new();

		public static void ActionPress(string action, float strength = 1) => actions[action] = (true, SceneTree.Frames + 1);
		public static void ActionRelease(string action) => actions[action] = (false, SceneTree.Frames + 1);
		/// <summary>True only during the frame after the press.</summary>
		public static bool IsActionJustPressed(string action, bool exactMatch = false) => Just(action, true);
		public static bool IsActionJustReleased(string action, bool exactMatch = false) => Just(action, false);
		static bool Just(string action, bool down) =>
			actions.TryGetValue(action, out var state) && state.Down == down && state.Frame == SceneTree.Frames;
		public static void WarpMouse(Vector2 position) => MousePosition = position;
		internal static Vector2 MousePosition { get; private set; }
	}

	public class InputEvent : Resource { }

	public class InputEventScreenDrag : InputEvent
	{
		public Vector2 Relative { get; set; }
	}

	public class Resource : RefCounted
	{
		/// <summary>Registers this resource under path, where ResourceLoader.Load finds it.</summary>
		public void TakeOverPath(string path) => ResourceLoader.Cache[path] = this;
	}

	public static class ResourceLoader
	{
		public enum CacheMode { Ignore, Reuse, Replace, IgnoreDeep, ReplaceDeep }
		internal static readonly Dictionary<string, Resource> Cache = new();

		public static Resource Load(string path, string typeHint = "", CacheMode cacheMode = CacheMode.Reuse)
		{
			// Only paths registered with TakeOverPath load, and typeHint and cacheMode are
			// ignored; Godot reads resources from disk.
			if (Cache.TryGetValue(path, out var resource)) return resource;
			GD.PrintErr($"Cannot open file '{path}'.");
			return null;
		}
	}

	/// <summary>A scene is its builder here: every Instantiate makes a fresh tree.</summary>
	public class PackedScene(Func<Node> build) : Resource
	{
		public Node Instantiate() => build();
	}

	public class Gradient : Resource
	{
		public float[] Offsets { get; set; } = [0, 1];
		public Color[] Colors { get; set; } = [new(0, 0, 0), new(1, 1, 1)];

		/// <summary>Linear between the points.</summary>
		public Color Sample(float offset)
		{
			int i = 1;
			while (i < Offsets.Length - 1 && Offsets[i] < offset) i++;
			float t = Math.Clamp((offset - Offsets[i - 1]) / (Offsets[i] - Offsets[i - 1]), 0, 1);
			Color a = Colors[i - 1], b = Colors[i];
			return new(Mathf.Lerp(a.R, b.R, t), Mathf.Lerp(a.G, b.G, t), Mathf.Lerp(a.B, b.B, t), Mathf.Lerp(a.A, b.A, t));
		}
	}

	public class GradientTexture1D : Resource
	{
		public Gradient Gradient { get; set; }
	}
}

namespace Godot.Collections
{
	public sealed class Dictionary : System.Collections.IEnumerable
	{
		internal readonly Dictionary<string, Variant> items = new();
		/// <summary>
		/// Keys are stored as their text, so 1 and "1" are one key here, while Godot keeps them
		/// apart.
		/// </summary>
		public void Add(Variant key, Variant value) => items.Add(key.ToString(), value);
		public Variant this[Variant key] { get => items[key.ToString()]; set => items[key.ToString()] = value; }
		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => items.GetEnumerator();
	}

	public sealed class Array(IEnumerable<Variant> items) : List<Variant>(items) { }
}
