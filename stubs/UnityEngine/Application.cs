// Stand-in for Unity's Application: scene loads act at the end of the frame.
using System;
using System.IO;

namespace UnityEngine
{
	public static class Application
	{
		public static string persistentDataPath
		{
			get
			{
				string path = Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH");
				if (string.IsNullOrEmpty(path))
					path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".knight");
				return path;
			}
		}

		public static void LoadLevel(string name) { Host.RequestScene(name); }
		public static void LoadLevelAsync(string name) { Host.RequestScene(name); }
	}
}
