/*
 * Starts every level of LevelInfoManager's table on a fresh Game with seed 7 and checks the
 * printed state and Session.Map() against that level's row: HUD enemy count, music, main and side
 * rooms, doors after their keys, the boss door, the enemy list and the player's room. A second
 * test checks that two seeds give two different maps. Distance reads the fourth space-separated
 * field of a map line as "x,y" grid coordinates and returns their Manhattan distance.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using Xunit;

public class LevelStartTests
{
	// Every level of the table starts through the launcher with a maze that keeps LevelBuilder's rules.
	[Fact]
	public void EveryLevelStartsWithItsMazeHudAndMusic()
	{
		for (int level = 0; level < 6; level++)
		{
			Game game = new Game(level, 7);
			string state = game.Do("wait 2");
			LevelInfoManager.LevelInfo info = Singleton<LevelInfoManager>.Instance.m_LevelInfo[level];
			int enemies = info.m_BossEnemy_Bronze + info.m_BossEnemy_Silver + info.m_BossEnemy_Gold + info.m_Enemy_1 + info.m_Enemy_2 + info.m_Enemy_3;

			Assert.Contains("window MainBackground", state);
			Assert.Contains("label Enemies \"" + enemies + "\"", state);
			Assert.Contains(info.m_JoustingRoom ? "music mus_pmk_tournament playing" : "music mus_pmk_roam playing", state);

			// Keys are each room line's second field, so main rooms have whole indices and side
			// rooms fractional ones such as 2.1.
			Dictionary<float, string> rooms = Session.Map().Split('\n').Where(l => l.StartsWith("room "))
				.ToDictionary(l => float.Parse(l.Split(' ')[1], CultureInfo.InvariantCulture), l => l);
			// A non-jousting level ends one room past m_Room, and that room must hold the boss
			// door; with m_Room 4 that is rooms 1 to 5, boss door in 5.
			int last = info.m_JoustingRoom ? info.m_Room : info.m_Room + 1;
			for (int i = 1; i <= last; i++)
				Assert.True(rooms.ContainsKey(i), "level " + level + " has no main room " + i);
			List<float> side = rooms.Keys.Where(k => k != Mathf.Floor(k)).ToList();
			Assert.Equal(info.m_SidePath, side.Count);
			// Side room k must touch room k - 0.1, so 3.2 touches 3.1 and 3.1 touches 3; the 0.01
			// tolerance absorbs float error in the subtraction.
			foreach (float k in side) Assert.Equal(1, Distance(rooms[k], rooms.First(r => Mathf.Abs(r.Key - (k - 0.1f)) < 0.01f).Value));
			for (int i = 2; i <= last; i++) Assert.Equal(1, Distance(rooms[i], rooms[i - 1]));

			List<float> doors = rooms.Where(r => r.Value.Contains(" door")).Select(r => r.Key).OrderBy(k => k).ToList();
			List<float> keys = rooms.Where(r => r.Value.Contains(" key")).Select(r => r.Key).OrderBy(k => k).ToList();
			Assert.Equal(info.m_Door, doors.Count);
			Assert.Equal(info.m_Door, keys.Count);
			// Keys and doors are sorted separately and paired by rank, so the i-th key must lie in
			// an earlier room than the i-th door.
			for (int i = 0; i < doors.Count; i++) Assert.True(keys[i] < doors[i], "key " + keys[i] + " after door " + doors[i]);
			Assert.Equal(info.m_JoustingRoom ? 0 : 1, rooms.Values.Count(r => r.Contains("bossdoor")));
			if (!info.m_JoustingRoom) Assert.Contains("bossdoor", rooms[last]);

			Assert.Equal(enemies, game.Builder.m_EnemyRef.Count);
			Assert.Equal(info.m_Room, game.Builder.m_EnemyRef[0].mTileIndex);
			Assert.Contains(" player", rooms[1]);
			Assert.Equal(0, Host.ErrorCount);
		}
	}

	[Fact]
	public void AnotherSeedGivesAnotherMaze()
	{
		new Game(1, 1).Do("wait 0.5");
		string first = Session.Map();
		new Game(1, 2).Do("wait 0.5");
		Assert.NotEqual(first, Session.Map());
	}

	static int Distance(string a, string b)
	{
		string[] pa = a.Split(' ')[3].Split(','), pb = b.Split(' ')[3].Split(',');
		return System.Math.Abs(int.Parse(pa[0]) - int.Parse(pb[0])) + System.Math.Abs(int.Parse(pa[1]) - int.Parse(pb[1]));
	}
}
