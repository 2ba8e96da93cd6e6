/*
 * Toggling the button shows or hides the hat list and panel with a click, and picking an item
 * stores its index in hatnum and DataSaver.Savehat. The static unlockedhat array marks unlocked
 * hats with 1. unlockhat sets an entry and raises reload, and the next _Process then enables and
 * recolours the unlocked items. hatloader waits briefly, loads the saved array and blacks out
 * locked items.
 */
using Godot;
using System;

public partial class Shop : TextureButton
{
	
	public ItemList itemList=new ItemList();
	public AudioStreamPlayer click;
	public Panel panel;
	public static int numberofhats=79;
	public static int[] unlockedhat=new int[numberofhats];
	public static int hatnum;
	public static int reload=0;
	
	public override void _Ready()
	{
		Toggled+=OnButtonToggled;
		
		itemList=GetNode<ItemList>("ItemList");
		panel=GetNode<Panel>("Panel");
		click=GetNode<AudioStreamPlayer>("Click");
		itemList.Visible=false;
		panel.Visible=false;

		hatloader();

	}

	

	private void OnButtonToggled(bool buttonPressed)
	{
		if(buttonPressed)
		{
			GD.Print("Button Pressed");
			itemList.Visible=true;
			panel.Visible=true;
			click.Play();
		}
		else
		{
			GD.Print("Button Released");
			itemList.Visible=false;
			panel.Visible=false;
			click.Play();

		}

	}

	private void _on_item_list_item_selected(int index)
	{
		click.Play();
			for(int i=0;i<numberofhats;i++)
			{
				if(i==index)
				{
					hatnum=i;
					DataSaver.Savehat=i;
				}
			}
	}
	
	public override void _Process(double delta)
	{
		if(PlayButton.isPressed)
		{
			Visible=false;
		}
		else
		{
			Visible=true;
		}

		if(reload==1)
		{
			// Index 0 is skipped here and in hatloader, so the first item is never disabled or
			// recoloured.
			for(int i=1;i<numberofhats;i++)
			{
				if(unlockedhat[i]==1)
				{
			itemList.SetItemDisabled(i,false);
			itemList.SetItemIconModulate(i,new Color(1,1,1,1));
				}
			}
			reload=0;

		}
		
	}
	public static void unlockhat(int hatnum)
	{
		unlockedhat[hatnum]=1;
		DataSaver.unlockedhats=unlockedhat;
		reload=1;
		
	}

	public async void hatloader()
	{
		// Waits 0.1 seconds before reading DataSaver.unlockedhats; passing true as the second
		// argument lets the timer run while the tree is paused.
		await ToSignal(GetTree().CreateTimer(0.1,true,false,false),SceneTreeTimer.SignalName.Timeout);
		unlockedhat=DataSaver.unlockedhats;
		
		for(int i=1;i<numberofhats;i++)
		{
			if(unlockedhat[i]==0)
			{
				itemList.SetItemDisabled(i,true);
			}
			if(itemList.IsItemDisabled(i))
			{
			itemList.SetItemIconModulate(i,new Color(0,0,0,1));
			}
		}
	}

}
