using System.Collections.Generic;
using UnityEngine;

// The game's texts, read once from Resources/Strings (lines key=value).
public class LocalizationManager : Singleton<LocalizationManager>
{
	private const string STRINGS_FILE = "Strings";

	private Dictionary<string, string> m_Strings;

	// The text of the key, or the key itself when it is unknown
	public string GetString(string _Key)
	{
		if (m_Strings == null)
			LoadStrings();

		string text;
		if (m_Strings.TryGetValue(_Key, out text))
			return text;

		Debug.LogWarning("LocalizationManager: unknown key " + _Key);
		return _Key;
	}

	private void LoadStrings()
	{
		m_Strings = new Dictionary<string, string>();

		TextAsset asset = Resources.Load(STRINGS_FILE) as TextAsset;
		string[] lines = asset.text.Split('\n');
		for (int i = 0; i < lines.Length; i++)
		{
			string line = lines[i].TrimEnd('\r');
			// blank lines and # comments
			if (line.Trim().Length == 0 || line.TrimStart().StartsWith("#"))
				continue;

			int equal = line.IndexOf('=');
			if (equal <= 0)
				continue;

			string key = line.Substring(0, equal).Trim();
			string value = line.Substring(equal + 1).Trim().Replace("\\n", "\n");
			m_Strings[key] = value;
		}
	}
}
