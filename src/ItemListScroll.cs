using Godot;

public partial class ItemListScroll : ItemList
{
	private VScrollBar _scroller;

	public override void _Ready()
	{
		_scroller = GetVScrollBar();

		GuiInput += OnGuiInput;
	}

	/// <summary>
	/// This will listen to input events on the ItemList.
	/// </summary>
	private void OnGuiInput(InputEvent @event)
	{
		if (@event is InputEventScreenDrag screenDrag)
		{
			// Subtracted so the content follows the finger: dragging up by 10 pixels raises Value
			// by 10.
			_scroller.Value -= screenDrag.Relative.Y;
		}
	}
}
