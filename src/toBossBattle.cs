/*
 * Plays a scripted scene through a state machine in Update. It fades the BGM to zero and swaps to
 * the fighting character set, then flashes two backgrounds 15 times. Next it shakes the camera
 * with explosion sounds, starts the last-battle BGM and raises the monster. Finally it waits for a
 * tap that saves progress and loads the loading scene with stage 17. Awake finds or creates a
 * persistent SoundController and caches animators for four character pairs. stepTimer is shared by
 * every state and reset on transitions, while timer and shakingCount belong to the camera shake.
 */
using UnityEngine;

public class toBossBattle : MonoBehaviour {
	private SoundController sc;
	private BgmController bgm;
	public GameObject[] characters;
	public GameObject[] charactersWin;
	private Animator[] characterAnims;
	private Animator[] characterAnimsWin;
	public GameObject cam;
	public GameObject seObject;
	private bakuhaSE bakuha;
	public GameObject monster;
	public GameObject nextBtn;
	public GameObject[] bg;
	/// <summary>
	/// Starts at 0.51, above waitingTime, and only grows while shaking, so a shake step runs on
	/// every frame of state 2.
	/// </summary>
	private float timer=0.51f;
	private int shakingCount;
	private float waitingTime=0.5f;
	private int bombCnt=0;
	private LongButtonAnim buttonAnim;
	/// <summary>
	/// Current step of the sequence: 0 fade, 1 background flash, 2 shake, 3 monster rise, 4 wait
	/// for tap.
	/// </summary>
	private int state=0;
	private float stepTimer;
	/// <summary>
	/// Counts background toggles in state 1; 15 toggles at 0.2 s each take about 3 s.
	/// </summary>
	private int case1Cnt=0;

	void Awake(){

		GameObject soundObj=GameObject.Find( "SoundController" );


		// When no SoundController survives from an earlier scene, the prefab is instantiated,
		// named and kept across loads, so later scenes can find it by name.
		if( soundObj==null ){
			GameObject scObj = (GameObject)Instantiate(
				                   Resources.Load( "Prefabs/SoundController" ),
				                   new Vector3( 0f, 0f, -10.0f ),
				                   Quaternion.identity );
			soundObj = scObj as GameObject;
			soundObj.name="SoundController";
			DontDestroyOnLoad( soundObj );
		}

		SoundController scData=soundObj.GetComponent<SoundController>();
		bgm=scData.bgmController;

		// The code assumes exactly four characters; both public arrays need at least four entries.
		// The win set starts visible and the fight set hidden until the fade ends.
		characterAnims=new Animator[4];
		characterAnimsWin=new Animator[4];
		for(int i=0;i<4;i++){
			characterAnims[i]=characters[i].GetComponent<Animator>();
			characters[i].SetActive(false);
			characterAnimsWin[i]=charactersWin[i].GetComponent<Animator>();
			charactersWin[i].SetActive(true);
		}

		bakuha=seObject.GetComponent<bakuhaSE>();

	}

	/// <summary>
	/// Each step flips the camera x to the opposite side of zero with amplitude shakingCount*0.005,
	/// so the shake shrinks linearly: with 100 steps the first offset is -0.5, then +0.495, and so
	/// on. It returns true only once shakingCount is 0, when it recentres x.
	/// </summary>
	private bool shakeCamera(){
		Vector3 wk=cam.transform.position;
		bool flag=false;
		if( shakingCount>0 ){
			if( timer>waitingTime ){
				// bombCnt starts at 0, so the sound plays on the first step and then every 12th
				// step: 9 times over 100 steps (0, 12, …, 96).
				if(bombCnt%12==0){
					bakuha.play("bogan");
				}
				bombCnt++;
				float cameraPosX=(float)shakingCount;
				cameraPosX*=0.005f;
				if( wk.x<0 ){
					wk.x=cameraPosX;
				}else{
					wk.x=-cameraPosX;
				}
				shakingCount--;
				if(shakingCount<=0){
					timer=0f;
				}
			}
			timer+=Time.deltaTime;
		}else{
			flag=true;
			wk.x=0;
		}
		cam.transform.position=wk;
		return flag;

	}

	/// <summary>
	/// Applies the same alternating offset to the monster, scaled by the current shakingCount. It
	/// never decrements that count and always returns false.
	/// </summary>
	private bool shakeMonster(){
		Vector3 wk=monster.transform.position;
		bool flag=false;

		if( timer>waitingTime ){
			bombCnt++;
			float cameraPosX=(float)shakingCount;
			cameraPosX*=0.005f;
			if( wk.x<0 ){
				wk.x=cameraPosX;
			}else{
				wk.x=-cameraPosX;
			}
		}
		timer+=Time.deltaTime;

	
		monster.transform.position=wk;
		return flag;
		
	}

	void Update(){
		// Accumulates on every frame in every state; each transition resets it to time the next
		// step.
		stepTimer+=Time.deltaTime;
		switch(state){
		case 0:
			float v=bgm.getVolume();
			// Lowers the volume by 1 per second of frame time; for example, starting at 1 the fade
			// lasts about one second.
			bgm.setVolume(v-1f*Time.deltaTime);
			if( bgm.getVolume()<=0f ){
				state=1;
				stepTimer=0f;
				bgm.StopBgm();
				for(int i=0;i<4;i++){
					characters[i].SetActive(true);
					charactersWin[i].SetActive(false);
				}
			}
			//bgmーend

			break;
		case 1:
			// Swaps the two backgrounds every 0.2 s, counting each swap.
			if( stepTimer>0.2f ){
				stepTimer=0f;
				case1Cnt++;
				if( bg[0].activeSelf ){
					bg[0].SetActive(false);
					bg[1].SetActive(true);
				}else{
					bg[0].SetActive(true);
					bg[1].SetActive(false);
				}
			}
			// After 15 swaps, starts a 100-step camera shake.
			if( case1Cnt==15){
				state=2;
				shakingCount=100;
			}

			break;
		case 2:

			if( shakeCamera() ){
				state=3;
				// The volume is restored to 1 because state 0 left it at zero before the new BGM
				// plays.
				bgm.setVolume(1f);
				bgm.setBgm("lastBattle");
				stepTimer=0f;
				bgm.playBgm();
				for(int i=0;i<4;i++){
					characters[i].SetActive(true);
					characterAnims[i].Play("fight");
					charactersWin[i].SetActive(false);
				}
			}

			break;
		case 3:
			// Waits 1.5 s after the BGM starts, then raises the monster 0.01 per frame until y
			// reaches 1.9, so the rise speed depends on frame rate.
			if( stepTimer>1.5f){
				Vector3 worldMonsterPos;
				worldMonsterPos=monster.transform.position;
				worldMonsterPos.y+=0.01f;
				monster.transform.position=worldMonsterPos;

				if( worldMonsterPos.y>=1.9f ){
					state=4;
					nextBtn.SetActive(true);
				}
			}

			break;
		case 4:

			if( Input.GetMouseButtonDown(0) || Input.GetMouseButtonUp(0) ){

				Vector2 wp=Camera.main.ScreenToWorldPoint(Input.mousePosition);
				Collider2D col=Physics2D.OverlapPoint(wp);
				
				if( col ){
					GameObject wkObj=col.transform.gameObject;
					LongButtonAnim buttonScript=wkObj.GetComponent<LongButtonAnim>();
					// A press remembers the touched button so the release can end its animation.
					if( Input.GetMouseButtonDown (0) ){
						if( buttonScript!=null){
							buttonScript.clickSound(wkObj.tag);
							buttonAnim=buttonScript;
						}
					}else if( Input.GetMouseButtonUp (0) ){

						if( buttonAnim!=null ){
							buttonAnim.endAction();
						}

						PlayerPrefs.SetInt("shownOpening",4);
						PlayerPrefs.Save();

						PlayerPrefs.SetString("nextScene","game");
						PlayerPrefs.SetInt("stageNumber",17);
						Application.LoadLevel("loading");


					}
				}
			}





			break;
		default:
			break;
		}

	}
}
