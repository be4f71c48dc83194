using System.Collections.Generic;
using UnityEngine;

// Plays the sound events through AudioSources: one child object with an AudioSource per event.
public class FabricManager : Singleton<FabricManager>
{
	public enum SoundType
	{
		music,
		sfx,
		sfx_in,
	}

	// The sound of one event
	public class AudioComponent
	{
		public FabricManagerID.SoundEvent m_Event;
		public SoundType m_Type;
		public AudioSource AudioSource;
	}

	// muted types, indexed by SoundType
	public bool[] m_TypeMute = new bool[3];

	// how long a stinger plays before the music after it
	public float m_StingerLength = 2f;

	private float[] m_TypeVolume = new float[] { 1f, 1f, 1f };

	private Dictionary<FabricManagerID.SoundEvent, AudioComponent> m_Components = new Dictionary<FabricManagerID.SoundEvent, AudioComponent>();

	private FabricManagerID.SoundEvent m_CurrentMusic = FabricManagerID.SoundEvent.NONE;
	private FabricManagerID.SoundEvent m_MusicAfterStinger = FabricManagerID.SoundEvent.NONE;
	private bool m_MusicLowPass;

	// The music last played (NONE when none)
	public FabricManagerID.SoundEvent CurrentMusic
	{
		get { return m_CurrentMusic; }
	}

	public float GetVolume(SoundType _Type)
	{
		return m_TypeVolume[(int)_Type];
	}

	// mus_ events are music, UI_ events are interface sounds, the others are sfx
	private static SoundType GetSoundType(FabricManagerID.SoundEvent _Event)
	{
		string name = _Event.ToString();
		if (name.StartsWith("mus_"))
			return SoundType.music;
		if (name.StartsWith("UI_"))
			return SoundType.sfx_in;
		return SoundType.sfx;
	}

	// The event's sound, made on first use
	public AudioComponent GetAudioComponent(FabricManagerID.SoundEvent _Event)
	{
		AudioComponent component;
		if (m_Components.TryGetValue(_Event, out component) && component.AudioSource != null)
			return component;

		GameObject go = new GameObject(_Event.ToString());
		go.transform.parent = transform;

		component = new AudioComponent();
		component.m_Event = _Event;
		component.m_Type = GetSoundType(_Event);
		component.AudioSource = go.AddComponent<AudioSource>();
		component.AudioSource.mute = m_TypeMute[(int)component.m_Type];
		component.AudioSource.volume = m_TypeVolume[(int)component.m_Type];
		m_Components[_Event] = component;
		return component;
	}

	public void PlaySFX_2D(FabricManagerID.SoundEvent _Event)
	{
		Play(_Event);
	}

	// No position: the sound plays as 2D
	public void PlaySFX_3D(FabricManagerID.SoundEvent _Event, GameObject _GameObject)
	{
		Play(_Event);
	}

	public void StopSFX_2D(FabricManagerID.SoundEvent _Event)
	{
		Stop(_Event);
	}

	public void StopSFX_3D(FabricManagerID.SoundEvent _Event, GameObject _GameObject)
	{
		Stop(_Event);
	}

	// One music at a time
	public void PlayMusic(FabricManagerID.SoundEvent _Event)
	{
		// a music asked for replaces the one waiting after a stinger
		CancelInvoke("PlayMusicAfterStinger");
		m_MusicAfterStinger = FabricManagerID.SoundEvent.NONE;

		StartMusic(_Event);
	}

	// Stops the music, plays the sting, then the music after it (unless NONE)
	public void PlayStinger(FabricManagerID.SoundEvent _Sting, FabricManagerID.SoundEvent _MusicAfter)
	{
		CancelInvoke("PlayMusicAfterStinger");
		StopMusic();
		Play(_Sting);

		m_MusicAfterStinger = _MusicAfter;
		Invoke("PlayMusicAfterStinger", m_StingerLength);
	}

	public void MuteByType(SoundType _Type, bool _Mute)
	{
		m_TypeMute[(int)_Type] = _Mute;
		foreach (AudioComponent component in m_Components.Values)
		{
			if (component.m_Type == _Type && component.AudioSource != null)
				component.AudioSource.mute = _Mute;
		}
	}

	public void AjustVolumeByType(SoundType _Type, float _Volume, bool _Unused)
	{
		m_TypeVolume[(int)_Type] = _Volume;
		foreach (AudioComponent component in m_Components.Values)
		{
			if (component.m_Type == _Type && component.AudioSource != null)
				component.AudioSource.volume = _Volume;
		}
	}

	public void StopSoundType(SoundType _Type)
	{
		foreach (AudioComponent component in m_Components.Values)
		{
			if (component.m_Type == _Type && component.AudioSource != null)
				component.AudioSource.Stop();
		}
		if (_Type == SoundType.music)
			m_CurrentMusic = FabricManagerID.SoundEvent.NONE;
	}

	public void EnableMusicLowPassFilter(bool _Enable)
	{
		m_MusicLowPass = _Enable;
	}

	private void PlayMusicAfterStinger()
	{
		FabricManagerID.SoundEvent music = m_MusicAfterStinger;
		m_MusicAfterStinger = FabricManagerID.SoundEvent.NONE;
		if (music != FabricManagerID.SoundEvent.NONE)
		{
			StartMusic(music);
		}
	}

	private void StartMusic(FabricManagerID.SoundEvent _Event)
	{
		StopMusic();
		if (_Event == FabricManagerID.SoundEvent.NONE)
			return;
		Play(_Event);
		m_CurrentMusic = _Event;
	}

	private void StopMusic()
	{
		if (m_CurrentMusic != FabricManagerID.SoundEvent.NONE)
		{
			Stop(m_CurrentMusic);
			m_CurrentMusic = FabricManagerID.SoundEvent.NONE;
		}
	}

	private void Play(FabricManagerID.SoundEvent _Event)
	{
		if (_Event == FabricManagerID.SoundEvent.NONE)
			return;
		GetAudioComponent(_Event).AudioSource.Play();
	}

	private void Stop(FabricManagerID.SoundEvent _Event)
	{
		AudioComponent component;
		if (m_Components.TryGetValue(_Event, out component) && component.AudioSource != null)
			component.AudioSource.Stop();
	}
}
