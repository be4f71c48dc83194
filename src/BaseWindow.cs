using UnityEngine;

public class BaseWindow : Window
{
	public BaseWindow()
	{
	}

	public void OnClick_Done()
	{
		this.m_SM.SetState(3);
	}

	public void OnFadeOutComplete()
	{
		Singleton<WindowsManager>.Instance.RemoveWindow(this.m_WindowID, this.GetDisplayIndex());
	}

	public void OnFadeInComplete()
	{
		this.m_SM.SetState(2);
	}
}
