/*
 * Builds the stage-select screen. Awake makes sure a persistent SoundController is playing the
 * "main" theme. Start fills 20 monster slots from the stored progress, stars prizes not yet owned,
 * and shows a notice when saveDataExist is 1.
 */
using UnityEngine;
using System;

public class enemyList : MonoBehaviour {
	
	public GameObject[] monsters;
	public GameObject scrollView;
	public GameObject mainThema;
	public GameObject notice;
	
	private GameObject cam;
	
	private SoundController sc;
	private BgmController bgm;
	
	
	void Awake () {
		
		cam = GameObject.Find("Camera");
		mainThema = GameObject.Find("SoundController");
		
		// If no SoundController has survived from an earlier scene, one is made from the prefab,
		// named so later Find calls locate it, and kept across loads.
		if(mainThema == null){
			GameObject prefab = Resources.Load("Prefabs/SoundController") as GameObject;
			mainThema = Instantiate(prefab, new Vector3(0,0,-10), Quaternion.identity) as GameObject;
			mainThema.name = "SoundController";
			DontDestroyOnLoad(mainThema);
			
			sc = mainThema.GetComponent<SoundController>();
			bgm = sc.bgmController;
		}else{
			sc = mainThema.GetComponent<SoundController>();
			bgm = sc.bgmController;
			//現在流れているテーマがinGameだったら止める
			bgm.setBgm("main");
			if(bgm.currentBgmName != "main"){
				bgm.StopBgm();
			}
		}
		
		if(!bgm.getIsPlaying()){
			bgm.playBgm();
		}
		
	}
	// Use this for initialization
	void Start () {
		
		Sprite[] charas = Resources.LoadAll<Sprite>("monsters");
		int currentStage = PlayerPrefs.GetInt("currentStageNumber");
		
		GameObject star = GameObject.Find("star");
		for(int i = 0;i < 20;i++){
			// Slots up to and including currentStageNumber are unlocked, with sprite i+1 and click
			// number i; locked slots get -1.
			if(currentStage >= i){
				UI2DSprite c = monsters[i].GetComponent<UI2DSprite>();
				c.sprite2D = Array.Find<Sprite>(
					charas,
					delegate(Sprite sprite) {
						return sprite.name.Equals((i + 1).ToString());
					}
				);
				monsterClick click = monsters[i].GetComponent<monsterClick>();
				click.num = i;
				
				int j;
				int tmpN = 0;
				for(j=0;j<3;j++){
					// Stage i holds prizes 3i to 3i+2, split as on the reward screen; stage 2
					// checks keys 6, 7 and 8, which are chara2i1, chara3i1 and chara0i2.
					int key = i * 2 + i + j;
					int charaId = key % 4;
					float tmp = (float)key / (float)4;
					int itemId = (int)Mathf.Floor(tmp);
					if(PlayerPrefs.GetInt("chara"+charaId+"i"+itemId) == 0){
						Vector3 comVector = monsters[i].transform.position;
						// Stars sit at x offsets -0.1, 0 and +0.1 for the first, second and third
						// missing prize, are parented to the slot and are scaled to 2.
						comVector.x -= 0.1f + (tmpN * -0.1f);
						comVector.y += 0.11f;
						GameObject st = Instantiate(star,comVector,Quaternion.identity) as GameObject;
						st.transform.parent = monsters[i].transform;
						Vector3 scaleVector = st.transform.localScale;
						scaleVector.x = 2f;
						scaleVector.y = 2f;
						scaleVector.z = 2f;
						st.transform.localScale = scaleVector;
						tmpN++;
					}
				}
			}else{
				monsterClick click = monsters[i].GetComponent<monsterClick>();
				click.num = -1;
			}
			
		}
		
		//セーブデータ未保存のアラート表示
		int exist = PlayerPrefs.GetInt("saveDataExist");
		if(exist == 1){
			notice.SetActive(true);
		}
		
	}
	
}
