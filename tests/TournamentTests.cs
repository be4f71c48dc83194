using System.Linq;
using UnityEngine;
using Xunit;

// The tournament levels, played through the typed commands (level 3, seed 7: the knight readies in room 2).
public class TournamentTests
{
	static Game Tournament(int level = 3)
	{
		Game game = new Game(level, 7);
		game.Do("wait 0.5");
		// Level 3 opens with a tutorial popup that must be dismissed before play.
		if (level == 3) game.Do("ui TutorialPopup OnClick_OK", "wait 0.5");
		return game;
	}

	static void Has(string text, string state, string line = null)
	{
		Assert.True(line == null ? state.Contains(text) : On(text, state, line), "no " + text + " in:\n" + state);
	}

	/// <summary>
	/// With several knights, which one this returns is not fixed.
	/// </summary>
	static EnemyKnightController Knight { get { return Object.FindObjectOfType<EnemyKnightController>(); } }

	/// <summary>
	/// Reads "(x, z" from a state line; y is always 0.
	/// </summary>
	static Vector3 Pos(string line) { return new Vector3(Game.Num(line, @"\((-?[\d.]+),"), 0f, Game.Num(line, @"\(-?[\d.]+, (-?[\d.]+)\)")); }

	// The player's charge at k: press on him, drag 2.2 units the other way, hold 1.3 s, release.
	static string Charge(Game game, Vector3 k)
	{
		Vector3 p = Pos(Game.Line(game.State, "player"));
		// Example: a player at (15,15) with the knight at (15,20) drags to (15,12.8).
		return game.Do("press " + Game.At(p), "drag " + Game.At(Back(p, k)), "wait 1.3", "release", "wait 0.3");
	}

	// Waits by quarter seconds until the state passes the check, at most that long.
	static string Until(Game game, System.Func<string, bool> done, float seconds = 8f)
	{
		string state = game.State;
		// Checks before each wait, so at most seconds/0.25 waits, e.g. 32 for 8 s. The last state
		// is returned even if the check never passed.
		for (float t = 0f; t < seconds && !done(state); t += 0.25f) state = game.Do("wait 0.25");
		return state;
	}

	// Level 3: the player steps towards room 2; its knight comes and readies its lance.
	static string Ready(Game game)
	{
		// x 15, z 21 lies in grid cell (1,2) of the 10-unit rooms.
		game.Do("click 15 21");
		// The trailing space matches the whole state number.
		return Until(game, s => On("state 2 ", s, "enemy knight"));
	}

	static bool On(string text, string state, string line) { return (Game.Line(state, line) ?? "").Contains(text); }

	// Rooms are 10 x 10 around (x*10+5, z*10+5); a point is on a floor 0.6 inside the rooms' outline.
	static Vector3 Centre(Vector3 p) { return new Vector3(Mathf.Floor(p.x / 10f) * 10f + 5f, 0f, Mathf.Floor(p.z / 10f) * 10f + 5f); }
	static Vector3 Back(Vector3 p, Vector3 k) { return p - (k - p).normalized * 2.2f; }
	static bool OnFloor(Game game, Vector3 q)
	{
		Room[][] r = game.Builder.m_RoomRef;
		// Checks the four corners of a 1.2 square around q, i.e. ±0.6. The bounds are tested
		// before indexing, so a point outside the grid gives false instead of throwing.
		return Enumerable.Range(0, 4).Select(n => q + new Vector3(n % 2 - 0.5f, 0f, n / 2 - 0.5f) * 1.2f).All(v =>
			v.x >= 0f && v.z >= 0f && v.x < r.Length * 10f && v.z < r[0].Length * 10f && r[(int)(v.x / 10f)][(int)(v.z / 10f)] != null);
	}

	// Until no knight is left: charges a knight readying its lance 4-8 away in his room, the drag point on a floor, no
	// knight within 3; else waits if the nearest knight is so placed, or goes to its room, to such a spot ~6 from it.
	static string Joust(Game game, int tries)
	{
		string state = game.State;
		for (int i = 0; i < tries && state.Contains("enemy knight") && !game.Player.m_IsDead; i++)
		{
			string me = Game.Line(state, "player");
			Vector3 p = Pos(me);
			string[] lines = state.Split('\n').Where(l => l.StartsWith("enemy knight")).ToArray();
			Vector3[] ks = lines.Select(Pos).ToArray();
			// Same room, 4 to 8 away, the drag point on a floor, and no knight within 3 of q.
			System.Func<Vector3, Vector3, bool> placed = (q, k) => Centre(q) == Centre(k) && (k - q).magnitude > 4f && (k - q).magnitude < 8f
				&& OnFloor(game, Back(q, k)) && ks.All(o => (o - q).magnitude > 3f);
			string ready = lines.FirstOrDefault(l => l.Contains("state 2 ") && placed(p, Pos(l)));
			// The loop condition guarantees at least one knight line, so First cannot throw.
			string knight = lines.OrderBy(l => (Pos(l) - p).sqrMagnitude).First();
			Vector3 near = Pos(knight), c = Centre(near);
			// A charge starts only while the player is idle.
			if (ready != null && me.Contains("state idle")) state = Charge(game, Pos(ready));
			else if (placed(p, near) || !me.Contains("state idle")) state = game.Do("wait 0.25");
			else if (Centre(p) != c && game.GoTo(Game.Num(knight, @"room ([\d.]+)"))) state = game.State;
			else
			{
				// A 7×7 grid of whole-unit offsets, −3 to 3, around the knight's room centre. It
				// takes the spot closest to 6 from the knight, or the centre if none qualifies.
				Vector3 spot = Enumerable.Range(0, 49).Select(n => c + new Vector3(n % 7 - 3, 0f, n / 7 - 3))
					.Where(q => placed(q, near)).OrderBy(q => Mathf.Abs((q - near).magnitude - 6f)).DefaultIfEmpty(c).First();
				game.Walk(spot.x, spot.z);
				state = game.Do("wait 0.1");
			}
		}
		return state;
	}

	[Fact]
	public void KnightReadiesItsLanceAndItsChargeHurtsThePlayerOnce()
	{
		Game game = Tournament();
		string state = Ready(game);
		Has("room 2 hp 4/4 state 2 active", state, "enemy knight");
		Assert.True(Singleton<FabricManager>.Instance.GetAudioComponent(FabricManagerID.SoundEvent.pl_pmk_charge01).AudioSource.isPlaying);
		Assert.Equal("fxJoustingCharge", Knight.m_JoustingCharge.animation.playingClip);

		state = Until(game, s => !On("hp 10/10", s, "player"));
		Has("state 3 active", state, "enemy knight");
		Has("hp 8/10", state, "player");
		// HP is still 8 once the charge has ended, so the charge hurt only once.
		Has("hp 8/10", Until(game, s => !On("state 3 ", s, "enemy knight")), "player");
		Assert.Equal(0, Host.ErrorCount);
	}

	[Fact]
	public void KnightChargingIntoAWallIsStunned()
	{
		Game game = Tournament();
		game.Do("click 15 21");
		Has("room 1 hp 4/4 state 1 active stunned", Until(game, s => s.Contains("stunned")), "enemy knight");
		// The stun lasts more than 1.5 s after it is first seen, and has ended 1 s later.
		Has("stunned", game.Do("wait 1.5"), "enemy knight");
		Assert.DoesNotContain("stunned", game.Do("wait 1"));
	}

	[Fact]
	public void SwordOnAKnightOnlyShowsBlock()
	{
		Game game = Tournament();
		Ready(game);
		game.Click(Knight);
		string state = game.Do("wait 1");
		Has("feedback Feedback \"Block\"", state);
		// No "-N" damage label is shown.
		Assert.DoesNotContain("\"-", state);
		Has("hp 4/4", state, "enemy knight");
	}

	[Fact]
	public void PlayersChargeHurtsAndStunsTheKnight()
	{
		Game game = Tournament();
		string state = Ready(game);
		state = Charge(game, Pos(Game.Line(state, "enemy knight")));
		// The charge takes HP from 4 to 2.
		Has("hp 2/4 state 1 active", state, "enemy knight");
		Has("feedback Feedback \"-2\"", state);
		Assert.Equal((int)Senario3DAnim.NPC_Horse_Attack_Stun, Knight.oRiderAnim.GetCurrentState());
	}

	[Fact]
	public void LastKnightDownLowersTheHudAndWinsAfterTwoSeconds()
	{
		Game game = Tournament();
		Ready(game);
		string state = Joust(game, 200);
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
		// Collected before the joust, because FindObjectsOfType skips inactive objects and beaten
		// knights are deactivated.
		EnemyKnightController[] knights = Object.FindObjectsOfType<EnemyKnightController>();
		string state = Joust(game, 400);
		Has("label Enemies \"0\"", state);
		Has("state success", state, "player");
		Assert.Contains(knights, k => !k.gameObject.activeSelf);
		Vector3 end = game.Player.m_EndCamSequence.transform.position;
		state = game.Do("wait 3");
		Assert.DoesNotContain("window ResultPopup", state);
		Vector3 cam = Pos(Game.Line(state, "camera"));
		Assert.True(Mathf.Abs(cam.x - end.x) < 1f && Mathf.Abs(cam.z - end.z) < 1f, state);
		Assert.True(Game.Num(state, @"height ([\d.]+)") < 6f, state);
		// The popup arrives within 7 s of the last knight falling.
		Has("window ResultPopup", game.Do("wait 4"));
		Assert.True(Singleton<GameplayManager>.Instance.m_win);
		Assert.Equal(0, Host.ErrorCount);
	}

	// Two riders never end on one spot, and a body never sinks through the floor: a knight put on the player and half
	// a unit into the floor is set back on it and pushed off him, and it stays in the maze.
	[Fact]
	public void AKnightOnThePlayersSpotIsPushedOffAndStaysOnItsFloor()
	{
		Game game = Tournament();
		Ready(game);
		// Half a unit below the player, on the player's own spot.
		Knight.transform.position = game.Player.transform.position - Vector3.up * 0.5f;
		game.Do("wait 0.5");
		Assert.True((Knight.transform.position - game.Player.transform.position).magnitude > 1f && Knight.transform.position.y > -0.2f, game.State);
		string state = game.Do("wait 10");
		Assert.True(OnFloor(game, Pos(Game.Line(state, "enemy knight"))) && Knight.transform.position.y > -0.2f, state);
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
		// Without a charge, the 3 does no harm.
		Assert.Equal(4f, knight.m_HP);
		knight.Hurt(3, Vector3.zero, true);
		// A charge does 3 − 1 = 2, so HP goes from 4 to 2.
		Assert.Equal(2f, knight.m_HP);
	}
}
