using System.Linq;
using UnityEngine;
using Xunit;

public class DungeonTests
{
	static Breakable Holding(Breakable.Contain what) { return Object.FindObjectsOfType<Breakable>().First(b => b.oContain == what); }

	// Jobs 3, 4, 5, 8, 9 and the tutorials at level 0: key, door, combat tutorial, ogres, clear, features tutorial, boss door, win.
	[Fact]
	public void LevelZeroIsClearedAndWonThroughTheBossDoor()
	{
		Game game = new Game(0, 1);
		Assert.Contains("timescale 0", game.Do("wait 1"));
		game.Do("ui TutorialPopup OnClick_OK", "wait 0.5");
		Breakable chest = Holding(Breakable.Contain.key);
		Assert.True(game.GoTo(game.RoomOf(chest)), game.State);
		game.Click(chest);
		Assert.Contains("label Keys \"1\"", game.Do("wait 2"));

		Assert.True(game.GoTo(2), game.State);
		game.Click(game.Builder.m_DoorRef[0]);
		string state = game.Do("wait 6");
		Assert.Contains("label Keys \"0\"", state);
		Assert.Matches("door .* open", state);
		Assert.True(state.Contains("window TutorialPopup"), state);
		Assert.Contains("timescale 0", state);
		game.Do("ui TutorialPopup OnClick_OK", "wait 0.5");

		while (game.Builder.m_EnemyRef.Count > 0)
		{
			MovingObject enemy = game.Builder.m_EnemyRef.OrderBy(e => (e.transform.position - game.Player.transform.position).sqrMagnitude).First();
			game.GoTo(game.RoomOf(enemy));
			Assert.True(game.Kill(enemy), game.State);
		}
		Assert.Contains("label Enemies \"0\"", game.State);
		Assert.Contains("window TutorialPopup", game.Do("wait 2"));
		game.Do("ui TutorialPopup OnClick_OK", "wait 1");
		Assert.Matches("bossdoor .* open", game.Do("wait 4"));

		game.GoTo(5);
		state = game.Do("wait 1");
		Assert.True(state.Contains("window ResultPopup"), state + Session.Map());
		Assert.True(Singleton<GameplayManager>.Instance.m_win);
	}
}
