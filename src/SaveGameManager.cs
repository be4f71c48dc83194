using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using UnityEngine;

// Writes and reads the saved game (progression and levels) in one file under persistentDataPath.
public class SaveGameManager : Singleton<SaveGameManager>
{
	// What the file holds
	public class SaveGameFile
	{
		public ProgressionManager.ProgressionSaveInfo m_SaveGameInfo;
		public List<ProgressionManager.LevelInfo> m_LevelInfo;
	}

	private static readonly JsonSerializerOptions s_JsonOptions = new JsonSerializerOptions { IncludeFields = true };

	private static string SaveFilePath
	{
		get { return Path.Combine(Application.persistentDataPath, "savegame.json"); }
	}

	public void SaveAllSaveGame()
	{
		SaveGameFile file = new SaveGameFile();
		file.m_SaveGameInfo = Singleton<ProgressionManager>.Instance.SaveGameInfo;
		file.m_LevelInfo = Singleton<ProgressionManager>.Instance.LevelInfos;

		Directory.CreateDirectory(Application.persistentDataPath);
		File.WriteAllText(SaveFilePath, JsonSerializer.Serialize(file, s_JsonOptions));
	}

	// Reads the file, when there is one, into the progression
	public static void LoadSaveGame(ProgressionManager _Progression)
	{
		if (!File.Exists(SaveFilePath))
			return;

		SaveGameFile file = JsonSerializer.Deserialize<SaveGameFile>(File.ReadAllText(SaveFilePath), s_JsonOptions);
		_Progression.SaveGameInfo = file.m_SaveGameInfo;
		_Progression.LevelInfos = file.m_LevelInfo;
	}
}
