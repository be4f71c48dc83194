// Stand-in for Unity's legacy Animation, AnimationState and AnimationClip: only the members the game calls, plus host setters.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class AnimationClip : Object
	{
		public float length { get; set; }

		public AnimationClip() {}

		public AnimationClip(string name, float length)
		{
			this.name = name;
			this.length = length;
		}
	}

	public sealed class AnimationState
	{
		public AnimationClip clip { get; }
		public string name { get { return clip.name; } }
		public float length { get { return clip.length; } }
		public float speed = 1f;
		public float time;

		internal AnimationState(AnimationClip clip) { this.clip = clip; }
	}

	public class Animation : Behaviour, IEnumerable
	{
		// Serialized so that Instantiate copies the clips.
		[Serializable]
		class ClipData
		{
			public string name;
			public float length;
		}

		[SerializeField] List<ClipData> m_Clips = new List<ClipData>();
		[SerializeField] string m_DefaultClip;

		// Runtime state, made fresh in each copy.
		[NonSerialized] Dictionary<string, AnimationState> m_States = new Dictionary<string, AnimationState>();
		[NonSerialized] AnimationState m_Playing;

		// Host: adds (or resizes) a named clip; the first one becomes the default clip if there is none.
		public void AddClip(string name, float length)
		{
			ClipData data = m_Clips.Find(c => c.name == name);
			if (data == null)
			{
				data = new ClipData { name = name };
				m_Clips.Add(data);
			}
			data.length = length;
			AnimationState state;
			if (m_States.TryGetValue(name, out state))
				state.clip.length = length;
			if (m_DefaultClip == null)
				m_DefaultClip = name;
		}

		// The default clip, played by Play().
		public AnimationClip clip
		{
			get { return m_DefaultClip == null ? null : GetState(m_DefaultClip).clip; }
			set
			{
				if (value == null) { m_DefaultClip = null; return; }
				AddClip(value.name, value.length);
				m_DefaultClip = value.name;
			}
		}

		public bool isPlaying
		{
			get { return m_Playing != null && m_Playing.time < m_Playing.length; }
		}

		// Host: name of the clip playing, else null.
		public string playingClip
		{
			get { return isPlaying ? m_Playing.name : null; }
		}

		public bool Play()
		{
			return Play(m_DefaultClip ?? "");
		}

		// Starts the clip from the beginning, unless it is already playing; an unknown clip lasts 1 s.
		public bool Play(string animation)
		{
			AnimationState state = GetState(animation);
			if (state != m_Playing || !isPlaying)
				state.time = 0f;
			m_Playing = state;
			return true;
		}

		public IEnumerator GetEnumerator()
		{
			foreach (ClipData data in m_Clips)
				yield return GetState(data.name);
		}

		AnimationState GetState(string name)
		{
			AnimationState state;
			if (!m_States.TryGetValue(name, out state))
			{
				ClipData data = m_Clips.Find(c => c.name == name);
				state = new AnimationState(new AnimationClip(name, data != null ? data.length : 1f));
				m_States[name] = state;
			}
			return state;
		}

		protected internal override void OnEngineTick(float deltaTime, float unscaledDeltaTime)
		{
			if (isPlaying)
				m_Playing.time = Mathf.Min(m_Playing.time + deltaTime * m_Playing.speed, m_Playing.length);
		}
	}
}
