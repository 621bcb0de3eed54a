/*
 * Plays one-shot sound effects by name, "tap" or "click", unless PlayerPrefs "SEMute" is 1; any
 * other name plays nothing. Awake caches the effect source and the BGM controller.
 */
using UnityEngine;

public class SoundController : MonoBehaviour {
	public GameObject SEObj;
	public GameObject BGMObj;
	public AudioClip tapClip;
	public AudioClip clickClip;
	private AudioSource SE;
	public BgmController bgmController;
	// Use this for initialization
	void Awake () {
		SE = SEObj.GetComponent<AudioSource>();
		bgmController = BGMObj.GetComponent<BgmController>();
	}
	
	public void playSe(string name){
		if (PlayerPrefs.GetInt ("SEMute") == 1){
			return;
		}
		switch (name){
		case "tap":
			SE.PlayOneShot(tapClip);
			break;
		case "click":
			SE.PlayOneShot(clickClip);
			break;
		}
	}
}
