/*
 * On click, plays a tap sound, shows the profile board and calls Characters.showProfile.
 */
using UnityEngine;

public class showProfile : MonoBehaviour {
	private SoundController sc;
	public GameObject charactersObj;
	public GameObject profileBord;
	private Characters characters;
	// Use this for initialization
	void Start () {
		GameObject seObject = GameObject.Find ("SoundController");
		sc = seObject.GetComponent<SoundController> ();
		characters = charactersObj.GetComponent<Characters>();
	}
	
	void OnClick(){
		sc.playSe("tap");
		profileBord.SetActive(true);
		characters.showProfile();
	}
}
