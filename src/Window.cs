using System.Collections.Generic;
using UnityEngine;

// Base of every screen and popup: fade in (1) -> idle (2) -> fade out (3).
public class Window : MonoBehaviour
{
	// tween groups of the window's own TweenAlpha fades
	private const int FADE_IN_GROUP = 1;
	private const int FADE_OUT_GROUP = 3;

	public WindowID.ID m_WindowID;

	protected StateMachine m_SM;

	// display the window is pushed on (set by WindowsManager)
	private int m_DisplayIndex;

	private List<TweenAlpha> m_FadeIn = new List<TweenAlpha>();
	private List<TweenAlpha> m_FadeOut = new List<TweenAlpha>();

	public int GetDisplayIndex()
	{
		return m_DisplayIndex;
	}

	internal void SetDisplayIndex(int _DisplayIndex)
	{
		m_DisplayIndex = _DisplayIndex;
	}

	// Remove this window from its display
	public void PopSelf()
	{
		Singleton<WindowsManager>.Instance.RemoveWindow(m_WindowID, GetDisplayIndex());
	}

	protected virtual void Awake()
	{
		// the fades on the window's own object
		TweenAlpha[] tweens = GetComponents<TweenAlpha>();
		for (int i = 0; i < tweens.Length; i++)
		{
			if (tweens[i].tweenGroup == FADE_IN_GROUP)
				m_FadeIn.Add(tweens[i]);
			else if (tweens[i].tweenGroup == FADE_OUT_GROUP)
				m_FadeOut.Add(tweens[i]);
		}

		m_SM = new StateMachine();
		m_SM.AddState(1);
		m_SM.AddState(2);
		m_SM.AddState(3);
		m_SM.AddCallback(1, StateMachine.CallbackType.LOAD, StateFadeIn_Enter);
		m_SM.AddCallback(1, StateMachine.CallbackType.UNLOAD, StateFadeIn_Exit);
		m_SM.AddCallback(2, StateMachine.CallbackType.LOAD, StateIdle_Enter);
		m_SM.AddCallback(3, StateMachine.CallbackType.LOAD, StateFadeOut_Enter);
	}

	protected virtual void Start()
	{
		m_SM.SetState(1);
	}

	protected virtual void Update()
	{
		m_SM.OnUpdate();
	}

	protected virtual void StateIdle_Enter()
	{
	}

	private void StateFadeIn_Enter()
	{
		PlayTweens(m_FadeIn);
	}

	private void StateFadeIn_Exit()
	{
		for (int i = 0; i < m_FadeIn.Count; i++)
		{
			if (m_FadeIn[i] != null)
				m_FadeIn[i].enabled = false;
		}
	}

	private void StateFadeOut_Enter()
	{
		PlayTweens(m_FadeOut);
	}

	// A window without a tween for the state just stays in it
	private void PlayTweens(List<TweenAlpha> _Tweens)
	{
		for (int i = 0; i < _Tweens.Count; i++)
		{
			if (_Tweens[i] != null)
			{
				_Tweens[i].Reset();
				_Tweens[i].enabled = true;
			}
		}
	}
}
