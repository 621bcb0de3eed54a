/*
 * Plays a scripted opening scene as a state machine that advances one step per frame in Update,
 * with stepTimer measuring seconds since it was last reset. Awake makes sure a persistent sound
 * controller exists, starts the main music and caches the character animators that setAnimation
 * later drives. The states in turn shake the camera, drop bombs, slide characters across and swap
 * the active stage objects. When an object named "ending2" exists at start, the sequence leaves
 * the main path after state 4. In every state, holding a "toGame" button drives its
 * LongButtonAnim, and when that finishes the scene saves preferences and loads "loading".
 */
using UnityEngine;

public class Opning : MonoBehaviour
{
		GameObject mainThema;
		BgmController bgm;
		public GameObject cam;
		public GameObject[] characters;
		Animator[] characterAnims;
		public GameObject seObject;
		LongButtonAnim buttonAnim;
		SoundController sc;
		GameObject bombNew;
		public GameObject[] stage;
		int shownOpening;
		bakuhaSE bakuha;
		GameObject ending2;
		public GameObject credit;
		public GameObject robot;
		/// <summary>
		/// Starts at -1, so the first Update only moves to state 0.
		/// </summary>
		int state = -1;
		/// <summary>
		/// Starts above waitingTime (0.51 &gt; 0.5), so the first shake step runs on the first call
		/// without a wait.
		/// </summary>
		float timer = 0.51f;
		float waitingTime = 0.5f;
		float stepTimer = 0;
		int shakingCount;
		int bombCnt = 0;

		int bombTime = 0;
	
		// Use this for initialization
		void Awake ()
		{
				// Reuses a SoundController left over from an earlier scene; otherwise it creates
				// one from the prefab and keeps it across scene loads so later scenes find it by
				// name.
				mainThema = GameObject.Find ("SoundController");

				if (mainThema == null) {
						GameObject prefab = Resources.Load ("Prefabs/SoundController") as GameObject;
						mainThema = Instantiate (prefab, new Vector3 (0, 0, -10), Quaternion.identity) as GameObject;
						mainThema.name = "SoundController";
						DontDestroyOnLoad (mainThema);
				}
				sc = mainThema.GetComponent<SoundController> ();
				bgm = sc.bgmController;
				bgm.setBgm ("main");
				// Music already playing from a previous scene carries on instead of restarting.
				if (!bgm.getIsPlaying ()) {
						bgm.playBgm ();
				}
		
		
		
				int num = characters.Length;
				characterAnims = new Animator[num];
				// Only indices 0–5 get animators, and 4 and 5 take the Animator of their "chara"
				// child, so setAnimation must stay within 0–5.
				for (int i=0; i<num; i++) {
						if (i > 5) {
								continue;
						}
						if ((i == 4) || (i == 5)) {
								GameObject image = characters [i].transform.FindChild ("chara").gameObject;
								characterAnims [i] = image.GetComponent<Animator> ();
						} else {
								characterAnims [i] = characters [i].GetComponent<Animator> ();
						}
				}
				bombNew = Resources.Load ("Prefabs/bombNew") as GameObject;
				bakuha = seObject.GetComponent<bakuhaSE> ();
				stage [0].SetActive (true);
				shownOpening = PlayerPrefs.GetInt ("shownOpening");
				ending2 = GameObject.Find ("ending2");
		}
		
		/// <summary>
		/// Flips the camera x between +shakingCount*0.005 and -shakingCount*0.005, so the swing
		/// shrinks from 0.3 at a count of 60 to 0.005 at 1. timer is reset only when the count
		/// reaches 0, so after the first step one step runs every frame. Returns true once the
		/// count is used up, and then recentres x to 0.
		/// </summary>
		bool shakeCamera ()
		{
				Vector3 pos = cam.transform.position;
				bool isFinish = false;
				if (shakingCount > 0) {
			
						if (timer > waitingTime) {
				
								if ((bombCnt % 12) == 0) {
										bakuha.play ("bogan");
								}
								bombCnt++;
								float num = shakingCount;
								num *= 0.005f;
								if (pos.x < 0) {
					
										pos.x = num;
								} else {
										pos.x = -num;
								}
								shakingCount--;
								if (shakingCount <= 0) {
										timer = 0;
								}
						}
						timer += Time.deltaTime;
				} else {
				
						isFinish = true;
						pos.x = 0;
				}
				cam.transform.position = pos;
				return isFinish;
		}
		
		void createBomb ()
		{
				// Spawns a bomb on every 80th call, including the first (bombTime 0). The integer
				// Range gives x of 0, 1 or 2, and y is 3.0–4.9.
				if ((bombTime % 80) == 0) {
						float x = Random.Range (0, 3);
						float y = Random.Range (30, 50) / 10.0f;
						GameObject obj = Instantiate (bombNew, new Vector3 (x, y, 0), Quaternion.identity) as GameObject;
						bakuha.play ("bogan");
				}
				bombTime++;
		}
		
		/// <summary>
		/// endCnt is exclusive: (2, 4) plays the animation on characters 2 and 3.
		/// </summary>
		void setAnimation (int startCnt, int endCnt, string animName)
		{
				for (int i=startCnt; i<endCnt; i++) {
						characterAnims [i].Play (animName);
				}
		}
		
		/// <summary>
		/// Returns the object hit by a downward ray from the tap point, but only when a collider
		/// lies under that point; otherwise returns null.
		/// </summary>
		GameObject checkTap ()
		{
				Vector2 clickPos = Camera.main.ScreenToWorldPoint (Input.mousePosition);
				Collider2D col = Physics2D.OverlapPoint (clickPos);
				if (col) {
						var hit = Physics2D.Raycast (clickPos, -Vector2.up);
						if (hit) {
								return hit.collider.gameObject;
						}
				}
				return null;
		}
		
		void Update ()
		{
				stepTimer += Time.deltaTime;
				switch (state) {
				case -1:
						state = 0;
						break;
				case 0:
						// stepTimer was not reset before this state, so the 3 seconds count from
						// the first frame.
						if (stepTimer >= 3) {
				
								state = 1;
								shakingCount = 60;
								setAnimation (0, 2, "bikkuri");
								bgm.StopBgm ();
						}
						break;
				case 1:
						if (shakeCamera ()) {
								state = 2;
								setAnimation (0, 2, "what");
								stepTimer = 0;
						}
						break;
				case 2:
						if (stepTimer >= 3) {
								stage [1].SetActive (true);
								stage [0].SetActive (false);
								state = 3;
								createBomb ();
						}
						break;
				// Characters 2 and 3 move 0.05 units right per frame, and the change of state
				// depends only on character 3 passing x = -0.5.
				case 3:
						createBomb ();
						for (int cnt=2; cnt<4; cnt++) {
								Vector3 pos = characters [cnt].transform.position;
								pos.x += 0.05f;
								characters [cnt].transform.position = pos;
								if (cnt == 3) {
										if (pos.x > -0.5f) {
												state = 4;
												for (int i=2; i<4; i++) {
														setAnimation (2, 4, "stop");
														stepTimer = 0;
												}
										}
								}
						}
						break;
				case 4:
						createBomb ();
						if (stepTimer >= 2) {
								// On the normal path both characters play "ok"; otherwise
								// character 2 is mirrored through scale x = -1 and the sequence
								// moves to state 9.
								if (ending2 == null) {
										setAnimation (2, 4, "ok");
										state = 5;
										stepTimer = 0;
								} else {
										Vector3 pos = characters [2].transform.localScale;
										pos.x = -1;
										characters [2].transform.localScale = pos;
										state = 9;
										stepTimer = 0;
								}
						}
						break;
				case 5:
						createBomb ();
						if (stepTimer >= 1) {
								setAnimation (2, 4, "run");
				
								state = 6;
						}
						break;
				case 6:
						createBomb ();
						for (int cnt=2; cnt<4; cnt++) {
								Vector3 pos = characters [cnt].transform.position;
								pos.x += 0.05f;
								characters [cnt].transform.position = pos;
								if (cnt == 3) {
										if (pos.x > 3.8f) {
												state = 7;
												stage [1].SetActive (false);
												stage [2].SetActive (true);
										}
								}
						}
						break;
				case 7:
						// finCnt goes down once for each of characters 4 and 5 that is still
						// moving, so it stays 2 only after both have reached their x limits (-2.7
						// and -1.9). Each one that has arrived is hidden and replaced by character
						// 6 or 7.
						int finCnt = 2;
						for (int cnt=4; cnt<6; cnt++) {
								Vector3 pos = characters [cnt].transform.position;
								if (cnt == 4) {
										if (pos.x < -2.7f) {
												pos.x += 0.05f;
												characters [cnt].transform.position = pos;
												finCnt--;
										} else {
												characters [4].SetActive (false);
												characters [6].SetActive (true);
										}
								} else if (cnt == 5) {
										if (pos.x < -1.9f) {
												pos.x += 0.05f;
												characters [cnt].transform.position = pos;
												finCnt--;
										} else {
												characters [5].SetActive (false);
												characters [7].SetActive (true);
										}
								}
						}
						if (finCnt == 2) {
								state = 8;
								bgm.setBgm ("puzzle");
								bgm.playBgm ();
								stage [3].SetActive (true);
						}
						break;
				case 9:
						if (stepTimer > 1.5f) {
								setAnimation (2, 4, "musu");
								state = 10;
						}
						break;
				case 10:
						if (stepTimer > 1) {
						}
						break;
	
				case 11:
						// State 11 reacts to a tap on a "credit" collider and state 12 to a tap on
						// a "title" collider.
						if (Input.GetMouseButtonDown (0)) { // if left button pressed...
								
								Vector3 pos = Camera.main.ScreenToWorldPoint (Input.mousePosition);
								Collider2D col = Physics2D.OverlapPoint (pos); 
								if (col) {
										GameObject obj = col.transform.gameObject;
										if (obj.tag == "credit") {
												state = 12;
												credit.SetActive (false);
												robot.SetActive (true);
										}
								}
						}
						break;
				case 12:
						if (Input.GetMouseButtonDown (0)) { // if left button pressed...
								
								Vector3 pos = Camera.main.ScreenToWorldPoint (Input.mousePosition);
								Collider2D col = Physics2D.OverlapPoint (pos); 
								if (col) {
										GameObject obj = col.transform.gameObject;
										if (obj.tag == "title") {
												Application.LoadLevel ("title");
										}
								}
						}
						break;
				}
				// Runs after the switch in every state: a press on "toGame" plays its click sound
				// and stores its animator, and a release over a "toGame" object ends that action.
				if (Input.GetMouseButtonDown (0)) {
						GameObject obj = checkTap ();
						if ((obj != null) && (obj.tag == "toGame")) {
				
								LongButtonAnim anim = obj.GetComponent<LongButtonAnim> ();
								anim.clickSound (obj.tag);
								buttonAnim = anim;
						}
				} else if (Input.GetMouseButtonUp (0)) {
						GameObject obj = checkTap ();
						if ((obj != null) && (obj.tag == "toGame") && (buttonAnim != null)) {
								buttonAnim.endAction ();
						}
				}
		
				// Once the stored button reports finished, the flags that the loading scene reads
				// are saved before the load.
				if (buttonAnim != null) {
						bool isFinish = buttonAnim.checkFinish ();
						if (isFinish) {
								string tag = buttonAnim.tagName;
								if (tag == "toGame") {
										PlayerPrefs.SetInt ("shownOpening", 1);
										PlayerPrefs.SetString ("nextScene", "game");
										PlayerPrefs.SetInt ("stageNumber", 0);
										PlayerPrefs.Save ();
										Application.LoadLevel ("loading");
								}
						}
				}
		}
}
