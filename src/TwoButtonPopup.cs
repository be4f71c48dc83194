/// <summary>
/// A two-choice popup: SetInfoPopup fills the labels and skips any button label that is absent, and
/// each button picks its callback, then starts the fade-out. When the fade-out completes, the
/// chosen callback runs if it is set, and then the popup removes itself from the manager.
/// </summary>
public class TwoButtonPopup : Window
{
	public UILabel m_TitleLabel;

	public UILabel m_MessageLabel;

	public UILabel m_ButtonLabel_1;

	public UILabel m_ButtonLabel_2;

	public m_CallbackEnd callbackEnd;

	public m_CallbackEnd callback_1;

	public m_CallbackEnd callback_2;

	public void OnClick_action_1()
	{
		// Storing the choice here means it runs only in OnFadeOutComplete, after the fade has
		// finished.
		callbackEnd = callback_1;
		m_SM.SetState((int)StateManager.StateWindow.FadeOut);
	}

	public void OnClick_action_2()
	{
		callbackEnd = callback_2;
		m_SM.SetState((int)StateManager.StateWindow.FadeOut);
	}

	public void SetInfoPopup(string _Title, string _message, string _Button1, string _Button2)
	{
		m_TitleLabel.text = _Title;
		m_MessageLabel.text = _message;
		if (m_ButtonLabel_1 != null)
		{
			m_ButtonLabel_1.text = _Button1;
		}
		if (m_ButtonLabel_2 != null)
		{
			m_ButtonLabel_2.text = _Button2;
		}
	}

	public void OnFadeInComplete()
	{
		m_SM.SetState((int)StateManager.StateWindow.Idle);
	}

	public void OnFadeOutComplete()
	{
		if (callbackEnd != null)
		{
			callbackEnd();
		}
		Singleton<WindowsManager>.Instance.RemoveWindow(WindowID.ID.TwoButtonPopup, GetDisplayIndex());
	}

	public delegate void m_CallbackEnd();

	public delegate void m_Callback_1();

	public delegate void m_Callback_2();
}
