using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using UnityEngine;

// Writes and reads the saved game (progression and levels) in one file under persistentDataPath.
public class SaveGameManager : Singleton<SaveGameManager>
{
	public const string SAVE_FILE_NAME = "savegame.json";

	// What the file holds
	public class SaveGameFile
	{
		public ProgressionManager.ProgressionSaveInfo m_SaveGameInfo;
		public List<ProgressionManager.LevelInfo> m_LevelInfo;
	}

	private static readonly JsonSerializerOptions s_JsonOptions = new JsonSerializerOptions { IncludeFields = true, WriteIndented = true };

	public static string SaveFilePath
	{
		get { return Path.Combine(Application.persistentDataPath, SAVE_FILE_NAME); }
	}

	public void SaveAllSaveGame()
	{
		ProgressionManager progression = Singleton<ProgressionManager>.Instance;
		if (progression == null)
		{
			Debug.LogError("SaveGameManager: no ProgressionManager to save");
			return;
		}

		SaveGameFile file = new SaveGameFile();
		file.m_SaveGameInfo = progression.SaveGameInfo;
		file.m_LevelInfo = progression.LevelInfos;

		try
		{
			string path = SaveFilePath;
			string directory = Path.GetDirectoryName(path);
			if (!string.IsNullOrEmpty(directory))
			{
				Directory.CreateDirectory(directory);
			}
			File.WriteAllText(path, JsonSerializer.Serialize(file, s_JsonOptions));
			Debug.Log("SaveGameManager: saved " + path);
		}
		catch (System.Exception e)
		{
			Debug.LogError("SaveGameManager: can't save: " + e.Message);
		}
	}

	public bool LoadAllSaveGame()
	{
		return LoadSaveGame(Singleton<ProgressionManager>.Instance);
	}

	// Reads the file into the progression; false when there is none or it can't be read
	public static bool LoadSaveGame(ProgressionManager _Progression)
	{
		string path = SaveFilePath;
		if (_Progression == null || !File.Exists(path))
			return false;

		try
		{
			SaveGameFile file = JsonSerializer.Deserialize<SaveGameFile>(File.ReadAllText(path), s_JsonOptions);
			if (file == null || file.m_SaveGameInfo == null)
				return false;

			ProgressionManager.ProgressionSaveInfo info = file.m_SaveGameInfo;
			ProgressionManager.ProgressionSaveInfo fresh = _Progression.SaveGameInfo;
			info.m_Helmet = CheckItems(info.m_Helmet, fresh.m_Helmet);
			info.m_Armor = CheckItems(info.m_Armor, fresh.m_Armor);
			info.m_Sword = CheckItems(info.m_Sword, fresh.m_Sword);
			info.m_Horse = CheckItems(info.m_Horse, fresh.m_Horse);
			_Progression.SaveGameInfo = info;

			if (file.m_LevelInfo != null && file.m_LevelInfo.Count > 0)
			{
				_Progression.LevelInfos = file.m_LevelInfo;
			}
			Debug.Log("SaveGameManager: loaded " + path);
			return true;
		}
		catch (System.Exception e)
		{
			Debug.LogError("SaveGameManager: can't read " + path + ": " + e.Message);
			return false;
		}
	}

	// Keeps a full item array when the saved one is missing or short
	private static ProgressionManager.ItemInfo[] CheckItems(ProgressionManager.ItemInfo[] _Saved, ProgressionManager.ItemInfo[] _Fresh)
	{
		if (_Saved == null || _Saved.Length < _Fresh.Length)
			return _Fresh;
		for (int i = 0; i < _Saved.Length; i++)
		{
			if (_Saved[i] == null)
				_Saved[i] = new ProgressionManager.ItemInfo();
		}
		return _Saved;
	}
}
