// Stand-in for the Godot engine (see Engine.cs): the node classes that src/ uses, each holding its
// plain state. Nothing is drawn, heard or solved; collisions come from the host as signals.
using System;
using System.Collections.Generic;

namespace Godot;

public class CanvasItem : Node
{
	readonly Dictionary<string, Variant> shaderParameters = new();
	public bool Visible { get; set; } = true;
	public Color Modulate { get; set; } = new(1, 1, 1);
	public bool IsVisibleInTree() => Visible && (GetParent() is not CanvasItem parent || parent.IsVisibleInTree());
	public void SetInstanceShaderParameter(string name, Variant value) => shaderParameters[name] = value;
	public Vector2 GetGlobalMousePosition() => Input.MousePosition;
}

public class Node2D : CanvasItem
{
	public Vector2 Position { get; set; }
	public float Rotation { get; set; }
	public Vector2 Scale { get; set; } = Vector2.One;

	/// <summary>The position plus the parents' positions; rotation and scale are left out.</summary>
	public Vector2 GlobalPosition
	{
		get => GetParent() is Node2D parent ? parent.GlobalPosition + Position : Position;
		set => Position = GetParent() is Node2D parent ? value - parent.GlobalPosition : value;
	}
}

public class Sprite2D : Node2D
{
	public int Frame { get; set; }
}

public class Camera2D : Node2D { }
public class LightOccluder2D : Node2D { }

public class CanvasModulate : Node2D
{
	public Color Color { get; set; } = new(1, 1, 1);
}

public class Light2D : Node2D
{
	public bool Enabled { get; set; } = true;
	public float Energy { get; set; } = 1;
}

public class PointLight2D : Light2D { }

public class GpuParticles2D : Node2D
{
	public bool Emitting { get; set; } = true;
	public bool OneShot { get; set; }
}

public class AudioStreamPlayer : Node
{
	public bool Playing { get; private set; }
	public void Play(float fromPosition = 0) => Playing = true;
	public void Stop() => Playing = false;
}

public class AudioStreamPlayer2D : Node2D
{
	public bool Playing { get; private set; }
	public float VolumeDb { get; set; }
	public void Play(float fromPosition = 0) => Playing = true;
	public void Stop() => Playing = false;
}

public class CollisionShape2D : Node2D
{
	public bool Disabled { get; set; }
}

public class CollisionObject2D : Node2D
{
	public uint CollisionLayer { get; set; } = 1;
	public bool GetCollisionLayerValue(int layerNumber) => (CollisionLayer & (1u << (layerNumber - 1))) != 0;
	public void SetCollisionLayerValue(int layerNumber, bool value) =>
		CollisionLayer = value ? CollisionLayer | (1u << (layerNumber - 1)) : CollisionLayer & ~(1u << (layerNumber - 1));
}

public class PhysicsBody2D : CollisionObject2D { }
public class StaticBody2D : PhysicsBody2D { }

public class CharacterBody2D : PhysicsBody2D
{
	public Vector2 Velocity { get; set; }

	/// <summary>Moves by Velocity for one physics frame; nothing is solved.</summary>
	public bool MoveAndSlide()
	{
		Position += Velocity * (1f / 60);
		// Always false, as nothing is hit; Godot returns true when the body collided during the
		// move.
		return false;
	}
}

public class Area2D : CollisionObject2D
{
	public bool Monitoring { get; set; } = true;
	public event Action<Area2D> AreaEntered { add => AddHandler("area_entered", value); remove => RemoveHandler("area_entered", value); }
}

public class TouchScreenButton : Node2D
{
	public event Action Pressed { add => AddHandler("pressed", value); remove => RemoveHandler("pressed", value); }
	public event Action Released { add => AddHandler("released", value); remove => RemoveHandler("released", value); }
}

public class Control : CanvasItem
{
	public event Action<InputEvent> GuiInput { add => AddHandler("gui_input", value); remove => RemoveHandler("gui_input", value); }
}

public class Label : Control
{
	public string Text { get; set; } = "";
}

public class Panel : Control { }
public class ColorRect : Control { }

public class BaseButton : Control
{
	bool buttonPressed;
	public bool ToggleMode { get; set; }

	/// <summary>On a toggle button a change emits toggled; setting the same value emits nothing.</summary>
	public bool ButtonPressed
	{
		get => buttonPressed;
		set
		{
			if (!ToggleMode || value == buttonPressed) return;
			buttonPressed = value;
			EmitSignal("toggled", value);
		}
	}

	public event Action Pressed { add => AddHandler("pressed", value); remove => RemoveHandler("pressed", value); }
	public event Action<bool> Toggled { add => AddHandler("toggled", value); remove => RemoveHandler("toggled", value); }
}

public class Button : BaseButton { }
public class TextureButton : BaseButton { }

public class CheckButton : Button
{
	public CheckButton() => ToggleMode = true;
}

public class Range : Control
{
	double value;
	public double MinValue { get; set; }
	public double MaxValue { get; set; } = 100;
	public double Value { get => value; set => this.value = Math.Clamp(value, MinValue, MaxValue); }
}

public class ScrollBar : Range { }
public class VScrollBar : ScrollBar { }

public class Texture2D : Resource { }

public class ItemList : Control
{
	readonly List<(string Text, bool Disabled, Color IconModulate)> items = new();
	readonly VScrollBar scrollBar = new();

	public int AddItem(string text, Texture2D icon = null, bool selectable = true)
	{
		// The icon and selectable arguments are ignored in this stub, so every item is selectable
		// and has no icon, while Godot applies both.
		items.Add((text, false, new Color(1, 1, 1)));
		return items.Count - 1;
	}

	public void SetItemDisabled(int idx, bool disabled) => items[idx] = items[idx] with { Disabled = disabled };
	public bool IsItemDisabled(int idx) => items[idx].Disabled;
	public void SetItemIconModulate(int idx, Color modulate) => items[idx] = items[idx] with { IconModulate = modulate };
	public VScrollBar GetVScrollBar() => scrollBar;
}
