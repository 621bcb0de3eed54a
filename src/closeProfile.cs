/*
 * Plays the "tap" sound and hides the profile board when an OnClick message arrives; the
 * SoundController is looked up once in Start.
 */
using UnityEngine;

public class closeProfile : MonoBehaviour {
	
	private bakuhaSE bakuha;
	public GameObject profileBord;
	private SoundController sc;
	
	// Use this for initialization
	void Start () {
		GameObject soundContr = GameObject.Find("SoundController");
		sc = soundContr.GetComponent<SoundController>();
	}
	private void OnClick(){
		sc.playSe("tap");
		profileBord.SetActive(false);
	}
}
