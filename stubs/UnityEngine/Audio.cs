// Stands in for the Unity engine's AudioClip and AudioSource: nothing is heard, playing lasts clip.length on the virtual clock.
using System;

namespace UnityEngine
{
	public sealed class AudioClip : Object
	{
		float m_length;
		AudioClip() { }
		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
		{
			// Only the name and the length in seconds are kept; the channel count, stream flag and
			// sample data are dropped, unlike Unity's clip.
			return new AudioClip { name = name, m_length = (float)lengthSamples / frequency };
		}
		public float length { get { return m_length; } }
	}

	public sealed class AudioSource : Behaviour
	{
		AudioClip m_clip;
		float m_volume = 1f;
		bool m_loop;
		[NonSerialized] double m_playStart = -1;

		public AudioClip clip { get { return m_clip; } set { m_clip = value; } }
		public float volume { get { return m_volume; } set { m_volume = Mathf.Clamp01(value); } }
		public bool loop { get { return m_loop; } set { m_loop = value; } }
		public bool isPlaying
		{
			get { return m_playStart >= 0 && m_clip != null && isActiveAndEnabled && (m_loop || Host.s_time - m_playStart < m_clip.length); }
		}
		public void Play() { m_playStart = m_clip != null && isActiveAndEnabled ? Host.s_time : -1; }
		public void Stop() { m_playStart = -1; }
	}
}
