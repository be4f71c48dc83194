using System.Collections.Generic;
using UnityEngine;

// Plays Animator states by hash and calls back when a state passes a normalized time.
public class MecanimControl : MonoBehaviour
{
	// chaTroll_Controller states used by the ogres
	public static class Animations
	{
		public const int ENEMY_IDLE = (int)chaTroll_Controller.Base_Layer.Idle;
		public const int ENEMY_ROAM = (int)chaTroll_Controller.Base_Layer.Walk;
		public const int ENEMY_RUN = (int)chaTroll_Controller.Base_Layer.Run;
		public const int ENEMY_ATTACK = (int)chaTroll_Controller.Base_Layer.Attack;
		public const int ENEMY_HURT = (int)chaTroll_Controller.Base_Layer.Hurt;
		public const int HURT_CHARGE = (int)chaTroll_Controller.Base_Layer.HurtCharged;
		public const int ENEMY_DIE = (int)chaTroll_Controller.Base_Layer.Death;
	}

	// A callback at a normalized time of a state
	private class AnimEvent
	{
		public int m_StateHash;
		public float m_Time;
		public int m_Type;
		public System.Action<int> m_Callback;
		public bool m_Once;

		// what the event saw at the last check
		public bool m_Seen;
		public int m_LastState;
		public float m_LastTime;
	}

	public Animator m_Anim;

	private List<AnimEvent> m_Events = new List<AnimEvent>();

	// counts the SetTarget calls (a callback may change the state)
	private int m_TargetCount;

	public void SetTarget(int _StateHash)
	{
		m_Anim.Play(_StateHash);
		m_TargetCount++;

		// the state's events count from its new start
		for (int i = 0; i < m_Events.Count; i++)
		{
			if (m_Events[i].m_StateHash == _StateHash)
				m_Events[i].m_Seen = false;
		}
	}

	public int GetCurrentState()
	{
		return m_Anim.GetCurrentAnimatorStateInfo(0).nameHash;
	}

	// Calls _Callback(_Type) when the state passes _NormalizedTime; once: forget it after
	public void AddEvent(int _StateHash, float _NormalizedTime, int _Type, System.Action<int> _Callback, bool _Once = true)
	{
		if (_Callback == null)
			return;

		// the same event twice would fire twice
		for (int i = 0; i < m_Events.Count; i++)
		{
			AnimEvent other = m_Events[i];
			if (other.m_StateHash == _StateHash && other.m_Time == _NormalizedTime && other.m_Type == _Type
				&& other.m_Once == _Once && other.m_Callback.Equals(_Callback))
			{
				return;
			}
		}

		AnimEvent animEvent = new AnimEvent();
		animEvent.m_StateHash = _StateHash;
		animEvent.m_Time = _NormalizedTime;
		animEvent.m_Type = _Type;
		animEvent.m_Callback = _Callback;
		animEvent.m_Once = _Once;
		m_Events.Add(animEvent);
	}

	void Update()
	{
		if (m_Anim == null || m_Events.Count == 0)
			return;

		AnimatorStateInfo info = m_Anim.GetCurrentAnimatorStateInfo(0);
		int state = info.nameHash;
		float now = info.normalizedTime % 1f;	// the time in this round: normalizedTime counts the rounds in its whole part

		int targetCount = m_TargetCount;

		// callbacks may add or remove events
		AnimEvent[] events = m_Events.ToArray();
		for (int i = 0; i < events.Length; i++)
		{
			AnimEvent animEvent = events[i];
			if (!m_Events.Contains(animEvent))
				continue;

			// a callback played another state: look again
			if (targetCount != m_TargetCount)
			{
				targetCount = m_TargetCount;
				info = m_Anim.GetCurrentAnimatorStateInfo(0);
				state = info.nameHash;
				now = info.normalizedTime % 1f;
			}

			bool fire = false;
			if (state == animEvent.m_StateHash)
			{
				if (!animEvent.m_Seen || animEvent.m_LastState != state)
				{
					// (re)entered: played again, or another state before
					fire = now >= animEvent.m_Time;
				}
				else if (now < animEvent.m_LastTime)
				{
					// looped: the end of the last round or the start of this one
					fire = animEvent.m_LastTime < animEvent.m_Time || now >= animEvent.m_Time;
				}
				else
				{
					fire = animEvent.m_LastTime < animEvent.m_Time && animEvent.m_Time <= now;
				}
			}

			animEvent.m_Seen = true;
			animEvent.m_LastState = state;
			animEvent.m_LastTime = now;

			if (fire)
			{
				if (animEvent.m_Once)
					m_Events.Remove(animEvent);
				animEvent.m_Callback(animEvent.m_Type);
			}
		}
	}
}
