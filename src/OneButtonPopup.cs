/*
 * Shows a title, a message and, when a button label is set, its text. OK starts the fade-out
 * state; when the fade out completes, callbackEnd runs and the popup removes itself from its
 * display.
 */
using UnityEngine;

// A message popup with one button; callbackEnd runs once it has faded out.
public class OneButtonPopup : Window
{
	public UILabel m_TitleLabel;

	public UILabel m_MessageLabel;

	public UILabel m_ButtonLabel;

	public OneButtonPopup.m_CallbackEnd callbackEnd;

	public void SetInfoPopup(string _Title, string _Message, string _Button)
	{
		m_TitleLabel.text = _Title;
		m_MessageLabel.text = _Message;
		if (m_ButtonLabel != null)
		{
			m_ButtonLabel.text = _Button;
		}
	}

	public void OnClick_OK()
	{
		m_SM.SetState((int)StateManager.StateWindow.FadeOut);
	}

	public void OnFadeInComplete()
	{
		m_SM.SetState((int)StateManager.StateWindow.Idle);
	}

	public void OnFadeOutComplete()
	{
		// The callback runs before RemoveWindow, so the popup is still on its stack while it runs,
		// and the window below gets the focus back only afterwards.
		if (callbackEnd != null)
		{
			callbackEnd();
		}
		Singleton<WindowsManager>.Instance.RemoveWindow(WindowID.ID.OneButtonPopup, GetDisplayIndex());
	}

	public delegate void m_CallbackEnd();
}
