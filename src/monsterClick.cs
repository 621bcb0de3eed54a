/*
 * A stage button: when clicked with a non-negative num it plays a tap sound, saves num as the
 * stage and loads the game through the loading scene.
 */
using UnityEngine;

public class monsterClick : MonoBehaviour {

	public int num;
	private SoundController sc;

	void Start(){
		GameObject audioObject = GameObject.Find ("SoundController");
		sc = audioObject.GetComponent<SoundController> ();
	}
	void OnClick(){
		if (num < 0) {
			return;		
		}
		sc.playSe("tap");
		PlayerPrefs.SetString ("nextScene", "game");
		PlayerPrefs.SetInt ("stageNumber", num);
		Application.LoadLevel ("loading");
	}
}
