using UnityEngine;

public class BackgroundWindow : Window
{
	private WindowID.ID oNextScreen;

	private TweenAlpha oFadeIn;

	private TweenAlpha oFadeOut;

	public BackgroundWindow()
	{
	}

	protected override void Awake()
	{
		base.Awake();
		Object.DontDestroyOnLoad(base.gameObject);
		TweenAlpha[] components = base.GetComponents<TweenAlpha>();
		for (int i = 0; i < components.Length; i++)
		{
			TweenAlpha tweenAlpha = components[i];
			if (tweenAlpha.tweenGroup == 4)
			{
				this.oFadeOut = tweenAlpha;
			}
			else if (tweenAlpha.tweenGroup == 5)
			{
				this.oFadeIn = tweenAlpha;
			}
		}
	}

	public void FadeOut()
	{
		Singleton<WindowsManager>.Instance.PushToFront(WindowID.ID.MainBackground, this.GetDisplayIndex());
		this.oFadeOut.Reset();
		this.oFadeOut.enabled = true;
	}

	public void FadeIn(WindowID.ID _NextScreen)
	{
		this.oNextScreen = _NextScreen;
		Singleton<WindowsManager>.Instance.PushToFront(WindowID.ID.MainBackground, this.GetDisplayIndex());
		this.oFadeIn.Reset();
		this.oFadeIn.enabled = true;
	}

	public void OnFadeOutComplete()
	{
		Debug.Log("FadeOutComplete");
	}

	public void OnFadeInComplete()
	{
		Debug.Log(string.Concat("FadeInComplete : ", this.oNextScreen));
		Application.LoadLevelAsync("Navigation");
		Singleton<WindowsManager>.Instance.PushWindow(this.oNextScreen, 0, null, "Windows", this.GetDisplayIndex());
	}
}
