/*
 * Plays a scripted scene frame by frame: characters react, the camera shakes while a monster
 * rises, a character slides in and attacks, the monster shakes and sinks, and a win screen with a
 * next button appears. Update advances an integer state, and most steps wait on stepTimer, which
 * transitions reset to 0. shakeCamera and shakeMonster share shakingCount, timer and bombCnt, so
 * the monster shake starts from whatever state the camera shake left behind.
 */
using UnityEngine;

public class ToStage2 : MonoBehaviour {

	public GameObject[] characters;
	Animator[] animators;
	
	int state = 0;
	float stepTimer = 0;

	public GameObject cam;
	SoundController sc;

	BgmController bgm;
	
	public GameObject seObject;

	bakuhaSE bakuha;
	
	public GameObject monster;
	Animator monsterAnim;
	
	public GameObject shadow;
	
	public GameObject Miya;
	public GameObject MiyaIdle;
	Animator MiyaIdleAnim;
	
	public GameObject MiyaAttack;
	Animator miyaAttackAnim;
	
	public GameObject nakama;
	
	LongButtonAnim buttonAnim;
	
	public GameObject nextButton;
	
	public GameObject monsterDamage;
	Animator monsterDamageAnim;
	
	int shakingCount = 0;
	
	float timer = 0.51f;
	float waitingTime = 0.5f;
	int bombCnt = 0;
	
	bool flg = false;
	bool flg2 = false;
	bool flg3 = false;
	// Use this for initialization
	void Awake () {
		// The sound controller persists across scenes: the first scene that needs it creates it
		// from the prefab and keeps it alive, and later scenes find it by name.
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
		// Each character needs a child named "chara" with an Animator; animators shares indices
		// with characters, and Update uses indices 0 to 4.
		for( i=0; i<len; i++){
			GameObject aa = characters[i].transform.FindChild("chara").gameObject;
			animators[i] = aa.GetComponent<Animator>();
		}
		
		bakuha = seObject.GetComponent<bakuhaSE>();
		
		miyaAttackAnim = MiyaAttack.GetComponent<Animator>();
		monsterDamageAnim = monsterDamage.GetComponent<Animator>();
		monsterAnim = monster.GetComponent<Animator>();
		
		GameObject mm = MiyaIdle.transform.FindChild("yellow_idle01").gameObject;
		MiyaIdleAnim = mm.GetComponent<Animator>();
	}
	
	/// <summary>
	/// Because timer starts above waitingTime, stepping begins on the first call. Each step moves
	/// the camera to the opposite side of x = 0 with amplitude shakingCount times 0.005, then
	/// decrements the count: from 100 the first step goes to -0.5 if x starts at 0, shrinking to
	/// 0.005. The explosion sound plays on every twelfth step. At 0 timer resets, and later calls
	/// only pin x to 0 and return true.
	/// </summary>
	bool shakeCamera(){
		Vector3 position = cam.transform.position;
		bool isShaked = false;
		if(shakingCount > 0){
			if(timer > waitingTime){
				if(bombCnt % 12 == 0){
					bakuha.play("bogan");
				}
				bombCnt++;
				float neko = shakingCount;
				neko *= 0.005f;
				if(position.x < 0){
					position.x = neko;	
				}else{
					position.x = -neko;	
				}
				shakingCount--;
				if(shakingCount <= 0){
					timer = 0;
				}
			}
			timer += Time.deltaTime;

		} else {
			isShaked = true;
			position.x = 0.0f;
		}
		cam.transform.position = position;
		return isShaked;
	}
	/// <summary>
	/// This never decrements shakingCount or resets timer. With shakingCount 10, the monster flips
	/// between x = 0.05 and -0.05 on every frame once timer passes waitingTime, which is about 0.5
	/// seconds into state 4.
	/// </summary>
	bool shakeMonster(){
		Vector3 position = monster.transform.position;
		bool isShaked = false;
			if(timer > waitingTime){
				if(bombCnt % 12 == 0){
					bakuha.play("bogan");
				}
				bombCnt++;
				float neko = shakingCount;
				neko *= 0.005f;
				if(position.x < 0){
					position.x = neko;	
				}else{
					position.x = -neko;	
				}
			}
			timer += Time.deltaTime;

		monster.transform.position = position;
		return isShaked;
	}
	
	// Update is called once per frame
	void Update () {
		
		
		stepTimer += Time.deltaTime;
		switch(state){
			case 0:
				if(stepTimer >= 2.0f){
					state = 1;
					stepTimer = 0;
					
					shakingCount = 100;
					characters[0].SetActive(false);
					characters[1].SetActive(false);
					
					characters[2].SetActive(true);
					characters[3].SetActive(true);
					
					animators[2].Play("bikkuri");
					animators[3].Play("bikkuri");
					
					
					bgm.StopBgm();

				}
				
				break;
			case 1:
				if(stepTimer >= 1.5f && !flg){
					flg = true;
					animators[2].Play("what");
					animators[3].Play("what");
					
					Vector3 position = shadow.transform.position;
					position.y -= 0.22f;
					shadow.transform.position = position;
					
				}
				
				shakeCamera();
				// The puzzle music waits until the camera shake has finished and nothing is
				// playing, because state 0 stopped the music.
				if(shakingCount == 0 && !bgm.getIsPlaying()){
					bgm.setBgm("puzzle");
					bgm.playBgm();
				}
				Vector3 pos =  monster.transform.position;
				// The monster rises 0.01 per frame, so the duration depends on frame rate.
				if(pos.y < 2.0f){
					pos.y += 0.01f;
					monster.transform.position = pos;
				} else {
					state = 12;
					
					Miya.SetActive(true);
					
					stepTimer = 0;
				}
				break;
			
			case 12:
				
				Vector3 moveMiya = Miya.transform.position;
				moveMiya.x -= 0.02f;	
				
				Miya.transform.position = moveMiya;
				
				if(moveMiya.x < 1.2f){
					state = 2;
					Miya.SetActive(false);
					MiyaIdle.SetActive(true);
					stepTimer = 0;
				}
				break;
				
			case 2:
				if(stepTimer >= 0.3f){
					state = 3;
					
					MiyaIdleAnim.Play("chara_punch");
					miyaAttackAnim.Play("scope_in");
					
					stepTimer = 0;
				}
				break;
			case 3:
				// flg2 makes the first sound play only once, 0.8 seconds in. At 1.5 seconds the
				// hit lands, and shakingCount is set to 10 for shakeMonster.
				if(!flg2 && stepTimer > 0.8f ){
					bakuha.play("attackSound4");
					flg2 = true;
				}
				if(stepTimer >= 1.5f){
					bakuha.play("attackSound2");
					monsterDamageAnim.Play("damage02");
					
					state = 4;
					stepTimer = 0;
					
					monsterAnim.Play("damage");
					shakingCount = 10;
				}
				break;
			case 4:
				shakeMonster();
				
				if(stepTimer >= 1.0f){
					
					state = 5;
				}
				break;
			case 5:
				
				shakeMonster();
				Vector3 pos2 =  monster.transform.position;
				if(pos2.y > -1.0f){
					pos2.y -= 0.01f;
					monster.transform.position = pos2;
				} else {
					state = 7;
				}
				break;
			case 7:
				
				// State 7 runs for a single frame to set up the win screen, then hands off to
				// state 8.
				characters[0].SetActive(true);
				characters[2].SetActive(false);
				characters[3].SetActive(false);
				characters[4].SetActive(true);
				
				shadow.SetActive(false);
				bakuha.play("win");
				
				bgm.StopBgm();
				
				nextButton.SetActive(true);
				state = 8;
				stepTimer = 0;
				nakama.SetActive(true);
				
				break;
			case 8:
				
				// flg3 restarts the win music once, two seconds after the win screen appears.
				if(stepTimer >= 2.0f && !flg3){
					flg3 = true;
					bgm.setBgm("winBgm");
					bgm.playBgm();
				}
				
				break;
		}
		
		
		// A press on a "toGame" collider with a LongButtonAnim is remembered in buttonAnim. A
		// release over a "toGame" collider ends that animation, saves shownOpening as 2 and loads
		// enemyList. The statements after LoadLevel still run in this call, and a missing adOff
		// key reads as 0, so the interstitial shows by default.
		if(Input.GetMouseButtonDown (0) || Input.GetMouseButtonUp(0)){
			Vector3 mousePosition = Camera.main.ScreenToWorldPoint(Input.mousePosition);
			Collider2D col = Physics2D.OverlapPoint (mousePosition);
			if (col) {
				GameObject currentObj = col.transform.gameObject;
				LongButtonAnim action = currentObj.GetComponent<LongButtonAnim>();
				if (Input.GetMouseButtonDown(0)) {
					if (action != null && currentObj.tag == "toGame") {
						action.clickSound(currentObj.tag);
						buttonAnim = action;
						sc.playSe("tap");
					}
				} else if (Input.GetMouseButtonUp(0) && currentObj.tag == "toGame") {
					if (buttonAnim != null) {
						buttonAnim.endAction();
					}
					PlayerPrefs.SetInt("shownOpening",2);
					PlayerPrefs.Save();
					Application.LoadLevel( "enemyList" );
					
					int adOff = PlayerPrefs.GetInt("adOff");
					if(adOff == 0){
						NendAdInterstitial.Instance.Show();
					}
				}
			}
		}
	}
}
