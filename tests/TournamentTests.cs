using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

// Issue 4: the tournament levels, played through the typed commands (level 3 with seed 7: the knight readies in room 2 at (12.9, 13.6)).
public class TournamentTests
{
	static Game Tournament(int level = 3)
	{
		Game game = new Game(level, 7);
		game.Do("wait 0.5");
		if (level == 3) game.Do("ui TutorialPopup OnClick_OK", "wait 0.5");
		return game;
	}

	static void Has(string text, string state, string line = null)
	{
		Assert.True((line == null ? state : Game.Line(state, line) ?? "").Contains(text), "no " + text + " in:\n" + state);
	}

	static EnemyKnightController Knight { get { return Object.FindObjectOfType<EnemyKnightController>(); } }
	static string Feedbacks { get { return string.Join(",", Object.FindObjectsOfType<Feedback>().Select(f => f.m_Label == null ? "" : f.m_Label.text)); } }
	static bool Stunned(EnemyKnightController k) { return k.oRiderAnim.GetCurrentState() == (int)Senario3DAnim.NPC_Horse_Attack_Stun; }

	static Vector3 Pos(string line)
	{
		Match m = Regex.Match(line, @"\((-?[\d.]+), (-?[\d.]+)\)");
		return new Vector3(float.Parse(m.Groups[1].Value, CultureInfo.InvariantCulture), 0f, float.Parse(m.Groups[2].Value, CultureInfo.InvariantCulture));
	}

	// The player's charge at (x, z): press on him, drag 2.2 units the other way, hold 1.3 s, release.
	static string Charge(Game game, Vector3 at)
	{
		Vector3 p = Pos(Game.Line(game.State, "player"));
		Vector3 back = p - (at - p).normalized * 2.2f;
		return game.Do("press " + Game.At(p), "drag " + Game.At(back), "wait 1.3", "release", "wait 0.3");
	}

	// Charges each knight that readies its lance until none is left; else stands 3 units from its room's centre, on his side.
	static string Joust(Game game, int seconds)
	{
		string state = game.State;
		for (int i = 0; i < seconds * 2 && state.Contains("enemy knight"); i++)
		{
			string knight = Game.Line(state, "enemy knight");
			string ready = state.Split('\n').FirstOrDefault(l => l.StartsWith("enemy knight") && l.Contains("state 2 active"));
			Vector3 k = Pos(knight), p = Pos(Game.Line(state, "player"));
			Vector3 c = new Vector3(Mathf.Floor(k.x / 10f) * 10f + 5f, 0f, Mathf.Floor(k.z / 10f) * 10f + 5f);
			Vector3 spot = c + new Vector3(System.Math.Sign(p.x - c.x), 0f, System.Math.Sign(p.z - c.z)) * 2.1f;
			state = ready != null ? Charge(game, Pos(ready)) : game.Do(i % 4 == 3 ? "click " + Game.At(spot) : "wait 0.5");
		}
		return state;
	}

	[Fact]
	public void KnightReadiesItsLanceAndItsChargeHurtsThePlayerOnce()
	{
		Game game = Tournament();
		string state = game.Do("click 15 21", "wait 1");
		Has("enemy knight (12.9, 13.6) room 2 hp 4/4 state 2 active", state);
		Assert.True(Singleton<FabricManager>.Instance.GetAudioComponent(FabricManagerID.SoundEvent.pl_pmk_charge01).AudioSource.isPlaying);
		Assert.Equal("fxJoustingCharge", Knight.m_JoustingCharge.animation.playingClip);

		state = game.Do("wait 3.7");
		Has("state 3 active", state, "enemy knight");
		Has("hp 7/10", state, "player");
		Has("hp 7/10", game.Do("wait 0.5"), "player");
		Assert.Equal(0, Host.ErrorCount);
	}

	[Fact]
	public void KnightChargingIntoAWallIsStunned()
	{
		Game game = Tournament();
		string state = game.Do("click 15 21", "wait 5.2");
		Has("room 1 hp 4/4 state 1 active", state, "enemy knight");
		Assert.True(Knight.oEmiter.enableEmission);
		Assert.True(Stunned(Knight));
		Assert.Equal(Game.Line(state, "enemy knight"), Game.Line(game.Do("wait 1.5"), "enemy knight"));
	}

	[Fact]
	public void SwordOnAKnightOnlyShowsBlock()
	{
		Game game = Tournament();
		string state = game.Do("click 15 21", "wait 1", "click 12.9 13.6", "wait 1");
		Assert.Equal("Block", Feedbacks);
		Has("hp 4/4", state, "enemy knight");
	}

	[Fact]
	public void PlayersChargeHurtsAndStunsTheKnight()
	{
		Game game = Tournament();
		string state = game.Do("click 15 21", "wait 1");
		state = Charge(game, Pos(Game.Line(state, "enemy knight")));
		Has("hp 2/4 state 1 active", state, "enemy knight");
		Assert.Contains("-2", Feedbacks);
		Assert.True(Stunned(Knight));
	}

	[Fact]
	public void LastKnightDownLowersTheHudAndWinsAfterTwoSeconds()
	{
		Game game = Tournament();
		game.Do("click 15 21", "wait 1");
		string state = Joust(game, 20);
		Assert.DoesNotContain("enemy knight", state);
		Has("label Enemies \"0\"", state);
		Assert.DoesNotContain("window ResultPopup", state);
		state = game.Do("wait 2");
		Has("window ResultPopup", state);
		Assert.True(Singleton<GameplayManager>.Instance.m_win);
		Assert.Equal(0, Host.ErrorCount);
	}

	[Fact]
	public void LastLevelEndsInACelebration()
	{
		Game game = Tournament(5);
		game.Do("click 15 15", "wait 1");
		EnemyKnightController[] knights = Object.FindObjectsOfType<EnemyKnightController>();
		string state = Joust(game, 40);
		Has("label Enemies \"0\"", state);
		Has("state success", state, "player");
		Assert.Contains(knights, k => !k.gameObject.activeSelf);
		Vector3 end = game.Player.m_EndCamSequence.transform.position;
		state = game.Do("wait 3");
		Assert.DoesNotContain("window ResultPopup", state);
		Assert.True(Mathf.Abs(Game.Num(state, @"camera \((-?[\d.]+),") - end.x) < 1f && Mathf.Abs(Game.Num(state, @"camera \(-?[\d.]+, (-?[\d.]+)\)") - end.z) < 1f, state);
		Assert.True(Game.Num(state, @"height ([\d.]+)") < 6f, state);
		Has("window ResultPopup", game.Do("wait 4"));
		Assert.True(Singleton<GameplayManager>.Instance.m_win);
		Assert.Equal(0, Host.ErrorCount);
	}

	// The rule under the joust: a knight only loses hp to a charge, by attack − defence.
	[Fact]
	public void OnlyAChargeHurtsAKnight()
	{
		Tournament().Do("wait 0.5");
		EnemyKnightController knight = Knight;
		knight.m_Defense = 1;
		knight.Hurt(3, Vector3.zero, false);
		Assert.Equal(4f, knight.m_HP);
		knight.Hurt(3, Vector3.zero, true);
		Assert.Equal(2f, knight.m_HP);
	}
}
