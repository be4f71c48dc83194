using UnityEngine;

// The in-game HUD: gold, keys, enemies left and the pause button.
public class HudWindow : Window
{
	public UILabel m_GoldLabel;
	public UILabel m_KeyLabel;
	public UILabel m_EnemyLabel;

	// collect feedback on the counters
	public Animation oCollectCoin;
	public Animation oCollectKey;

	public GameObject m_Alert;

	protected override void Start()
	{
		base.Start();

		SetGold();
		SetKey(0);
		SetEnemyCount(Singleton<LevelBuilder>.Instance.m_EnemyRef.Count);
	}

	public void SetGold()
	{
		m_GoldLabel.text = Singleton<EquipmentManager>.Instance.Gold.ToString();
	}

	public void SetKey(int _Key)
	{
		m_KeyLabel.text = _Key.ToString();
	}

	public void SetEnemyCount(int _Count)
	{
		m_EnemyLabel.text = _Count.ToString();
	}

	public void StopAlert()
	{
		m_Alert.SetActive(false);
	}

	// CLICK EVENT
	public void OnClick_Pause()
	{
		Singleton<WindowsManager>.Instance.PushWindow(WindowID.ID.PausePopup, 0, null, "Popups", GetDisplayIndex());
	}

	// FAST CHANGE SCREEN MANAGER
	public void OnFadeInComplete()
	{
		m_SM.SetState((int)StateManager.StateWindow.Idle);
	}

	public void OnFadeOutComplete()
	{
		// leaving the level: the pause held by the Hud's focus goes with it
		Time.timeScale = 1f;
		Singleton<WindowsManager>.Instance.RemoveWindow(WindowID.ID.Hud, GetDisplayIndex());
	}
}
