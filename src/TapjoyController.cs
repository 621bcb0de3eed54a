using UnityEngine;

/// <summary>
/// On the "tapjoyNgen" button. openBord pauses the game and its music and calls tapjoyNgen; the
/// game resumes when the full-screen ad closes.
/// </summary>
public class TapjoyController : MonoBehaviour {
	public GameObject gameObj;

	void OnEnable () {
		TapjoyPlugin.OnViewClosed += viewClosed;
	}

	void OnDisable () {
		TapjoyPlugin.OnViewClosed -= viewClosed;
	}

	public void tapjoyNgen () {
		TapjoyPlugin.ShowFullScreenAd ();
	}

	void viewClosed (TapjoyViewType viewType) {
		if (viewType == TapjoyViewType.FULL_SCREEN_AD) {
			gameObj.GetComponent<game> ().pauseAllData (false);
		}
	}
}
