// Test helper: starts the program as play does, each test on a fresh world and a fresh save folder, and types commands.
using System;
using System.Collections.Generic;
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
		// A given folder lets a second Game reopen the save an earlier one wrote; otherwise each
		// Game gets a new, empty folder.
		SaveFolder = saveFolder ?? Path.Combine(Path.GetTempPath(), "knight-tests", Guid.NewGuid().ToString("N"));
		// The environment is process-wide, so the most recent Game decides the save folder for
		// everything after it. This only works because the assembly attribute above turns off
		// parallel tests.
		Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", SaveFolder);
		// The log is silenced on every new Game, so a test that reads the log must set Host.Log
		// after constructing the Game.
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
		// Returns null when no line starts with the text; callers use ?? "" or Assert.Null on it.
		return text.Split('\n').FirstOrDefault(l => l.StartsWith(start));
	}

	public static float Num(string text, string pattern)
	{
		Match m = Regex.Match(text, pattern);
		Assert.True(m.Success, "no match for " + pattern + " in:\n" + text);
		// Group 1 must capture the number. The invariant culture reads "1.5" the same on any
		// machine locale.
		return float.Parse(m.Groups[1].Value, CultureInfo.InvariantCulture);
	}

	public LevelBuilder Builder { get { return Singleton<LevelBuilder>.Instance; } }
	public PlayerController Player { get { return Builder.oPlayer; } }

	/// <summary>
	/// Only x and z are used, in the form the "click" and "press" commands take; height is dropped.
	/// </summary>
	public static string At(Vector3 p) { return p.x.ToString(CultureInfo.InvariantCulture) + " " + p.z.ToString(CultureInfo.InvariantCulture); }

	// Clicks the world point and waits until the player has stopped there (or given up).
	public bool Walk(float x, float z)
	{
		Session.Execute("click " + x.ToString(CultureInfo.InvariantCulture) + " " + z.ToString(CultureInfo.InvariantCulture));
		// At most 20 waits of 0.2 s, so it gives up after 4 s of game time.
		for (int i = 0; i < 20 && Player.CurrentState == PlayerController.States.moving; i++) Session.Execute("wait 0.2");
		Vector3 p = Player.transform.position;
		// Arrival means within 0.6 of the target on each axis.
		return Mathf.Abs(p.x - x) < 0.6f && Mathf.Abs(p.z - z) < 0.6f;
	}

	// Touches the thing where it stands now; an enemy at its chest, 1.2 up, where the camera's ray meets the floor behind it.
	public void Click(Component c)
	{
		Vector3 p = c.transform.position;
		if (c is MovingObject) p += new Vector3(0.66f, 0f, 0.66f);
		Session.Execute("click " + At(p));
	}

	// Strikes the enemy with the sword until it dies (or the player does).
	public bool Kill(MovingObject enemy)
	{
		for (int i = 0; i < 40 && enemy.m_HP > 0f && !Player.m_IsDead; i++) { Click(enemy); Session.Execute("wait 0.7"); }
		return enemy.m_HP <= 0f;
	}

	/// <summary>
	/// Indices are floats: main-path rooms are whole numbers, and branch rooms carry a fraction.
	/// </summary>
	public float RoomOf(Component c) { return RoomAt(c.transform.position).m_Index; }

	public Room RoomAt(Vector3 p) { return Builder.m_RoomRef[(int)(p.x / Builder.mRoomSize)][(int)(p.z / Builder.mRoomSize)]; }
	Vector3 Center(Room r) { return new Vector3((r.m_PositionX + 0.5f) * Builder.mRoomSize, 0f, (r.m_PositionY + 0.5f) * Builder.mRoomSize); }

	// Walks the player room by room to the room of that index, on the lanes 1.5 off the rooms' centre lines, which the
	// breakables leave free and which pass through the gaps in the walls. A door on the way opens with a key.
	public bool GoTo(float index)
	{
		Room from = RoomAt(Player.transform.position);
		// A breadth-first search. previous doubles as the visited set, and the start maps to null
		// so the walk back through it stops there.
		Dictionary<Room, Room> previous = new Dictionary<Room, Room> { { from, null } };
		Queue<Room> open = new Queue<Room>(new[] { from });
		Room target = null;
		while (open.Count > 0)
		{
			Room r = open.Dequeue();
			// Indices such as 2.1 are not exact in float, so they are compared within 0.01.
			if (Mathf.Abs(r.m_Index - index) < 0.01f) { target = r; break; }
			foreach (Room n in Builder.m_RoomRef.SelectMany(c => c).Where(n => n != null && !previous.ContainsKey(n) && Linked(r, n)))
			{
				previous[n] = r;
				open.Enqueue(n);
			}
		}
		List<Room> path = new List<Room>();
		// If the index is never found, path stays empty, no leg is walked, and the method returns
		// false.
		for (Room r = target; r != null; r = previous[r]) path.Insert(0, r);
		Vector3 p = Player.transform.position, c = Center(from);
		// Picks the lane on the side of the centre the player already stands on; within 0.1 of the
		// centre it takes +1.5. Example: centre z 15 and player z 14 gives lz 13.5. The first walk
		// moves along z only, the second along x.
		float lz = c.z + (p.z < c.z - 0.1f ? -1.5f : 1.5f), lx = c.x + (p.x < c.x - 0.1f ? -1.5f : 1.5f);
		Walk(p.x, lz);
		bool arrived = Walk(lx, lz);
		for (int i = 1; i < path.Count; i++)
		{
			Vector3 a = Center(path[i - 1]), b = Center(path[i]);
			p = Player.transform.position;
			// Stops 1.5 short of the next centre along the axis of travel, and keeps the current
			// coordinate on the other axis so the player stays on its lane. Example: centres x 15
			// and x 25 give x 23.5.
			float x = b.x == a.x ? p.x : b.x - Math.Sign(b.x - a.x) * 1.5f, z = b.z == a.z ? p.z : b.z - Math.Sign(b.z - a.z) * 1.5f;
			arrived = false;
			// Up to three tries, with 2 s waits between them, for whatever held the player up.
			for (int t = 0; t < 3 && !arrived; t++) { arrived = Walk(x, z); if (!arrived) Session.Execute("wait 2"); }
		}
		return target != null && arrived;
	}

	// Rooms that LevelBuilder joins with a gap: neighbours on the main path, or of one branch.
	static bool Linked(Room a, Room b)
	{
		// The rooms must be grid neighbours (distance 1 in x plus y), with indices at most 1
		// apart.
		if (Math.Abs(a.m_PositionX - b.m_PositionX) + Math.Abs(a.m_PositionY - b.m_PositionY) != 1 || Mathf.Abs(a.m_Index - b.m_Index) > 1f) return false;
		// Either both indices are whole (main path), or they share a floor (a branch with its main
		// room or its own rooms). Example: 2–3 and 2–2.1 are linked; 2.1–3 is not.
		return (Mathf.Floor(a.m_Index) == a.m_Index && Mathf.Floor(b.m_Index) == b.m_Index) || Mathf.Floor(a.m_Index) == Mathf.Floor(b.m_Index);
	}
}
