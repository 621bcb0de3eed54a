/*
 * Switches the reward panel between its reward and present titles and writes the matching message
 * into the child "rewardMessage". present shows the present title, and the other three methods
 * show the reward title.
 */
using UnityEngine;

public class Rewards : MonoBehaviour {

	public GameObject rewardTitle;
	public GameObject presentTitle;

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {	
	}
	
	void setTk2d(string txt){
		// FindChild gives null for a missing child, and reading .gameObject on that null then
		// throws.
		GameObject message = gameObject.transform.FindChild("rewardMessage").gameObject;
		tk2dTextMesh mesh = (tk2dTextMesh)message.GetComponent<tk2dTextMesh>();
		mesh.text = txt;
	}
	
	void present(){
		rewardTitle.SetActive(false);
		presentTitle.SetActive(true);
		setTk2d("じぜんとうろくの\nプレゼントコードを\nにゅうりょくしてね");
	}
	
	void facebook(){
		rewardTitle.SetActive(true);
		presentTitle.SetActive(false);
		setTk2d("Facebook に とうこう");
	}
	
	void twitter(){
		rewardTitle.SetActive(true);
		presentTitle.SetActive(false);
		setTk2d("Twitter に とうこう");
	}
	
	void dailyBonus(){
		rewardTitle.SetActive(true);
		presentTitle.SetActive(false);
		setTk2d("デイリーボーナス！");
	}
}
