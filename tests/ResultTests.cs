using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class ResultTests
{
	/// <summary>
	/// Reads the singleton, so after a new Game it is that game's save.
	/// </summary>
	static ProgressionManager.ProgressionSaveInfo Save { get { return Singleton<ProgressionManager>.Instance.SaveGameInfo; } }
	static bool Open(int level) { return !Singleton<ProgressionManager>.Instance.GetLevelInfo(level).m_Lock; }

	// Ends the level the way the game does (dungeon play can't reach the end yet), then lets the popup show.
	static Game End(int level, bool win, string wait = "wait 0.5")
	{
		Game game = new Game(level, 7);
		game.Do("wait 2");
		// Ends the game directly, without playing the level.
		Singleton<GameplayManager>.Instance.doEndGame(win);
		game.Do(wait);
		return game;
	}

	// Presses a ResultPopup button and returns each frame's scene until the level (or the screen) is up.
	static List<string> Press(Game game, string button)
	{
		game.Do("ui ResultPopup " + button);
		// Right after the press the background covers the scene and the Hud is gone.
		Assert.Contains("drawn in front MainBackground", game.State);
		Assert.Null(Game.Line(game.State, "window Hud"));
		List<string> scenes = new List<string>();
		// 90 frames of 0.034 s, about 3.06 s. A scene is recorded only when it changes, e.g.
		// Gameplay, Navigation, Gameplay.
		for (int i = 0; i < 90; i++)
		{
			// The scene name is the last word of the "time" line.
			string scene = Game.Line(game.Do("wait 0.034"), "time").Split(' ').Last();
			if (scenes.Count == 0 || scenes[scenes.Count - 1] != scene) scenes.Add(scene);
		}
		return scenes;
	}

	// A win gives the reward, counts it up, unlocks and saves; Next plays the next level.
	[Fact]
	public void WinGivesTheRewardAndNextPlaysTheNextLevel()
	{
		Game game = End(2, true);
		// The reward starts at 0 and counts up during the 4 s wait that follows.
		Assert.Contains("label RewardGold \"0\"", game.State);
		string state = game.Do("wait 4");
		foreach (string l in new[] { "Enemies \"5\"", "RewardGold \"150\"", "LevelGold \"150\"", "TotalGold \"150\"", "TitleA \"Knight\"", "Equipment \"Iron Shield\"" })
			Assert.Contains("label " + l, state);
		Assert.True(Open(3));
		Assert.True(Save.m_Helmet[1].m_Unlock);
		Assert.Equal((int)ProgressionManager.ProgressionSaveInfo.Title.Knight, Save.m_Title);

		string maze = Session.Map();
		Assert.Equal(new[] { "Gameplay", "Navigation", "Gameplay" }, Press(game, "OnClick_Next"));
		state = game.State;
		Assert.StartsWith("maze level 3", Session.Map());
		Assert.Contains("window Hud state 2\n  label Gold \"150\"\n  label Keys \"0\"", state);
		Assert.Null(Game.Line(state, "window ResultPopup"));
		Assert.Equal(0, Host.ErrorCount);
	}

	// A loss gives nothing, unlocks nothing, and Next plays the same level again in a new maze.
	[Fact]
	public void LossGivesNothingAndNextReplaysTheLevel()
	{
		// The loss waits 4 s, so the popup's labels have settled before they are read.
		Game game = End(1, false, "wait 4");
		string maze = Session.Map();
		Assert.Contains("label TotalGold \"0\"", game.State);
		Assert.False(Open(2));
		Assert.False(Save.m_Armor[1].m_Unlock);

		Assert.Equal(new[] { "Gameplay", "Navigation", "Gameplay" }, Press(game, "OnClick_Next"));
		Assert.Contains("window Hud", game.State);
		Assert.Contains("gold 0 level gold 0", game.State);
		Assert.StartsWith("maze level 1", Session.Map());
		Assert.NotEqual(maze, Session.Map());
	}

	// Resume goes to the level selector, Equip to the shop, after a win or a loss.
	[Fact]
	public void ResumeGoesToTheLevelSelectorAndEquipToTheShop()
	{
		Game game = End(1, false);
		Press(game, "OnClick_Resume");
		Assert.Contains("window LevelSelector state 2", game.State);
		// End makes a new Game with a fresh folder, so the 100 gold read after this is level 1's
		// reward alone.
		game = End(1, true);
		Press(game, "OnClick_Equip");
		Assert.Contains("window EquipScreen state 2", game.State);
		Assert.Contains("label Gold \"100\"", game.State);
	}

	// Rule: there is no level after the last one, so Next goes to the level selector.
	[Fact]
	public void NextOnTheLastLevelGoesToTheLevelSelector()
	{
		Game game = End(5, true);
		Assert.Equal(new[] { "Gameplay", "Navigation" }, Press(game, "OnClick_Next"));
		Assert.Contains("window LevelSelector state 2", game.State);
		// The current level stays at 5.
		Assert.Equal(5, Singleton<ProgressionManager>.Instance.m_CurrentLevel);
	}

	// Gold, title and unlocked levels survive a restart; a fresh folder starts a new game.
	[Fact]
	public void TheSavedGameSurvivesARestart()
	{
		string folder = End(2, true).SaveFolder;
		string state = new Game(1, 7, folder).Do("wait 2");
		Assert.Contains("label Gold \"150\"", state);
		Assert.Equal((int)ProgressionManager.ProgressionSaveInfo.Title.Knight, Save.m_Title);
		Assert.True(Open(3) && Save.m_Helmet[1].m_Unlock);

		// No folder is passed, so this is a new game: no gold, no title, nothing unlocked.
		state = new Game(1, 7).Do("wait 2");
		Assert.Contains("gold 0 level gold 0", state);
		Assert.False(Open(3) || Save.m_Helmet[1].m_Unlock);
		Assert.Equal(0, Save.m_Title);
	}
}
