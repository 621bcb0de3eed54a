using UnityEngine;

/// <summary>
/// Shares the current stage on Twitter through the tweet page, with FbController's text and link.
/// </summary>
public class TwController : MonoBehaviour {
	private string url = "http://bit.ly/12HS2k8";

	public void postToTwitter(){
		int stageId = PlayerPrefs.GetInt("stageNumber");
		string text = "Piko^2 Sprite stage " + stageId + " [iOS & Androidようゲーム]だらだらパズル・Pico^2 Spritesであそぼう！！ ";
		Application.OpenURL("https://twitter.com/intent/tweet?text=" + System.Uri.EscapeDataString(text + url));
	}
}
