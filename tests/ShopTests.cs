using System.IO;
using UnityEngine;
using Xunit;

public class ShopTests
{
	/// <summary>
	/// Everything from the EquipScreen window on. Substring throws if the window is absent.
	/// </summary>
	static string Shop(string state) { return state.Substring(state.IndexOf("window EquipScreen")); }

	// The shop after a win at level 1: 100 gold, and the reward Chain Mail (200) unlocked but not bought.
	static Game AfterWin()
	{
		Game game = new Game(1, 7);
		game.Do("wait 2");
		Singleton<GameplayManager>.Instance.doEndGame(true);
		// EquipArmor followed by EquipNext pages to the second armour.
		game.Do("wait 4", "ui ResultPopup OnClick_Equip", "wait 3", "ui EquipScreen EquipArmor", "ui EquipScreen EquipNext");
		return game;
	}

	static bool Sounding(FabricManagerID.SoundEvent e) { return Singleton<FabricManager>.Instance.GetAudioComponent(e).AudioSource.isPlaying; }

	// Paging shows the item's value, its stat change and "Locked"; Next on it gives the locked message; Back leaves.
	[Fact]
	public void ALockedItemShowsTheLockedMessage()
	{
		Game game = new Game(1, 7);
		string shop = Shop(game.Do("open EquipScreen", "wait 2"));
		// The base stats before any item.
		Assert.Contains("label HP \"10\"\n  label Attack \"2\"\n  label Defense \"0\"", shop);
		shop = Shop(game.Do("ui EquipScreen EquipArmor", "ui EquipScreen EquipNext"));
		Assert.Contains("label AcceptLabel \"Locked\"", shop);
		// 14 is the base 10 plus the +4 shown on the next line.
		Assert.Contains("label HP \"14\"", shop);
		Assert.Contains("label StatHP \"+4\"", shop);
		string state = game.Do("ui EquipScreen OnClick_Next", "wait 1");
		Assert.Contains("label Message \"This item is locked. Win more levels to unlock it.\"", state);
		state = game.Do("ui OneButtonPopup OnClick_OK", "wait 2", "ui EquipScreen EquipPrev", "ui EquipScreen OnClick_Back", "wait 2");
		Assert.Contains("window MainMenu state 2", state);
		Assert.DoesNotContain("window EquipScreen", state);
	}

	// Too dear: Accept plays the locked sound, and Next gives the can't-afford popup.
	[Fact]
	public void TooDearPlaysTheLockedSoundAndCantAfford()
	{
		Game game = AfterWin();
		Assert.Contains("label AcceptLabel \"200\"", game.State);
		Assert.False(Sounding(FabricManagerID.SoundEvent.UI_pmk_cust_locked));
		game.Do("ui EquipScreen EquipAcceptBtn");
		Assert.True(Sounding(FabricManagerID.SoundEvent.UI_pmk_cust_locked));
		Assert.Contains("label Message \"You don't have enough gold for this item.\"", game.Do("ui EquipScreen OnClick_Next", "wait 1"));
	}

	// Rule: a purchase never takes more gold than there is, whichever button is pressed.
	[Fact]
	public void APurchaseNeverTakesMoreGoldThanThereIs()
	{
		Game game = AfterWin();
		// Accept, Back, Next and a switch to the sword, each popup dismissed. Afterwards the gold
		// must still be 100 in both the shop and the game.
		game.Do("ui EquipScreen EquipAcceptBtn", "ui EquipScreen OnClick_Back", "wait 1", "ui OneButtonPopup OnClick_OK", "wait 2",
			"ui EquipScreen OnClick_Next", "wait 1", "ui OneButtonPopup OnClick_OK", "wait 2", "ui EquipScreen EquipSword");
		Assert.Contains("label Gold \"100\"", Shop(game.State));
		Assert.Contains("gold 100", game.State);
		Assert.False(Singleton<ProgressionManager>.Instance.SaveGameInfo.m_Armor[1].m_Purchase);
	}

	// Buying takes the price, equips, logs and saves; Next on an unbought item asks to buy it; the next level's player has the items.
	[Fact]
	public void BuyingEquipsAndSavesAndTheNextLevelHasTheItem()
	{
		Game game = new Game(1, 7);
		StringWriter log = new StringWriter();
		// Set after the Game is constructed, because its constructor silences the log.
		Host.Log = log;
		game.Do("open EquipScreen", "wait 2", "ui EquipScreen CheatBtn", "ui EquipScreen EquipArmor", "ui EquipScreen EquipNext", "ui EquipScreen EquipAcceptBtn");
		// Gold after the cheat, less the 200 armour: 120000 − 200 = 119800.
		Assert.Contains("label AcceptLabel \"Equip\"\n  label Gold \"119800\"", game.State);
		// m_Armor[1] is logged as ARMOR_2.
		Assert.Contains("Flurry: PURCHASE_ARMOR_2", log.ToString());
		Assert.True(Singleton<ProgressionManager>.Instance.SaveGameInfo.m_Armor[1].m_Equip);

		string state = game.Do("ui EquipScreen EquipSword", "ui EquipScreen EquipNext", "ui EquipScreen OnClick_Next", "wait 1");
		Assert.Contains("label Message \"Buy this item?\"", state);
		state = game.Do("ui TwoButtonPopup OnClick_action_1", "wait 2");
		Assert.Contains("window LevelSelector state 2", state);
		// The sword's 150 is taken as well: 119800 − 150 = 119650.
		Assert.Contains("gold 119650", state);

		state = new Game(2, 7, game.SaveFolder).Do("wait 2");
		// The armour raises hp from 10 to 14, and the sword raises attack from 2 to 3.
		Assert.Contains("hp 14/14 attack 3", state);
		Assert.Contains("gold 119650", state);
		Assert.Equal(0, Host.ErrorCount);
	}
}
