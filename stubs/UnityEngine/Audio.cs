// Stand-in for the Unity engine (UnityEngine 4.x API): AudioSource and AudioClip; plays are recorded, nothing is heard.
using System.Collections.Generic;

namespace UnityEngine
{
	public class AudioClip : Object
	{
		// 0 means "no length known": a clip played on a source then plays until stopped.
		public float length;

		public AudioClip(string name)
		{
			this.name = name;
		}
	}

	public class AudioSource : Behaviour
	{
		// Clip names of every Play/PlayOneShot, in order, for the host's show.
		public static List<string> Played = new List<string>();

		AudioClip clipField;
		// As in the engine, giving a playing source another clip stops it.
		public AudioClip clip
		{
			get { return clipField; }
			set { if (value != clipField) { playing = false; paused = false; position = 0f; } clipField = value; }
		}
		public float volume = 1f;
		public bool loop;

		[System.NonSerialized] bool playing;
		[System.NonSerialized] bool paused;
		[System.NonSerialized] float position;
		[System.NonSerialized] float oneShotLeft;

		const float Frame = 1f / 60f;

		public bool isPlaying
		{
			get { return playing || oneShotLeft > 0f; }
		}

		public float time
		{
			get { return position; }
			set { position = value < 0f ? 0f : value; }
		}

		public void Play()
		{
			if (clip == null) return;
			Played.Add(clip.name);
			// After Pause, Play carries on from where it stopped.
			if (!paused) position = 0f;
			paused = false;
			playing = true;
		}

		public void Pause()
		{
			if (playing) paused = true;
			playing = false;
		}

		public void Stop()
		{
			playing = false;
			paused = false;
			position = 0f;
			oneShotLeft = 0f;
		}

		public void PlayOneShot(AudioClip clip)
		{
			if (clip == null) return;
			Played.Add(clip.name);
			if (clip.length > oneShotLeft) oneShotLeft = clip.length;
		}

		internal override void EngineAnimate()
		{
			if (oneShotLeft > 0f) oneShotLeft -= Frame;
			if (!playing) return;
			position += Frame;
			if (clip != null && clip.length > 0f && position >= clip.length)
			{
				if (loop) position -= clip.length;
				else { playing = false; position = 0f; }
			}
		}

		internal override void EngineDisabled()
		{
			Stop();
		}
	}
}
