/*
 * Keeps one background window alive across scene loads and fades it over screen changes. FadeIn
 * stores the next screen and restarts the group-5 tween; when that tween completes, the Navigation
 * scene starts loading asynchronously and the stored screen is pushed.
 */
using UnityEngine;

public class BackgroundWindow : Window
{
	private WindowID.ID oNextScreen;

	private TweenAlpha oFadeIn;

	private TweenAlpha oFadeOut;

	protected override void Awake()
	{
		base.Awake();
		DontDestroyOnLoad(gameObject);
		TweenAlpha[] components = GetComponents<TweenAlpha>();
		// If several tweens share a group, the last one found wins; a group with no tween leaves
		// its field null.
		for (int i = 0; i < components.Length; i++)
		{
			TweenAlpha tweenAlpha = components[i];
			if (tweenAlpha.tweenGroup == 4)
			{
				oFadeOut = tweenAlpha;
			}
			else if (tweenAlpha.tweenGroup == 5)
			{
				oFadeIn = tweenAlpha;
			}
		}
	}

	public void FadeOut()
	{
		Singleton<WindowsManager>.Instance.PushToFront(WindowID.ID.MainBackground, GetDisplayIndex());
		oFadeOut.Reset();
		oFadeOut.enabled = true;
	}

	public void FadeIn(WindowID.ID _NextScreen)
	{
		oNextScreen = _NextScreen;
		Singleton<WindowsManager>.Instance.PushToFront(WindowID.ID.MainBackground, GetDisplayIndex());
		oFadeIn.Reset();
		oFadeIn.enabled = true;
	}

	public void OnFadeOutComplete()
	{
		Debug.Log("FadeOutComplete");
	}

	public void OnFadeInComplete()
	{
		Debug.Log("FadeInComplete : " + oNextScreen);
		Application.LoadLevelAsync("Navigation");
		Singleton<WindowsManager>.Instance.PushWindow(oNextScreen, 0, null, "Windows", GetDisplayIndex());
	}
}
