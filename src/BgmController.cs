/*
 * Plays background music through the first AudioSource on this object. setBgm picks one of four
 * clips by key, and playBgm starts it unless the stored mute setting is nonzero. The other methods
 * pass pause, stop, volume, seek and playing-state straight to that source, so setBgm should come
 * before playBgm to load a clip.
 */
using UnityEngine;

public class BgmController : MonoBehaviour {
	public AudioClip mainThema;
	public AudioClip puzzle;
	public AudioClip lastBattle;
	public AudioClip winBgm;

	public string currentBgmName = string.Empty;
	private AudioSource[] sources;
	private AudioSource source;

	void Awake() {
		sources = gameObject.GetComponents<AudioSource>();
		// Only the first AudioSource is used, so the object needs at least one or this indexing
		// throws.
		source = sources[0];
	}


	public void setBgm(string name){
		// Repeating the current key returns before the clip is reassigned, so playback is not
		// disturbed; an unknown key still updates currentBgmName but leaves the clip unchanged.
		if (currentBgmName == name) {
			return;
		}
		currentBgmName = name;
		switch (name) {
		case "main":
			source.clip = mainThema;
			break;
		case "puzzle":
			source.clip = puzzle;
			break;
		case "lastBattle":
			source.clip = lastBattle;
			break;
		case "winBgm":
			source.clip = winBgm;
			break;
		}
	}

	public void playBgm(){
		// GetInt returns 0 for a missing key, so music plays by default and any nonzero value
		// suppresses it.
		if (PlayerPrefs.GetInt("BGMMute") == 0) {
			source.Play ();
		}
	}

	public void pauseBgm(){
		source.Pause ();
	}

	public void StopBgm(){
		source.Stop ();
	}

	public float getVolume(){
		return source.volume;
	}

	public void setVolume(float v){
		source.volume = v;
	}

	public void setTime(float t){
		source.time = t;
	}

	public bool getIsPlaying(){
		return source.isPlaying;
	}

}
