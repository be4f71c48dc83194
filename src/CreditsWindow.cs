using UnityEngine;

public class CreditsWindow : Window
{
	private WindowID.ID oNextScreen;

	public CreditsWindow()
	{
	}

	public void OnClick_Back()
	{
		Debug.Log("OnClick_NextWindow()");
		this.oNextScreen = WindowID.ID.MainMenu;
		this.m_SM.SetState(3);
	}

	public void OnFadeOutComplete()
	{
		base.PopSelf();
		if (this.oNextScreen != 0)
		{
			Singleton<WindowsManager>.Instance.PushWindow(this.oNextScreen, 0, null, "Windows", this.GetDisplayIndex());
		}
		else
		{
			Debug.Log("MainMenuWindow : oNextScreen is null");
		}
	}

	public void OnFadeInComplete()
	{
		this.m_SM.SetState(2);
	}
}
