using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using System.Text.Json.Serialization;
using UnityEngine;

/// <summary>
/// The saves' base class. The stored file records which save it holds.
/// </summary>
[JsonDerivedType(typeof(MapSaveGame), "map")]
public class SaveGame {}

public class MapSaveGame : SaveGame {
	// Level -> stars earned.
	public Dictionary<int,int> StarDictionary{get;set;}
	public int CurrentLevel{get;set;}
}

/// <summary>
/// Stores each save as a file named after it in Application.persistentDataPath.
/// </summary>
public static class SaveGameSystem {
	public static void SaveGame(SaveGame saveGame,string name){
		Directory.CreateDirectory(Application.persistentDataPath);
		File.WriteAllText(GetPath(name),JsonSerializer.Serialize(saveGame));
	}

	/// <summary>
	/// Returns null when nothing is stored under that name.
	/// </summary>
	public static SaveGame LoadGame(string name){
		string path = GetPath(name);
		return File.Exists(path) ? JsonSerializer.Deserialize<SaveGame>(File.ReadAllText(path)) : null;
	}

	private static string GetPath(string name){
		return Path.Combine(Application.persistentDataPath,name + ".sav");
	}
}
