/*
 * Fills in a result panel with the final total damage, eases the panel into place, reports the
 * total to a leaderboard through Unity's Social API, and keeps a local best in PlayerPrefs,
 * flagging a new best on the blinking rank label.
 */
using UnityEngine;
using System.Collections;

public class TimeUp : MonoBehaviour {

	public GameObject scoreObj;
	public GameObject rankObj;
	public GameObject gameObj;
	game g;
	
	tk2dTextMesh score;
	tk2dTextMesh rank;
	
	TouchScreenKeyboard keyboard;
	
	Transform nameText;
	string boardName;
	
	int input = 0;
	int sendScore;
	int blink = 0;

	// Use this for initialization
	void Start () {
		score = scoreObj.GetComponent<tk2dTextMesh>();
		rank = rankObj.GetComponent<tk2dTextMesh>();
		nameText = gameObject.transform.Find("NameText");
		
		g = gameObj.GetComponent<game>();
		// The format groups thousands, so 1234567 shows as 1,234,567.
		score.text = string.Format("{0:#,0}",g.totalDamage);

		Hashtable hash = new Hashtable();
		hash.Add("y",-0.52);
		hash.Add("time",0.3f);
		hash.Add("oncomplete","bound");
		hash.Add("easetype",iTween.EaseType.easeInQuad);
		hash.Add("oncompletetarget",gameObject);
		iTween.MoveTo(gameObject,hash);
		
		boardName = "GAME_CENTER_LEADERBOARD_ID";
		boardName = "GOOGLE_PLAY_LEADERBOARD_ID";
		Social.ReportScore(g.totalDamage, boardName, ProcessSendScore);
		
		int s = PlayerPrefs.GetInt("scoreAttack");
		// GetInt returns 0 for a missing key, so on the first run any positive total counts as a
		// high score; an equal total does not.
		if(s < g.totalDamage){
			rank.text = "HIGH SCORE!!!";
			PlayerPrefs.SetInt("scoreAttack",g.totalDamage);
			PlayerPrefs.Save();
		}
	}
	
	void ProcessSendScore(bool success) {
		if (success) {
		   Debug.Log("OK SEND SCORE");
		} else {
		   Debug.Log("Failed to SEND SCORE");
		   
		}
	}
	
	// Update is called once per frame
	void Update () {
		// Counts frames, not seconds, so the real blink period depends on frame rate.
		blink++;
		if(blink == 30){  //0.5s
			blink = 0;
			if(rankObj.activeSelf == true){
				rankObj.SetActive(false);
			} else {
				rankObj.SetActive(true);
			}
		}
	}
}
