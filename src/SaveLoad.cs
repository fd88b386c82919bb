using System.Collections.Generic;
using System.IO;
using System.Linq;
using LitJson;
using UnityEngine;

/// <summary>
/// Lists and deletes the map saves (<name>.json) in a save folder.
/// </summary>
public static class SaveLoad {

	// The persistent folder when asked for or when no path is given; created when missing.
	public static string Folder(string path, bool usePersistentDataPath){

		if (usePersistentDataPath || string.IsNullOrEmpty (path)) {
			path = Application.persistentDataPath + "/Saved Games/";
		}

		Directory.CreateDirectory (path);
		return path;

	}

	public static List<SaveGame> GetSaveGames(string path, bool usePersistentDataPath){

		return Directory.GetFiles (Folder (path, usePersistentDataPath), "*.json").OrderBy (f => f, System.StringComparer.Ordinal)
			.Select (f => JsonMapper.ToObject<SaveGame> (File.ReadAllText (f))).ToList ();

	}

	public static void DeleteFile(string path, string name){

		File.Delete (Folder (path, !Directory.Exists (path)) + name + ".json");

	}

}
