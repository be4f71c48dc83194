// Test helper: starts the program as play does, each test on a fresh world and a fresh save folder, and types commands.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class Game
{
	public readonly Session Session;
	public readonly string SaveFolder;

	public Game(int level, int seed = 1, string saveFolder = null)
	{
		SaveFolder = saveFolder ?? Path.Combine(Path.GetTempPath(), "knight-tests", Guid.NewGuid().ToString("N"));
		Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", SaveFolder);
		Host.Log = TextWriter.Null;
		Session = new Session(level, seed, TextWriter.Null);
	}

	// Types the commands, one a line, and returns what state prints afterwards.
	public string Do(params string[] commands)
	{
		foreach (string c in commands) Session.Execute(c);
		return Session.State();
	}

	public string State { get { return Session.State(); } }

	public static string Line(string text, string start)
	{
		return text.Split('\n').FirstOrDefault(l => l.StartsWith(start));
	}

	public static float Num(string text, string pattern)
	{
		Match m = Regex.Match(text, pattern);
		Assert.True(m.Success, "no match for " + pattern + " in:\n" + text);
		return float.Parse(m.Groups[1].Value, CultureInfo.InvariantCulture);
	}

	public LevelBuilder Builder { get { return Singleton<LevelBuilder>.Instance; } }
	public PlayerController Player { get { return Builder.oPlayer; } }

	public static string At(Vector3 p) { return p.x.ToString(CultureInfo.InvariantCulture) + " " + p.z.ToString(CultureInfo.InvariantCulture); }
}
