/*
 * Runs only on stage 0 (stage number 0 or unset) and destroys itself otherwise. Once totalDamage
 * passes 300, it pauses the game and shows its panels a single time. next then resumes the game,
 * refills the first two skill bars and removes the tip.
 */
using UnityEngine;

public class SkillTips : MonoBehaviour {
	private game g;
	private bool flg = false;
	private GameObject panels;

	void Start () {
		if (PlayerPrefs.GetInt ("currentStageNumber") != 0) {
			enabled = false;
			Object.Destroy(gameObject);
			return;
		}

		GameObject obj = GameObject.Find("GameObject");
		g = obj.GetComponent<game>();
		panels = gameObject.transform.FindChild("panels").gameObject;
	}
	
	void Update () {
		if (!flg && g.totalDamage > 300) {
			flg = true;
			g.pauseAllData(true);
			panels.SetActive(true);
		}
	}
	
	public void next(){
		g.pauseAllData(false);
		for (int i=0;i<2;i++){
			g.status.bars[i].transform.localScale = new Vector3(1,1,0);
		}

		Object.Destroy(gameObject);
	}
}
