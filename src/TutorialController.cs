using UnityEngine;

/// <summary>
/// Tutorial messages, one child per step (31 steps, 0 to 30). On a first play it runs the game's
/// tutorial: the game moves on from the marked-gem steps 0 and 4 and the free tap at 10,
/// tutorialBoard from the burst steps 8 and 15 and the tap45 step 16; next() moves past the other
/// steps. Opened again from the menu it only pages through the messages.
/// </summary>
public class TutorialController : MonoBehaviour {
	public GameObject gameObj;
	public GameObject[] messages;
	private game gameData;
	private bool playing;
	private int step;

	void Awake () {
		gameData = gameObj.GetComponent<game> ();
		if (PlayerPrefs.GetInt ("totorialFlg") != 1) {
			playing = true;
			gameData.setTutorial (true);
			gameData.tutorialState = 0;
		}
	}

	void OnEnable () {
		if (!playing) {
			step = 0;
		}
		show ();
	}

	// Not a first play: the object hides until the menu opens it.
	void Start () {
		if (!playing) {
			gameObject.SetActive (false);
		}
	}

	void Update () {
		if (playing && gameData.tutorialState != step) {
			step = gameData.tutorialState;
			show ();
		}
	}

	private void show () {
		for (int i = 0; i < messages.Length; i++) {
			messages[i].SetActive (i == step);
		}
	}

	public void next () {
		if (playing && (step == 0 || step == 4 || step == 8 || step == 15 || step == 16)) {
			return;
		}
		step++;
		if (step >= messages.Length) {
			finish ();
			return;
		}
		if (playing) {
			gameData.tutorialState = step;
		}
		show ();
	}

	public void finish () {
		playing = false;
		gameData.setTutorial (false);
		PlayerPrefs.SetInt ("totorialFlg", 1);
		PlayerPrefs.Save ();
		gameData.pauseAllData (false);
		gameObject.SetActive (false);
	}
}
