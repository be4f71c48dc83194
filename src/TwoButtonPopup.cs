using System.Runtime.CompilerServices;

public class TwoButtonPopup : Window
{
	public UILabel m_TitleLabel;

	public UILabel m_MessageLabel;

	public UILabel m_ButtonLabel_1;

	public UILabel m_ButtonLabel_2;

	public TwoButtonPopup.m_CallbackEnd callbackEnd;

	public TwoButtonPopup.m_CallbackEnd callback_1;

	public TwoButtonPopup.m_CallbackEnd callback_2;

	public TwoButtonPopup()
	{
	}

	public void OnClick_action_1()
	{
		this.callbackEnd = this.callback_1;
		this.m_SM.SetState(3);
	}

	public void OnClick_action_2()
	{
		this.callbackEnd = this.callback_2;
		this.m_SM.SetState(3);
	}

	public void SetInfoPopup(string _Title, string _message, string _Button1, string _Button2)
	{
		this.m_TitleLabel.text = _Title;
		this.m_MessageLabel.text = _message;
		if (this.m_ButtonLabel_1 != null)
		{
			this.m_ButtonLabel_1.text = _Button1;
		}
		if (this.m_ButtonLabel_2 != null)
		{
			this.m_ButtonLabel_2.text = _Button2;
		}
	}

	public void OnFadeInComplete()
	{
		this.m_SM.SetState(2);
	}

	public void OnFadeOutComplete()
	{
		if (this.callbackEnd != null)
		{
			this.callbackEnd();
		}
		Singleton<WindowsManager>.Instance.RemoveWindow(WindowID.ID.TwoButtonPopup, this.GetDisplayIndex());
	}

	public delegate void m_CallbackEnd();

	public delegate void m_Callback_1();

	public delegate void m_Callback_2();
}
