// Stand-in for the Unity engine (UnityEngine 4.x API): AudioSource and AudioClip; plays are recorded, nothing is heard.
using System.Collections.Generic;

namespace UnityEngine
{
	public class AudioClip : Object
	{
		public AudioClip(string name)
		{
			this.name = name;
		}
	}

	// A clip has no length here: a played source plays until it is paused, stopped, given another clip or disabled.
	public class AudioSource : Behaviour
	{
		// Clip names of every Play/PlayOneShot, in order, for the host's show.
		public static List<string> Played = new List<string>();

		AudioClip clipField;
		// As in the engine, giving a playing source another clip stops it.
		public AudioClip clip
		{
			get { return clipField; }
			set { if (value != clipField) playing = false; clipField = value; }
		}
		public float volume = 1f;
		public float time;

		[System.NonSerialized] bool playing;

		public bool isPlaying
		{
			get { return playing; }
		}

		public void Play()
		{
			if (clip == null) return;
			Played.Add(clip.name);
			playing = true;
		}

		public void Pause()
		{
			playing = false;
		}

		public void Stop()
		{
			playing = false;
		}

		public void PlayOneShot(AudioClip clip)
		{
			if (clip == null) return;
			Played.Add(clip.name);
		}

		internal override void EngineDisabled()
		{
			Stop();
		}
	}
}
