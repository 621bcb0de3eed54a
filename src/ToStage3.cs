/*
 * Plays a short win scene driven by an integer state in Update. After two seconds, characters 0 to
 * 2 are swapped for 3 to 5. Character 7 slides left and is replaced by 6, the first set returns,
 * and a win sound and next button appear. In state 6 the first tap release reveals the unlock
 * object, and a release in any other state saves shownOpening as 3 and loads the title or
 * enemyList scene.
 */
using UnityEngine;
using System.Collections;

public class ToStage3 : MonoBehaviour {

	public GameObject[] characters;
	Animator[] animators;
	
	int state = 0;
	float stepTimer = 0;
	
	public GameObject unlock;
	
	SoundController sc;

	BgmController bgm;
	
	public GameObject seObject;

	bakuhaSE bakuha;
	
	public GameObject shadow;
	
	public GameObject bbb;
	Animator miyaAttackAnim;
	
	public GameObject nakama;
	
	LongButtonAnim buttonAnim;
	
	public GameObject nextButton;
	
	
	int shakingCount = 0;
	
	float timer = 0.51f;
	float waitingTime = 0.5f;
	int bombCnt = 0;
	
	bool flg = false;
	bool flg2 = false;
	bool flg3 = false;
	// Use this for initialization
	void Awake () {
		GameObject sco = GameObject.Find("SoundController");
		if(sco == null){
			GameObject ob = Resources.Load("Prefabs/SoundController") as GameObject;
			sco = Instantiate(ob,new Vector3(0,0,-10),Quaternion.identity) as GameObject;
			sco.name = "SoundController";
			DontDestroyOnLoad(sco);
		}
		sc = sco.GetComponent<SoundController>();
		bgm = sc.bgmController;
		bgm.setBgm("winBgm");
		if(!bgm.getIsPlaying()){
			bgm.playBgm();
		}
		
		int i;
		int len = characters.Length;
		
		animators = new Animator[len];
		// Each character needs a child named "chara" with an Animator, and Update uses indices up
		// to 7, so the array needs at least eight entries.
		for( i=0; i<len; i++){
			print(i);
			GameObject aa = characters[i].transform.FindChild("chara").gameObject;
			animators[i] = aa.GetComponent<Animator>();
		}
		
		bakuha = seObject.GetComponent<bakuhaSE>();
	}
	
	/// <summary>
	/// Scales the unlock object to 1 on x and y almost instantly, then has iTween call showButton
	/// on this object.
	/// </summary>
	void showNext(){
		Hashtable hash = new Hashtable();
		hash.Add("x",1);
		hash.Add("y",1);
		hash.Add("time",0.01f);
		hash.Add("oncomplete","showButton");
		hash.Add("easetype",iTween.EaseType.easeInQuad);
		hash.Add("oncompletetarget",gameObject);
		iTween.ScaleTo(unlock,hash);
	}
	
	// Update is called once per frame
	void Update () {
		
		
		stepTimer += Time.deltaTime;
		switch(state){
			case 0:
				if(stepTimer >= 2.0f){
					state = 1;
					
					characters[0].SetActive(false);
					characters[1].SetActive(false);
					characters[2].SetActive(false);
					characters[3].SetActive(true);
					characters[4].SetActive(true);
					characters[5].SetActive(true);
				}
				
				break;
			case 1:
				Vector3 position = characters[7].transform.position;
				position.x -= 0.05f;
				characters[7].transform.position = position;
				// Character 7 moves 0.05 per frame, so timing depends on frame rate. stepTimer is
				// reset on arrival, so state 4 waits one second from that point.
				if(position.x < 0.02f){
					state = 2;
					stepTimer = 0;
				}
				break;
			case 2:
				characters[7].SetActive(false);
				characters[6].SetActive(true);
				
				// No state 3 is used, and state 2 lasts a single frame.
				state = 4;
				
				break;
			
			case 4:
				
				if(stepTimer >= 1.0f){
					characters[0].SetActive(true);
					characters[1].SetActive(true);
					characters[2].SetActive(true);
					characters[3].SetActive(false);
					characters[4].SetActive(false);
					characters[5].SetActive(false);
					state = 5;
				}
				break;
				
			case 5:
				
				bakuha.play("win");
				nextButton.SetActive(true);
				state = 6;
				nakama.SetActive(true);
				break;
			case 6:
			
				break;
			case 7:
			
				break;
		}
		
		
		if(Input.GetMouseButtonDown (0) || Input.GetMouseButtonUp(0)){
			Vector3 mousePosition = Camera.main.ScreenToWorldPoint(Input.mousePosition);
			Collider2D col = Physics2D.OverlapPoint (mousePosition);
			if (col) {
				GameObject currentObj = col.transform.gameObject;
				LongButtonAnim action = currentObj.GetComponent<LongButtonAnim>();
				if (Input.GetMouseButtonDown(0)) {
					if (action != null) {
						action.clickSound(currentObj.tag);
						buttonAnim = action;
						sc.playSe("tap");
					}
				} else if (Input.GetMouseButtonUp(0)) {
					if (buttonAnim != null) {
						buttonAnim.endAction();
					}
					if(state == 6){
						showNext();
						state = 7;
						bakuha.play("dispTresure");
					} else {
						PlayerPrefs.SetInt("shownOpening",3);
						PlayerPrefs.Save();
						if(currentObj.tag == "title"){
							Application.LoadLevel("title");
						} else {
							Application.LoadLevel("enemyList");
					
							int adOff = PlayerPrefs.GetInt("adOff");
							// A missing adOff key reads as 0, so the interstitial shows unless
							// adOff was set to a nonzero value.
							if(adOff == 0){
								NendAdInterstitial.Instance.Show();
							}
						}
					}
				}
			}
		}
	}
}
