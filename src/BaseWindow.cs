/*
 * A simple window: Done starts the fade-out, and when the fade-out finishes the window removes
 * itself from the manager.
 */
using UnityEngine;

public class BaseWindow : Window
{
	public void OnClick_Done()
	{
		m_SM.SetState((int)StateManager.StateWindow.FadeOut);
	}

	public void OnFadeOutComplete()
	{
		Singleton<WindowsManager>.Instance.RemoveWindow(m_WindowID, GetDisplayIndex());
	}

	public void OnFadeInComplete()
	{
		m_SM.SetState((int)StateManager.StateWindow.Idle);
	}
}
