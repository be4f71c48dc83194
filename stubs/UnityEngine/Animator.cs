// Stand-in for Unity's Animator and AnimatorStateInfo: only the members the game calls, plus the host's default state; every state lasts 1 s.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public struct AnimatorStateInfo
	{
		public int nameHash;
		public float normalizedTime;
	}

	public class Animator : Behaviour
	{
		[SerializeField] int m_DefaultState;

		// Runtime state, made fresh in each copy.
		[NonSerialized] bool m_Played;
		[NonSerialized] int m_State;
		[NonSerialized] float m_Time;	// time in the state, already multiplied by speed; every state lasts 1 s
		[NonSerialized] float m_Speed = 1f;
		[NonSerialized] Dictionary<string, float> m_Floats = new Dictionary<string, float>();
		[NonSerialized] Dictionary<string, bool> m_Bools = new Dictionary<string, bool>();

		// Host: the state it is in at first (0 unless set).
		public int defaultState
		{
			get { return m_DefaultState; }
			set { m_DefaultState = value; }
		}

		public float speed
		{
			get { return m_Speed; }
			set { m_Speed = value; }
		}

		// Switches to the state from its start (also when it is the current state).
		public void Play(int stateNameHash, int layer = -1, float normalizedTime = 0f)
		{
			m_Played = true;
			m_State = stateNameHash;
			m_Time = normalizedTime;
		}

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
		{
			int state = m_Played ? m_State : m_DefaultState;
			return new AnimatorStateInfo { nameHash = state, normalizedTime = m_Time };
		}

		public void SetFloat(string name, float value) { m_Floats[name] = value; }

		public void SetBool(string name, bool value) { m_Bools[name] = value; }

		protected internal override void OnEngineTick(float deltaTime, float unscaledDeltaTime)
		{
			m_Time += deltaTime * m_Speed;
		}
	}
}
