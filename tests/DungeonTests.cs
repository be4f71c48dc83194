using System.Linq;
using UnityEngine;
using Xunit;

// A dungeon level played through the typed commands. Level 1, seed 7: the player starts at (22, 32) in room 1;
// a fern with a coin stands at (25, 38), the key chest at (28, 28) in room 2 with an ogre, the first door at (30, 25).
public class DungeonTests
{
	static Breakable Holding(Breakable.Contain what) { return Object.FindObjectsOfType<Breakable>().First(b => b.oContain == what); }
	static bool Playing(FabricManagerID.SoundEvent e) { return Singleton<FabricManager>.Instance.GetAudioComponent(e).AudioSource.isPlaying; }

	static Game Level1()
	{
		Game game = new Game(1, 7);
		game.Do("wait 1");
		return game;
	}

	[Fact]
	public void ClickingTheFloorMovesThePlayerAndAWallStopsHim()
	{
		Game game = Level1();
		string state = game.Do("click 25 35", "wait 2");
		Assert.True(Mathf.Abs(Game.Num(state, @"player \(([\d.]+),") - 25f) < 0.5f && Mathf.Abs(Game.Num(state, @"player \([\d.]+, ([\d.]+)\)") - 35f) < 0.5f, state);
		game.Do("click 35 35", "wait 2");
		float x = game.Player.transform.position.x;
		Assert.True(x > 27f && x < 29.8f, game.State);
	}

	// Resting against the wall keeps the contact, so the next click, away from it, is not lost to a new wall hit.
	[Fact]
	public void TheFirstClickAfterAWallStopMovesThePlayer()
	{
		Game game = Level1();
		game.Do("click 25 35", "wait 2", "click 35 35", "wait 2");
		Assert.True(game.Walk(25f, 35f), game.State);
	}

	[Fact]
	public void BreakingAFernGivesItsCoinAndTheChestItsKey()
	{
		Game game = Level1();
		string state = game.Do("click 25 38", "wait 2");
		Assert.Contains("fern (25.0, 38.0) contains coin broken", state);
		int gold = (int)Game.Num(state, "level gold (\\d+)");
		Assert.True(gold > 0);
		Assert.Contains("label Gold \"" + gold + "\"", state);

		Assert.True(game.GoTo(2));
		game.Click(Holding(Breakable.Contain.key));
		Assert.Contains("label Keys \"1\"", game.Do("wait 2"));
	}

	// A potion lies where it dropped; walking over it heals, never above max hp (level 1, seed 1: a potion fern at (15, 15)).
	[Fact]
	public void APotionHealsWhenWalkedOverUpToMaxHp()
	{
		Game game = new Game(1, 1);
		Assert.Contains("item potion (15.0, 15.0)", game.Do("wait 1", "click 15 15", "wait 2"));
		game.Player.m_HP = 7f;
		game.Do("click 12 15", "wait 1");
		string state = game.Do("click 15 15", "wait 2");
		Assert.Contains("hp 10/10", state);
		Assert.DoesNotContain("item potion", state);
	}

	// The harmless mistake: a door without a key stays shut, the key-missing effect shows and the locked sound plays.
	[Fact]
	public void ADoorWithoutAKeyStaysShut()
	{
		Game game = Level1();
		string state = game.Do("click 30 25", "wait 1.5");
		Assert.Contains("door (30.0, 25.0) room 3 closed", state);
		Assert.Contains("effect key-missing at door (30.0, 25.0)", state);
		Assert.True(Playing(FabricManagerID.SoundEvent.mi_pmk_doorLocked));
	}

	[Fact]
	public void TheKeyOpensTheDoorWhileTheCameraZoomsAndTheGamePauses()
	{
		Game game = Level1();
		Assert.True(game.GoTo(2));
		game.Click(Holding(Breakable.Contain.key));
		game.Do("wait 2");
		game.Click(game.Builder.m_DoorRef[0]);
		for (int i = 0; i < 20 && !Singleton<GameplayManager>.Instance.IsGamePaused; i++) game.Do("wait 0.1");
		string state = game.State;
		Assert.True(Singleton<GameplayManager>.Instance.IsGamePaused, state);
		Assert.Contains("label Keys \"0\"", state);
		Assert.Contains("door (30.0, 25.0) room 3 open", state);
		Assert.True(Game.Num(game.Do("wait 0.5"), "height ([\\d.]+)") < 20f);
		game.Do("wait 1");
		Assert.False(Singleton<GameplayManager>.Instance.IsGamePaused);
	}

	[Fact]
	public void TheSwordStrikesAnOgreUntilItDiesAndDrops()
	{
		Game game = Level1();
		Assert.True(game.GoTo(2));
		MovingObject ogre = game.Builder.m_EnemyRef.Last();
		float gold = Singleton<EquipmentManager>.Instance.Gold;
		for (int i = 0; i < 10 && ogre.m_HP == 6f; i++) { game.Click(ogre); game.Do("wait 0.5"); }
		string state = game.State;
		Assert.Equal(4f, ogre.m_HP);
		Assert.Contains("feedback Feedback \"-2\"", state);
		Assert.Contains("damagemeter", state);
		Assert.True(game.Kill(ogre));
		state = game.Do("wait 1");
		Assert.Contains("label Enemies \"3\"", state);
		Assert.True(state.Contains("item potion") || Singleton<EquipmentManager>.Instance.Gold > gold, state);
		// a pause does not stand the dead ogre up again
		game.Do("ui Hud OnClick_Pause", "wait 0.5");
		Assert.Equal(MecanimControl.Animations.ENEMY_DIE, ((EnemyController)ogre).oMecanimEnemy.GetCurrentState());
	}

	// Damage is attack − defence, and never less than 1.
	[Fact]
	public void AStrikeAlwaysTakesAtLeastOneHp()
	{
		Game game = Level1();
		Assert.True(game.GoTo(2));
		MovingObject ogre = game.Builder.m_EnemyRef.Last();
		ogre.m_Defense = 5;
		for (int i = 0; i < 10 && ogre.m_HP == 6f; i++) { game.Click(ogre); game.Do("wait 0.5"); }
		Assert.Equal(5f, ogre.m_HP);
	}

	// Level 1, seed 2: an ogre stands at (32, 32), in line with the player at (38, 28).
	[Fact]
	public void AChargeHurtsAndStunsTheOgreItHits()
	{
		Game game = new Game(1, 2);
		string state = game.Do("wait 1", "press 38 28", "drag 39.8 26.8", "wait 1.3", "release", "wait 0.5");
		Assert.Contains("room 2 hp 4/6 state 1 active stunned", state);
		Assert.Contains("music mus_pmk_battle playing", state);
		Assert.Contains("feedback Feedback \"-2\"", state);
		Assert.True(game.Player.transform.position.x < 33f, state);
	}

	// A drag under 2 units, or a release before 1.25 s, does not charge.
	[Fact]
	public void AShortDragOrAnEarlyReleaseDoesNotCharge()
	{
		Game game = new Game(1, 2);
		Assert.Contains("player (38.0, 28.0)", game.Do("wait 1", "press 38 28", "drag 39 27.5", "wait 1.3", "release", "wait 0.5"));
		Assert.Contains("player (38.0, 28.0)", game.Do("press 38 28", "drag 39.8 26.8", "wait 0.8", "release", "wait 0.5"));
	}

	[Fact]
	public void AnOgreSpotsChasesAndStrikesUnlessThePlayerBlocks()
	{
		Game game = Level1();
		Assert.Contains("music mus_pmk_roam playing", game.State);
		MovingObject ogre = game.Builder.m_EnemyRef.Last();
		game.Do("wait 2");
		game.Walk(25f, 31f);
		string state = game.Do("press " + Game.At(game.Player.transform.position), "wait 6");
		Assert.True(state.Contains("state holding"), state);
		Assert.Contains("music mus_pmk_battle playing", state);
		Assert.Contains("feedback Feedback \"Block\"", state);
		Assert.Contains("hp 10/10", state);

		state = game.Do("release", "wait 3");
		Assert.True(game.Player.m_HP < 10f, state);
		Assert.True(game.Kill(ogre));
		Assert.Contains("music mus_pmk_roam playing", game.Do("wait 3"));
	}

	// An ogre that never spotted the player (it can't see): striking it makes it chase, with the battle music.
	[Fact]
	public void AnOgreStruckBeforeItSpotsThePlayerChasesWithTheBattleMusic()
	{
		Game game = Level1();
		EnemyController ogre = (EnemyController)game.Builder.m_EnemyRef.Last();
		ogre.m_DetectRange = 0f;
		Assert.True(game.GoTo(2));
		for (int i = 0; i < 10 && ogre.m_HP == 6f; i++) { game.Click(ogre); game.Do("wait 0.5"); }
		string state = game.Do("wait 1");
		Assert.Contains("room 2 hp 4/6 state 2 active", state);
		Assert.Contains("music mus_pmk_battle playing", state);
	}

	// Level 2, seed 7: two giant ogres in room 2. Killing the one that never spotted the player leaves the other's battle music.
	[Fact]
	public void KillingAnOgreThatNeverSpottedThePlayerKeepsTheBattleMusic()
	{
		Game game = new Game(2, 7);
		game.Do("wait 1");
		EnemyController roaming = (EnemyController)game.Builder.m_EnemyRef.Last();
		roaming.m_DetectRange = 0f;
		roaming.m_HP = 1f;
		Assert.True(game.GoTo(2));
		Assert.Contains("music mus_pmk_battle playing", game.State);
		Assert.True(game.Kill(roaming));
		Assert.Contains("music mus_pmk_battle playing", game.Do("wait 0.5"));
	}

	// A repeating event on a state that loops fires in every round, not only in the first.
	[Fact]
	public void ARepeatingEventFiresInEveryRoundOfALoopingState()
	{
		Game game = Level1();
		MecanimControl mecanim = game.Player.GetComponentInChildren<MecanimControl>();
		int fired = 0;
		mecanim.AddEvent(mecanim.GetCurrentState(), 0.5f, 0, t => fired++, false);
		game.Do("wait 0.1");
		int first = fired;
		game.Do("wait 3");
		Assert.Equal(first + 3, fired);
	}

	[Fact]
	public void AtZeroHpThePlayerDiesAndLoses()
	{
		Game game = Level1();
		Assert.True(game.GoTo(2));
		string state = game.Do("wait 20");
		Assert.Contains("hp 0/10", state);
		Assert.Contains(" dead", state);
		Assert.Contains("window ResultPopup", state);
		Assert.False(Singleton<GameplayManager>.Instance.m_win);
		Assert.False(Singleton<InputManager>.Instance.DetectionEnable);
	}

	[Fact]
	public void TheCameraFollowsThePlayerAndPinchZoomsWithinBounds()
	{
		Game game = Level1();
		Assert.Contains("camera (11.0, 21.0) height 20.0", game.State);
		string state = game.Do("click 25 35", "wait 3");
		Assert.True(Mathf.Abs(Game.Num(state, @"camera \(([\d.]+),") - (game.Player.transform.position.x - 11f)) < 0.5f, state);
		Assert.True(Mathf.Abs(Game.Num(state, @"camera \([\d.]+, ([\d.]+)\)") - (game.Player.transform.position.z - 11f)) < 0.5f, state);
		Assert.Contains("height 12.0", game.Do("pinch 3000", "wait 1"));
		Assert.Contains("height 26.0", game.Do("pinch -3000", "wait 1"));
	}

	// Jobs 3, 4, 8 and the tutorials at level 0: key, door, combat tutorial, ogres, clear, features tutorial, boss door, win.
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
		Assert.Matches("door .* open", state);
		Assert.Contains("window TutorialPopup", state);
		Assert.Contains("timescale 0", state);
		game.Do("ui TutorialPopup OnClick_OK", "wait 0.5");

		while (game.Builder.m_EnemyRef.Count > 0)
		{
			MovingObject enemy = game.Builder.m_EnemyRef.OrderBy(e => (e.transform.position - game.Player.transform.position).sqrMagnitude).First();
			game.GoTo(game.RoomOf(enemy));
			Assert.True(game.Kill(enemy), game.State);
		}
		Assert.True(Playing(FabricManagerID.SoundEvent.stng_pmk_complete));
		Assert.Contains("window TutorialPopup", game.Do("wait 2"));
		game.Do("ui TutorialPopup OnClick_OK", "wait 1");
		state = game.Do("wait 4");
		Assert.Matches("bossdoor .* open", state);

		game.GoTo(5);
		Assert.Contains("window ResultPopup", game.Do("wait 1"));
		Assert.True(Singleton<GameplayManager>.Instance.m_win);
	}
}
