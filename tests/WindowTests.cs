/*
 * Drives the window layer through typed commands: the tutorials, the pause popup with its sound
 * toggles and help pages, quitting to the level selector, and the scrolling credits. Other tests
 * pin down window rules: which popups set timescale 0, that removing a window twice leaves the Hud
 * up, and that fades still run while time is stopped. Each test builds a fresh Game, so every
 * check starts from a new world and save folder. Assertions read lines of the printed state, and
 * the Instruction helper takes the tutorial's indented instruction label.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class WindowTests
{
	/// <summary>
	/// The two leading spaces match only a label nested under a window; Game.Line returns null when
	/// no line has this prefix.
	/// </summary>
	static string Instruction(string state) { return Game.Line(state, "  label Instruction"); }

	// The movement tutorial pauses level 0, the arrows page, OK resumes; level 3 opens the tournament one.
	[Fact]
	public void TutorialsPauseThePlayPageAndResume()
	{
		Game game = new Game(0, 7);
		// The click is typed while the movement tutorial is open; the check at 621 shows it moved
		// nothing.
		string s = game.Do("wait 1", "click 15 25");
		Assert.Contains("timescale 0", s);
		Assert.Contains("sprite tuto_movement_1", s);
		Assert.Contains("button ArrowLeft hidden", s);
		string first = Instruction(s);

		// After ArrowRight the second page is the last one, since ArrowRight is then hidden and
		// ArrowLeft shown.
		s = game.Do("ui TutorialPopup ArrowRight");
		Assert.NotEqual(first, Instruction(s));
		Assert.Contains("button ArrowLeft shown", s);
		Assert.Contains("button ArrowRight hidden", s);
		s = game.Do("ui TutorialPopup ArrowLeft");
		Assert.Equal(first, Instruction(s));
		Assert.Contains("button ArrowLeft hidden", s);

		s = game.Do("ui TutorialPopup OnClick_OK", "wait 1");
		Assert.DoesNotContain("window TutorialPopup", s);
		Assert.Contains("timescale 1", s);
		Assert.Contains("player (18.0, 25.0)", s); // the click under the tutorial was not taken
		// With the tutorial closed, the same click now moves the player away from that spot.
		Assert.DoesNotContain("player (18.0, 25.0)", game.Do("click 15 25", "wait 1"));

		s = new Game(3, 7).Do("wait 1");
		Assert.Contains("timescale 0", s);
		Assert.Contains("sprite tuto_tournament_1", s);
		Assert.Equal(0, Host.ErrorCount);
	}

	// Pause, the sound toggles, help and its pages, resume.
	[Fact]
	public void PauseTogglesSoundShowsHelpAndResumes()
	{
		Game game = new Game(1, 7);
		// Pausing sets the sfx volume to 0 even though the SFX toggle itself stays on.
		string s = game.Do("wait 1", "ui Hud OnClick_Pause", "wait 0.5");
		Assert.Contains("window PausePopup state 2", s);
		Assert.Contains("timescale 0", s);
		Assert.Contains("sfx volume 0", s);
		Assert.Contains("sprite MusicIcon icoMusic_ON", s);

		// Each toggle flips its own setting, so two presses of each restore both to on.
		s = game.Do("ui PausePopup OnMusicChange", "ui PausePopup OnSFXChange");
		Assert.Contains("sprite MusicIcon icoMusic_OFF", s);
		Assert.Contains("sprite SFXIcon icoSound_OFF", s);
		Assert.Contains("muted music yes sfx yes", s);
		s = game.Do("ui PausePopup OnMusicChange", "ui PausePopup OnSFXChange");
		Assert.Contains("sprite SFXIcon icoSound_ON", s);
		Assert.Contains("muted music no sfx no", s);

		// Help first shows a OneButtonPopup; its OK opens the HelpPopup on page 1 of 3.
		s = game.Do("ui PausePopup OnClick_Help", "wait 0.5");
		Assert.Contains("window OneButtonPopup state 2", s);
		s = game.Do("ui OneButtonPopup OnClick_OK", "wait 0.5");
		Assert.DoesNotContain("window OneButtonPopup", s);
		Assert.Contains("label Pages \"1/3\"", s);
		// Two ArrowRight presses reach page 3, where ArrowRight is hidden; ArrowLeft steps back to
		// 2.
		s = game.Do("ui HelpPopup ArrowRight", "ui HelpPopup ArrowRight");
		Assert.Contains("label Pages \"3/3\"", s);
		Assert.Contains("button ArrowRight hidden", s);
		Assert.Contains("label Pages \"2/3\"", game.Do("ui HelpPopup ArrowLeft"));
		s = game.Do("ui HelpPopup OnClick_OK", "wait 0.5");
		Assert.DoesNotContain("window HelpPopup", s);
		Assert.Contains("window PausePopup", s);

		s = game.Do("ui PausePopup OnClick_Resume", "wait 0.5");
		Assert.DoesNotContain("window PausePopup", s);
		Assert.Contains("timescale 1", s);
		Assert.Contains("drawn in front Hud", s);
		Assert.Contains("sfx volume 1", s);
		Assert.Equal(0, Host.ErrorCount);
	}

	/// <summary>
	/// Host.Log is set after the Game is built because the Game constructor resets it to
	/// TextWriter.Null.
	/// </summary>
	static Game QuitToNavigation(StringWriter log)
	{
		Game game = new Game(1, 7);
		Host.Log = log;
		game.Do("wait 1", "ui Hud OnClick_Pause", "wait 0.5", "ui PausePopup OnClick_Quit", "wait 1");
		return game;
	}

	// Quit closes the Hud and lands on the level selector, logging the quit.
	[Fact]
	public void QuitGoesToTheLevelSelector()
	{
		StringWriter log = new StringWriter();
		string s = QuitToNavigation(log).State;
		Assert.Contains("scene Navigation", s);
		Assert.Contains("window LevelSelector", s);
		Assert.DoesNotContain("window Hud", s);
		Assert.Contains("timescale 1", s);
		// Quitting level 1 logs the quit event string followed by 2.
		Assert.Contains(Singleton<FlurryManager>.Instance.s_LEVEL_QUIT + "2", log.ToString());
		Assert.Equal(0, Host.ErrorCount);
	}

	// The credits scroll, start over past the end, and Back opens the main menu.
	[Fact]
	public void CreditsScrollStartOverAndGoBack()
	{
		Game game = QuitToNavigation(new StringWriter());
		// Captures the CreditsText scroll offset, a whole number that may be negative.
		const string y = @"scroll CreditsText y (-?\d+)";
		float start = Game.Num(game.Do("open Credits", "wait 1"), y);
		float later = Game.Num(game.Do("wait 8"), y);
		Assert.True(later > start, start + " -> " + later);
		// Twelve more seconds give a value below the 8-second one, which shows the scroll started
		// over.
		Assert.True(Game.Num(game.Do("wait 12"), y) < later, "no start over");
		string s = game.Do("ui Credits OnClick_Back", "wait 1");
		Assert.DoesNotContain("window Credits", s);
		Assert.Contains("window MainMenu state 2", s);
		Assert.Equal(0, Host.ErrorCount);
	}

	// Rule: a popup over the Hud stops the game.
	[Fact]
	public void PopupOverTheHudPausesTheGame()
	{
		Game game = new Game(1, 7);
		string s = game.Do("wait 1", "open OneButtonPopup Popups");
		Assert.Contains("timescale 0", s);
		// The time line stays the same across a one-second wait, so the game clock is stopped.
		Assert.Equal(Game.Line(s, "time"), Game.Line(game.Do("wait 1"), "time"));
	}

	// Rule: the ResultPopup does not stop the game.
	[Fact]
	public void ResultPopupDoesNotPause()
	{
		string s = new Game(1, 7).Do("wait 1", "open ResultPopup Popups", "wait 0.5");
		Assert.Contains("window ResultPopup", s);
		// Unlike the OneButtonPopup, the ResultPopup leaves timescale at 1.
		Assert.Contains("timescale 1", s);
	}

	// Rule: removing a window that is gone touches nothing else.
	[Fact]
	public void WindowRemovedTwiceDoesNoHarm()
	{
		Game game = new Game(1, 7);
		game.Do("wait 1", "ui Hud OnClick_Pause", "wait 0.5");
		Singleton<WindowsManager>.Instance.RemoveWindow(WindowID.ID.PausePopup);
		// The second removal finds no PausePopup; the Hud stays in state 2 and time runs again.
		Singleton<WindowsManager>.Instance.RemoveWindow(WindowID.ID.PausePopup);
		string s = game.Do("wait 0.5");
		Assert.DoesNotContain("window PausePopup", s);
		Assert.Contains("window Hud state 2", s);
		Assert.Contains("timescale 1", s);
		Assert.Equal(0, Host.ErrorCount);
	}

	// Rule: the fades run while the time scale is 0, so a popup that paused the game can open and close.
	[Fact]
	public void FadesFinishWhileTimeIsStopped()
	{
		Game game = new Game(1, 7);
		string s = game.Do("wait 1", "open OneButtonPopup Popups", "wait 0.5");
		Assert.Contains("timescale 0", s);
		// The popup reaches state 2 while timescale is 0, so its fade ran on stopped time; OK then
		// closes it.
		Assert.Contains("window OneButtonPopup state 2", s);
		s = game.Do("ui OneButtonPopup OnClick_OK", "wait 0.5");
		Assert.DoesNotContain("window OneButtonPopup", s);
	}
}
