/*
 * A button whose own tag picks the action: "title" returns to the title scene, "true" resumes the
 * saved stage through the loading scene, and "false" discards the saved data and hides the parent
 * dialog.
 */
using UnityEngine;

public class returnTop : MonoBehaviour {
	public string screen;
	private SoundController sc;

	void Start () {
		GameObject audioObject = GameObject.Find ("SoundController");
		sc = audioObject.GetComponent<SoundController> ();
	}
	void OnClick () {
		if (sc != null) {
			sc.playSe("click");
		}
		if (this.tag == "title") {
			Application.LoadLevel ("title");
		} else if (this.tag == "true") {
			PlayerPrefs.SetString ("nextScene", "game");
			PlayerPrefs.SetInt ("stageNumber",  PlayerPrefs.GetInt("saveDataStageNumber"));
			Application.LoadLevel ("loading");
		} else if (this.tag == "false") {
			PlayerPrefs.SetInt ("saveDataExist", 0);
			PlayerPrefs.Save ();
			transform.parent.gameObject.SetActive (false);
		}
	}
}
