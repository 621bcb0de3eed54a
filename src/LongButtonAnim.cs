using UnityEngine;

/// <summary>
/// Press-and-release button: "push" plays on the press, "release" on the release, and the caller
/// acts once "release" has played to its end.
/// </summary>
public class LongButtonAnim : MonoBehaviour {
	public string tagName;
	private bool released;

	public void clickSound(string tag){
		tagName = tag;
		released = false;
		GameObject so = GameObject.Find("SoundController");
		if (so != null) {
			so.GetComponent<SoundController>().playSe("click");
		}
		GetComponent<Animator>().Play("push");
	}

	public void endAction(){
		released = true;
		GetComponent<Animator>().Play("release");
	}

	public bool checkFinish(){
		AnimatorStateInfo info = GetComponent<Animator>().GetCurrentAnimatorStateInfo(0);
		return released && info.IsName("release") && info.normalizedTime >= 1;
	}
}
