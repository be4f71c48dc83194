// Stand-in for the editor's prefabs: the windows and popups, built in code with blank placeholder art.
using UnityEngine;

public static partial class Scenes
{
	// ---- windows and popups, at group/ID ----

	static void BuildWindows()
	{
		// The background is built by hand instead of through Window, so it gets its own tween
		// groups: 4 for fading out and 5 for fading in, rather than 1 and 3.
		GameObject bg = Go("MainBackground");
		bg.AddComponent<BackgroundWindow>();
		Tween(bg, 4, "OnFadeOutComplete", 1f, 0f);
		Tween(bg, 5, "OnFadeInComplete", 0f, 1f);
		Host.RegisterPrefab("Windows/MainBackground", bg);

		// The HUD keeps labels for gold, keys and enemies, and a collect clip on each icon.
		HudWindow hud = Window<HudWindow>("Windows", "Hud");
		hud.m_GoldLabel = Label(hud.gameObject, "Gold");
		hud.m_KeyLabel = Label(hud.gameObject, "Keys");
		hud.m_EnemyLabel = Label(hud.gameObject, "Enemies");
		hud.oCollectCoin = Anim(Go("CoinIcon", hud.gameObject), "animCollect");
		hud.oCollectKey = Anim(Go("KeyIcon", hud.gameObject), "animCollect");
		hud.m_Alert = Go("Alert", hud.gameObject);
		// The pause button is created but not stored on the HUD.
		Button(hud.gameObject, "OnClick_Pause");

		// The main menu and the level selector are plain BaseWindows whose only child is a Done
		// button.
		foreach (string id in new[] { "MainMenu", "LevelSelector" })
			Button(Window<BaseWindow>("Windows", id).gameObject, "OnClick_Done");
		// The restart window gets nothing beyond the fade tweens and its registration.
		Window<RestartLevelWindow>("Windows", "RestartLevel");

		CreditsWindow credits = Window<CreditsWindow>("Windows", "Credits");
		GameObject panel = Go("Panel", credits.gameObject);
		panel.AddComponent<UIPanel>();
		// The panel's collider is 800 by 500, while the label below is 1200 high, so the text is
		// taller than the view; the scroller is given that label.
		BoxCollider view = panel.AddComponent<BoxCollider>();
		view.size = new Vector3(800f, 500f, 1f);
		UILabel text = Label(panel, "CreditsText", "Knight: design, code and art by the studio");
		text.height = 1200;
		text.gameObject.AddComponent<CreditsScroller>().oTextLabel = text;
		Button(credits.gameObject, "OnClick_Back");

		// Popups register under Popups/ instead of Windows/, for example Popups/TutorialPopup.
		TutorialPopup tuto = Window<TutorialPopup>("Popups", "TutorialPopup");
		tuto.m_Label_Instruction = Label(tuto.gameObject, "Instruction");
		tuto.m_Label_Description = Label(tuto.gameObject, "Description");
		tuto.m_TutoHolder = Go("Panels", tuto.gameObject);
		tuto.m_LeftArrow = Button(tuto.gameObject, "ArrowLeft");
		tuto.m_RightArrow = Button(tuto.gameObject, "ArrowRight");
		Button(tuto.gameObject, "OnClick_OK");

		HelpPopup help = Window<HelpPopup>("Popups", "HelpPopup");
		help.m_Label_Instruction = Label(help.gameObject, "Instruction");
		help.m_Label_Description = Label(help.gameObject, "Description");
		help.m_Label_Pages = Label(help.gameObject, "Pages");
		help.m_TutoHolder = Go("Panels", help.gameObject);
		// Unlike the tutorial popup, the help popup gets its own three panels, help_1 to help_3.
		help.m_TutoPanels = Panels("help", 3);
		help.m_LeftArrow = Button(help.gameObject, "ArrowLeft");
		help.m_RightArrow = Button(help.gameObject, "ArrowRight");
		Button(help.gameObject, "OnClick_OK");

		PausePopup pause = Window<PausePopup>("Popups", "PausePopup");
		// Each sound icon sprite is a child of its toggle button, not of the popup.
		pause.oMusicSprite = Go("MusicIcon", Button(pause.gameObject, "OnMusicChange").gameObject).AddComponent<UISprite>();
		pause.oSFXSprite = Go("SFXIcon", Button(pause.gameObject, "OnSFXChange").gameObject).AddComponent<UISprite>();
		foreach (string b in new[] { "OnClick_Resume", "OnClick_Help", "OnClick_Quit" }) Button(pause.gameObject, b);

		OneButtonPopup one = Window<OneButtonPopup>("Popups", "OneButtonPopup");
		one.m_TitleLabel = Label(one.gameObject, "Title");
		one.m_MessageLabel = Label(one.gameObject, "Message");
		// The OK label sits on the button, so the popup reaches the button's text through
		// m_ButtonLabel.
		one.m_ButtonLabel = Label(Button(one.gameObject, "OnClick_OK").gameObject, "ButtonLabel");

		TwoButtonPopup two = Window<TwoButtonPopup>("Popups", "TwoButtonPopup");
		two.m_TitleLabel = Label(two.gameObject, "Title");
		two.m_MessageLabel = Label(two.gameObject, "Message");
		two.m_ButtonLabel_1 = Label(Button(two.gameObject, "OnClick_action_1").gameObject, "ButtonLabel1");
		two.m_ButtonLabel_2 = Label(Button(two.gameObject, "OnClick_action_2").gameObject, "ButtonLabel2");

		ResultPopup result = Window<ResultPopup>("Popups", "ResultPopup");
		result.m_TitleLabelA = Label(result.gameObject, "TitleA");
		result.m_TitleLabelB = Label(result.gameObject, "TitleB");
		result.m_TitleLabelC = Label(result.gameObject, "TitleC");
		result.m_EquipLabel = Label(result.gameObject, "Equipment");
		result.m_EnemyLabel = Label(result.gameObject, "Enemies");
		result.m_FoundLabel = Label(result.gameObject, "RewardGold");
		result.m_CoinFound = Label(result.gameObject, "LevelGold");
		result.m_CoinTotal = Label(result.gameObject, "TotalGold");
		// Four clips: win and lose, each with an in and an out.
		result.oAnim = Anim(result.gameObject, "ResultPopupWinIN", "ResultPopupLoseIN", "ResultPopupWinOUT", "ResultPopupLoseOUT");
		foreach (string b in new[] { "OnClick_Next", "OnClick_Resume", "OnClick_Equip" }) Button(result.gameObject, b);

		// The equipment screen is built last, with the same Window helper.
		EquipScreen();
	}
}
