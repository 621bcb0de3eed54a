/*
 * Teaches each of four skills once. PlayerPrefs keys "skillTutorialls" plus an index record which
 * tutorials are done, and Start enables only those skills. Update finds the first untaught
 * character whose bar is full while the game allows the skill, pauses the game, places the overlay
 * for that index and stops checking. execSkill marks that skill done, hides the overlay, resumes
 * and fires the skill.
 */
using UnityEngine;

public class SkillTutorial : MonoBehaviour {
	public GameObject go;
	private game gameData;
	public GameObject settings;
	private CharacterStatus s;
	private GameSettings g;
	public GameObject wipe;
	public GameObject tapObj;
	public GameObject[] texts;

	private int skillId;
	private bool stopFlag = false;

	/// <summary>
	/// One entry per skill, set to 1 once its tutorial is done. g.charaCount must not exceed this
	/// length of 4.
	/// </summary>
	private int[] skills = new int[4];

	// Use this for initialization
	void Start () {
		s = settings.GetComponent<CharacterStatus>();
		g = settings.GetComponent<GameSettings>();
		gameData = go.GetComponent<game>();
		
		for(int i = 0; i < 4; i++){
			skills[i] = PlayerPrefs.GetInt("skillTutorialls" + i);
			bool flg = true;
			if(skills[i] == 0){
				flg = false;
			}
			gameData.setCanSkill(i, flg);
		}
	}

	public void execSkill() {
		skills[skillId] = 1;
		gameData.setCanSkill(skillId, true);
		PlayerPrefs.SetInt("skillTutorialls" + skillId, 1);
		PlayerPrefs.Save();
		wipe.SetActive(false);
		tapObj.SetActive(false);
		stopFlag = false;

		string sp;

		switch(skillId){
		case 1:
			sp = "blue_idle_01";
			break;
		case 2:
			sp = "yellow_idle01";
			break;
		case 3:
			sp = "green_idle_01";
			break;
		default:
			sp = "pink_idle_01";
			break;
		}
		texts[skillId].SetActive(false);
		gameData.pauseAllData(false);
		gameData.execSkill(sp);
	}
	
	// Update is called once per frame
	void Update () {
		if(stopFlag){
			return;
		}
		for(int i = 0; i < g.charaCount; i++){
			if(skills[i] == 0){
				
				Vector3 v = s.bars[i].transform.localScale;
				// A bar counts as full once its x scale reaches 1.
				if(v.x >= 1 && gameData.checkCanSkill(i) == true && gameData.skillNow() == true){
					skillId = i;
					wipe.SetActive(true);
					texts[i].SetActive(true);
					gameData.pauseAllData(true);
					tapObj.SetActive(true);
					stopFlag = true;
					// x places the wipe, y and yy place the tap marker, and xi = -1 mirrors the
					// wipe for indexes 2 and 3.
					float x = -0.33f;
					float xi = 1;
					float y = 0;
					float yy = 0;
					
					switch(i){
					case 1:
						x = 0.45f;
						y = -0.94f;
						yy = 2.25f;
						break;
						
					case 2:
						xi = -1;
						x = 0.45f;
						y = 2.70f;
						yy = 2.25f;
						break;
						
					case 3:
						xi = -1;
						x = -0.53f;
						y = 2.04f;
						yy = 2.25f;
						break;
						
					default:
						x = -0.33f;
						y = -2.09f;
						yy = 2.25f;
						break;
					}
					
					Vector3 tv = wipe.transform.localScale;
					tv.x = xi;
					wipe.transform.localScale = tv;
					
					Vector3 Tapv = tapObj.transform.position;
					Tapv.x = y;
					Tapv.y = yy;
					tapObj.transform.position = Tapv;
					
					Vector3 wTbv = wipe.transform.position;
					wTbv.x = x;
					wipe.transform.position = wTbv;
					// Stops at the first match, so only one tutorial opens at a time.
					break;
				}
			}
		}
	}
}
