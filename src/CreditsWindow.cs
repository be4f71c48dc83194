/*
 * A credits screen whose Back button fades it out, then pops it and pushes the main menu.
 */
using UnityEngine;

public class CreditsWindow : Window
{
	private WindowID.ID oNextScreen;

	public void OnClick_Back()
	{
		Debug.Log("OnClick_NextWindow()");
		oNextScreen = WindowID.ID.MainMenu;
		m_SM.SetState((int)StateManager.StateWindow.FadeOut);
	}

	public void OnFadeOutComplete()
	{
		PopSelf();
		// If no target was set (None), nothing is pushed and only a log line is written.
		if (oNextScreen != WindowID.ID.None)
		{
			Singleton<WindowsManager>.Instance.PushWindow(oNextScreen, 0, null, "Windows", GetDisplayIndex());
		}
		else
		{
			Debug.Log("MainMenuWindow : oNextScreen is null");
		}
	}

	public void OnFadeInComplete()
	{
		m_SM.SetState((int)StateManager.StateWindow.Idle);
	}
}
