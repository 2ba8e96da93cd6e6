/*
 * Persists coins, high score, option settings, the selected hat and unlocked-hat flags as one JSON
 * file in the user data directory. On ready it loads the file and copies the static values into
 * Coins, HighScore, Options and Shop. The static Save fields are the shared state: Save serializes
 * them, and Load fills them from the parsed dictionary.
 */
using Godot;
using System;
using System.IO;
using System.Text.Json;
using Godot.Collections;

public partial class DataSaver : Node2D
{
	
	private string savePath;
	private string fileName = "SaveGame1.json";
	public static int SaveMoney;
	public int loadedMoney = 0;
	public static int SaveHScore;
	public int loadedHScore;
	public static int[] SaveOptions;
	public int[] loadedOptions;
	public static int Savehat;
	public int loadedHat;
	/// <summary>
	/// Holds one flag per hat, sized from Shop.numberofhats, and is replaced by the loaded array
	/// when a save exists.
	/// </summary>
	public static int[] unlockedhats = new int[Shop.numberofhats];
	public int[] loadedHats;
	
	
    public override void _Ready()
    {
		// Clears the flags before loading, so with no save file every hat stays at zero.
		for(int i = 0; i < Shop.numberofhats; i++){
			unlockedhats[i] = 0;
		}
		savePath = ProjectSettings.GlobalizePath("user://");
		GD.Print(savePath);
		// Load must run before the static values are pushed into the other classes below.
		Load();
		Coins.Coin = SaveMoney;
		HighScore.HScore = SaveHScore;
		Options.Settings_Save = SaveOptions;
		Shop.hatnum = Savehat;
		Shop.unlockedhat = unlockedhats;
    }
	public void Save()
	{
		var saveDataLast = new Godot.Collections.Dictionary
		{
			{"money", SaveMoney},
			{"HS", SaveHScore},
			{"Options", SaveOptions},
			{"Uhats", unlockedhats},
			{"hat", Savehat}

		};

		string json = Godot.Json.Stringify(saveDataLast);

		SaveTextToFile(savePath, fileName, json);
	}
	public void Load()
	{
		var jsonString = LoadTextFromFile(savePath, fileName);

		// Missing or unreadable files come back as null and skip loading entirely.
		if (string.IsNullOrEmpty(jsonString))
		{
			GD.Print("No saved data found.");
			return;
		}
		var jsonParser = new Godot.Json();
		var error = jsonParser.Parse(jsonString);

		if (error != Godot.Error.Ok)
		{
			GD.Print("Error loading data: " + error.ToString());
			return;
		}
		var loadedData = (Godot.Collections.Dictionary)jsonParser.Data;
		loadedMoney = (int)loadedData["money"];
		GD.Print("Loaded money: " + loadedMoney);
		SaveMoney = loadedMoney; 

		loadedHScore = (int)loadedData["HS"];
		GD.Print("Loaded hs: " + loadedHScore);
		SaveHScore = loadedHScore; 

		loadedOptions = (int[])loadedData["Options"];
		GD.Print("Loaded options: " + loadedOptions);
		SaveOptions = loadedOptions; 

		loadedHat = (int)loadedData["hat"];
		GD.Print("Loaded hat: " + loadedHat);
		Savehat = loadedHat;
		
		loadedHats = (int[])loadedData["Uhats"];
		GD.Print("Loaded unlockedhat: " + loadedHats.Length);
		unlockedhats = loadedHats;

	}
	private string LoadTextFromFile(string path, string fileName)
	{
		var fullPath = System.IO.Path.Combine(path, fileName);
		if (!System.IO.File.Exists(fullPath)) return null;

		try
		{
			return System.IO.File.ReadAllText(fullPath);
		}
		catch (Exception e)
		{
			GD.Print("Error reading file: " + e);
			return null;
		}

	}
	private void SaveTextToFile(string path, string fileName, string data)
	{
		if(!Directory.Exists(path)){
			Directory.CreateDirectory(path);
		}

		var fullPath = System.IO.Path.Combine(path, fileName);
		try
		{
			System.IO.File.WriteAllText(fullPath, data);
			GD.Print("Game saved successfully.");
		}
		catch (Exception e)
		{
			GD.Print("Error saving file: " + e);
		}
	}


}
