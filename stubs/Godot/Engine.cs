// Stand-in for the Godot engine, which no package registry serves here: the node tree, the frame
// loop, signals, timers and awaits, done plainly for src/ and the example host. It renders, plays
// and simulates nothing.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace Godot;

public enum Error { Ok = 0, ParseError = 43 }

[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
public sealed class ExportAttribute : Attribute { }

[AttributeUsage(AttributeTargets.Class)]
public sealed class ScriptPathAttribute(string path) : Attribute
{
	public string Path { get; } = path;
}

public class GodotObject
{
	internal bool freed;
	readonly Dictionary<string, List<(Callable Callable, bool OneShot)>> signals = new();

	public static bool IsInstanceValid(GodotObject instance) => instance != null && !instance.freed;

	List<(Callable Callable, bool OneShot)> Connections(string signal) =>
		signals.TryGetValue(signal, out var list) ? list : signals[signal] = new();

	protected void AddHandler(string signal, Delegate handler) => Connections(signal).Add((Callable.From(handler), false));

	protected void RemoveHandler(string signal, Delegate handler) =>
		Connections(signal).RemoveAll(c => Equals(c.Callable.Key, handler));

	public Error Connect(string signal, Callable callable, uint flags = 0)
	{
		Connections(signal).Add((callable, (flags & 4) != 0));
		return Error.Ok;
	}

	public Error EmitSignal(string signal, params Variant[] args)
	{
		var list = Connections(signal);
		foreach (var connection in list.ToArray())
		{
			if (connection.OneShot) list.Remove(connection);
			connection.Callable.Call(args);
		}
		return Error.Ok;
	}

	/// <summary>Resumes the awaiting method when source next emits signal, unless this object is freed by then.</summary>
	public SignalAwaiter ToSignal(GodotObject source, string signal) => new(source, signal, this);

	public void CallDeferred(string method, params Variant[] args) =>
		SceneTree.Deferred.Add(() => new Callable(this, method).Call(args));

	public void SetDeferred(string property, Variant value) => SceneTree.Deferred.Add(() => Set(property, value));

	/// <summary>Sets a property by its Godot name (snake_case).</summary>
	public void Set(string property, Variant value)
	{
		var info = GetType().GetProperty(string.Concat(property.Split('_').Select(w => char.ToUpper(w[0]) + w[1..])));
		info.SetValue(this, value.To(info.PropertyType));
	}
}

public class RefCounted : GodotObject { }

public readonly struct Callable
{
	internal readonly GodotObject Target;
	internal readonly Delegate Key;
	readonly Action<Variant[]> invoke;

	public Callable(GodotObject target, string method)
		: this(target, null, args => Invoke(target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic), target, args)) { }

	internal Callable(GodotObject target, Delegate key, Action<Variant[]> invoke)
	{
		Target = target;
		Key = key;
		this.invoke = invoke;
	}

	internal static Callable From(Delegate handler) =>
		new(handler.Target as GodotObject, handler, args => Invoke(handler.Method, handler.Target, args));

	static void Invoke(MethodInfo method, object target, Variant[] args) =>
		method.Invoke(target, method.GetParameters().Select((p, i) => args[i].To(p.ParameterType)).ToArray());

	/// <summary>As in Godot, a callable whose object is freed is not called, and an exception is printed, not thrown.</summary>
	internal void Call(Variant[] args)
	{
		if (Target == null || GodotObject.IsInstanceValid(Target))
			SceneTree.Guard(invoke, args);
	}
}

public class SignalAwaiter : INotifyCompletion
{
	Action continuation;
	Variant[] result;

	internal SignalAwaiter(GodotObject source, string signal, GodotObject owner) =>
		source.Connect(signal, new Callable(owner, null, args => { result = args; IsCompleted = true; continuation?.Invoke(); }), 4);

	public bool IsCompleted { get; private set; }
	public SignalAwaiter GetAwaiter() => this;
	public void OnCompleted(Action action) => continuation = action;
	public Variant[] GetResult() => result;
}

public class Node : GodotObject
{
	readonly List<Node> children = new();
	readonly HashSet<string> groups = new();
	Node parent;
	internal bool inTree, ready;

	public string Name { get; set; } = "";

	public virtual void _Ready() { }
	public virtual void _Process(double delta) { }
	public virtual void _PhysicsProcess(double delta) { }

	public Node GetParent() => parent;
	public Node[] GetChildren() => children.ToArray();
	public SceneTree GetTree() => inTree ? SceneTree.Current : null;

	/// <summary>An unnamed node takes its class name, and a name already taken gets a number.</summary>
	public void AddChild(Node node)
	{
		string baseName = node.Name == "" ? node.GetType().Name : node.Name, name = baseName;
		for (int n = 2; children.Exists(c => c.Name == name); n++) name = baseName + n;
		node.Name = name;
		node.parent = this;
		children.Add(node);
		if (inTree) node.Enter();
	}

	/// <summary>Children are ready before their parent, siblings in order.</summary>
	void Enter()
	{
		inTree = true;
		foreach (var child in children.ToArray()) child.Enter();
		if (!ready)
		{
			ready = true;
			SceneTree.Guard<object>(_ => _Ready(), null);
		}
	}

	public T GetNode<T>(NodePath path) where T : class => (T)(object)GetNode(path);

	public Node GetNode(NodePath path)
	{
		Node node = this;
		foreach (var part in path.ToString().Split('/'))
			node = node == null ? null : part == ".." ? node.parent : part is "" or "." ? node : node.children.Find(c => c.Name == part);
		if (node == null) GD.PrintErr($"Node not found: \"{path}\" (relative to \"{Name}\").");
		return node;
	}

	public void AddToGroup(string group, bool persistent = false) => groups.Add(group);
	public bool IsInGroup(string group) => groups.Contains(group);

	/// <summary>The node and its subtree leave the tree at the end of the frame.</summary>
	public void QueueFree() => SceneTree.FreeQueue.Add(this);

	public void Free()
	{
		parent?.children.Remove(this);
		parent = null;
		Exit();
	}

	void Exit()
	{
		inTree = false;
		freed = true;
		foreach (var child in children) child.Exit();
	}

	/// <summary>This node and its subtree, in tree order.</summary>
	internal List<Node> Walk(List<Node> nodes = null)
	{
		(nodes ??= new()).Add(this);
		foreach (var child in children) child.Walk(nodes);
		return nodes;
	}
}

public class SceneTree : GodotObject
{
	internal static SceneTree Current;
	internal static readonly List<Action> Deferred = new();
	internal static readonly List<Node> FreeQueue = new();
	/// <summary>Frames run since start, as Engine.GetProcessFrames counts them.</summary>
	internal static ulong Frames;
	const double Delta = 1.0 / 60;
	readonly List<SceneTreeTimer> timers = new();
	PackedScene currentPacked;
	bool reload, quit;

	public SceneTree()
	{
		Current = this;
		Deferred.Clear();
		FreeQueue.Clear();
		Root.inTree = Root.ready = true;
	}

	public Node Root { get; } = new() { Name = "root" };
	public Node CurrentScene { get; private set; }

	public SceneTreeTimer CreateTimer(double timeSec, bool processAlways = true, bool processInPhysics = false, bool ignoreTimeScale = false)
	{
		var timer = new SceneTreeTimer { TimeLeft = timeSec };
		timers.Add(timer);
		return timer;
	}

	public Error ChangeSceneToPacked(PackedScene packedScene)
	{
		CurrentScene?.Free();
		currentPacked = packedScene;
		Root.AddChild(CurrentScene = packedScene.Instantiate());
		return Error.Ok;
	}

	/// <summary>At the end of the frame the current scene is freed and made anew; static fields keep their values.</summary>
	public Error ReloadCurrentScene()
	{
		reload = true;
		return Error.Ok;
	}

	public void Quit(int exitCode = 0) => quit = true;

	/// <summary>Runs one frame of 1/60 s; false once Quit has been called.</summary>
	public bool Iterate()
	{
		Frames++;
		foreach (var node in Root.Walk())
			if (node.inTree) Guard(delta => node._PhysicsProcess(delta), Delta);
		foreach (var node in Root.Walk())
			if (node.inTree) Guard(delta => node._Process(delta), Delta);
		foreach (var timer in timers.ToArray())
			if ((timer.TimeLeft -= Delta) <= 0)
			{
				timers.Remove(timer);
				timer.EmitSignal("timeout");
			}
		foreach (var timer in Root.Walk().OfType<Timer>()) timer.Tick(Delta);
		for (int i = 0; i < Deferred.Count; i++) Deferred[i]();
		Deferred.Clear();
		foreach (var node in FreeQueue.ToArray()) node.Free();
		FreeQueue.Clear();
		if (reload)
		{
			reload = false;
			ChangeSceneToPacked(currentPacked);
		}
		return !quit;
	}

	/// <summary>As in Godot, an exception in a script callback is printed and the game goes on.</summary>
	internal static void Guard<T>(Action<T> call, T arg)
	{
		try { call(arg); }
		catch (Exception e) { GD.PrintErr(((e as TargetInvocationException)?.InnerException ?? e).ToString()); }
	}
}

public class SceneTreeTimer : RefCounted
{
	public static class SignalName { public static readonly string Timeout = "timeout"; }
	public double TimeLeft { get; set; }
}

public class Timer : Node
{
	public static class SignalName { public static readonly string Timeout = "timeout"; }
	public double WaitTime { get; set; } = 1;
	public bool OneShot { get; set; }
	public double TimeLeft { get; private set; }
	public event Action Timeout { add => AddHandler("timeout", value); remove => RemoveHandler("timeout", value); }

	public void Start(double timeSec = -1)
	{
		if (timeSec > 0) WaitTime = timeSec;
		TimeLeft = WaitTime;
	}

	public void Stop() => TimeLeft = 0;

	internal void Tick(double delta)
	{
		if (TimeLeft <= 0 || (TimeLeft -= delta) > 0) return;
		TimeLeft = OneShot ? 0 : TimeLeft + WaitTime;
		EmitSignal("timeout");
	}
}
