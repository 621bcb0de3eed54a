/*
 * Drives the in-game menus from one Update loop: the pause board, tutorial, settings, shop, and
 * the paid or free "burst" mode. A press records the tag of the button under the touch and plays
 * its sound; for long buttons it also keeps their LongButtonAnim. The release acts on that
 * recorded tag only if it ends on the collider found at press time. Long-button actions (title,
 * retry, ranking, settings, resume, sharing, tutorial pages) run later, once their animation
 * reports it has finished. Each frame it also credits gems bought through the Google purchase
 * listener and keeps the shop, unavailable and loading boards in step with that listener.
 */
using UnityEngine;
using Parse;
using System.Reflection;
using Prime31;

public class openBord : MonoBehaviour {
	GameObject bakuhaSe;
	bakuhaSE bakuha;
	public GameObject bord;
	public GameObject pause;
	public GameObject burst;
	public GameObject gameObj;
	public GameObject needMore;
	public GameObject burstItems;
	public GameObject puzzleBg;
	public GameObject shopBord;
	public GameObject kakinDame;
	public GameObject burstButton;
	public GameObject tap10;
	public GameObject tap35;
	public GameObject loadingBoard;
	public GameObject settingBoard;
	public GameObject bgmOn;
	public GameObject soundOn;
	public GameObject bgmOff;
	public GameObject soundOff;
	public GameObject FBObj;
	public GameObject TWObj;
	public GameObject ObjectIdObj;
	private TapjoyController tjController;
	private GameSettings gameSettingsData;
	
	public GameObject gemNumberObject;
	public GameObject gemNumberObject2;
	private tk2dTextMesh gemMesh;
	public GameObject Tutorial;
	public TutorialController tutorial;
	public GameObject SkillTutorial;
	private SkillTutorial skillTutorial;
	private game gameData;
	private int gemFor10taps;
	private int gemFor45taps;

	private LongButtonAnim buttonAnim;

	private Animator burstButtonAnim;
	private string pressedTag = string.Empty;
	public GameObject SkillGuide;
	private SkillTips skillTips;

	private PuzzleIABUIManager guiManager;
	private GoogleIABEventListener googleEventListener;

	private BgmController bgm;

	/// <summary>
	/// Looks up shared scene objects by name; the sound controller, tutorial and skill objects are
	/// optional and leave their fields null when absent.
	/// </summary>
	void Awake(){
		DialogManager.Instance.SetLabel("Yes", "No", "Close");

		GameObject seObject = GameObject.Find("se");
		bakuha = seObject.GetComponent<bakuhaSE>();

		GameObject gameSettingsObject = GameObject.Find ("GameSettings");
		gameSettingsData = gameSettingsObject.GetComponent<GameSettings> ();

		gameData = gameObj.GetComponent<game> ();
		burstButtonAnim = burstButton.GetComponent<Animator>();
		GameObject obj = GameObject.Find ("PurchaseObject");
		guiManager = obj.GetComponent<PuzzleIABUIManager> ();
		googleEventListener = obj.GetComponent<GoogleIABEventListener> ();

		GameObject soundController = GameObject.Find ("SoundController");
		if (soundController != null) {
			SoundController sc = soundController.GetComponent<SoundController>();
			bgm = sc.bgmController;
		}

		if(this.Tutorial != null){
			tutorial = this.Tutorial.GetComponent<TutorialController>();
		}

		if(this.SkillTutorial != null){
			skillTutorial = this.SkillTutorial.GetComponent<SkillTutorial>();
		}
		if(SkillGuide != null){
			skillTips = SkillGuide.GetComponent<SkillTips>();
		}
	}

	void tapJoyNgenCallback () {
	}
	private void drawGemNumber () {
		int num = gameSettingsData.getGem ();
		tk2dTextMesh txt;
		txt = gemNumberObject2.GetComponent<tk2dTextMesh>();
		txt.text = num.ToString();
	}

	private void setAdOff(){
		drawGemNumber();
		int adOff = PlayerPrefs.GetInt("adOff");
		if(adOff == 0){

		}
	}

	/// <summary>
	/// Credits the gems the purchase listener reports, zeroes its counter so each purchase is added
	/// once, and redraws the gem count. Runs every frame and again when a board closes.
	/// </summary>
	private void chargeGem(){
		if(googleEventListener.gotGem > 0){
			gameSettingsData.gainGem (googleEventListener.gotGem);
			googleEventListener.gotGem = 0;
			setAdOff ();
		}

	}

	private static PropertyInfo m_systemCopyBufferProperty = null;
	
	/// <summary>
	/// Android only: builds a plain-text ClipData and sets it as the primary clip on the activity's
	/// UI thread.
	/// </summary>
	private void ExportString(string exportData)
	{

		AndroidJavaClass up = new AndroidJavaClass("com.unity3d.player.UnityPlayer");;
		AndroidJavaObject activity = up.GetStatic<AndroidJavaObject>("currentActivity");

		activity.Call ("runOnUiThread", new AndroidJavaRunnable(() => {
			AndroidJavaObject systemService = activity.Call<AndroidJavaObject>("getSystemService", "clipboard");
			AndroidJavaClass clip = new AndroidJavaClass("android.content.ClipData");
			AndroidJavaObject data = clip.CallStatic<AndroidJavaObject>("newPlainText", "simple text", exportData); 
			systemService.Call("setPrimaryClip", data); 
		}));
	}

	/// <summary>
	/// The free burst, used when the gauge is full outside burst: it hides the puzzle background,
	/// shows the burst items and starts burst mode with 10, taking no gems.
	/// </summary>
	private void startBurst(){
		burstButtonAnim.Play("more_off");
		bakuha.play ("fullCharge");
		burstItems.SetActive (true);
		puzzleBg.SetActive (false);
		gameData.setBurstMode (10);
	}

	void Update () {
		// The flags are read once per frame, so the press and release logic see the same state.
		bool burstFlag = gameData.burstFlag;
		bool fullChargeFlag = gameData.fullCharge;

		if (Input.GetMouseButtonDown (0)) {
			pressedTag = string.Empty;
			Vector2 p = Camera.main.ScreenToWorldPoint (Input.mousePosition);
			col2d = Physics2D.OverlapPoint (p);
			if (col2d) {
				// The button object comes from a downward 2D raycast at the touch point, not from
				// the overlap result.
				RaycastHit2D hit2D = Physics2D.Raycast(p, -Vector2.up);
				if(hit2D){
					GameObject btn = hit2D.collider.gameObject;
				
					bool flag = true;

					switch (btn.tag) {
						case "open":
						case "tutorial":
						case "tapjoyNgen":
						case "shop":
						case "tapjoy":
						case "settings":
						case "title":
						case "toRetry":
						case "toRanking":
						case "resume":
						case "tap45":
						case "twitter":
						case "facebook":
						case "skillNext":
						case "tutorialNext":
							// Long buttons play their own click sound and are remembered in
							// buttonAnim; their action waits until the animation finishes.
							LongButtonAnim anim = btn.GetComponent<LongButtonAnim>();
							anim.clickSound(btn.tag);
							buttonAnim = anim;
							if(btn.tag == "tapjoyNgen"){
								tjController = btn.GetComponent<TapjoyController>();

							}
							break;
						case "close":
						case "closeBurst":
							print ("close:start");
							break;
						case "objectId":
							// Copies the saved Parse user id to the clipboard and shows a
							// confirmation dialog.
							string objectId = PlayerPrefs.GetString("userObjectId");
							
							ExportString(objectId);
							
							DialogManager.Instance.ShowSubmitDialog("copy complete", "コピー完了！", result => {});
							break;
						case "burst":
							// During burst, "more_on" shows unless the button is in its disabled
							// "button_none" state; with only a full charge, "button_on" shows.
							if(burstFlag || fullChargeFlag){
								if(burstFlag){
									if(!burstButtonAnim.GetCurrentAnimatorStateInfo(0).IsName("button_none")){
										burstButtonAnim.Play("more_on");
									}
								}else{
									burstButtonAnim.Play("button_on");
								}
							}
							break;
						case "bgmToggle":
							// BGMMute 0 means the music plays; the toggle flips it, swaps the
							// icons, stops or restarts the music and saves.
							if (PlayerPrefs.GetInt("BGMMute") == 0) {
								bgmOn.SetActive (false);
								bgmOff.SetActive (true);
								PlayerPrefs.SetInt("BGMMute", 1);
								bgm.StopBgm();
							} else {
								bgmOn.SetActive (true);
								bgmOff.SetActive (false);
								PlayerPrefs.SetInt ("BGMMute", 0);
								bgm.playBgm();
							}
							PlayerPrefs.Save ();
							break;
						case "soundToggle":
							// SEMute mirrors BGMMute for sound effects and is also written to the
							// bakuha component's mute field.
							if (PlayerPrefs.GetInt("SEMute") == 0) {
								soundOn.SetActive (false);
								soundOff.SetActive (true);
								PlayerPrefs.SetInt("SEMute", 1);
								bakuha.mute = 1;
							} else {
								soundOn.SetActive (true);
								soundOff.SetActive (false);
								PlayerPrefs.SetInt ("SEMute", 0);
								bakuha.mute = 0;
							}
							PlayerPrefs.Save ();
							break;
						case "tutorialSkill":
							skillTutorial.execSkill();
							break;
						default:
							flag = false;
							break;
					}
					// Every recognised tag also plays the shared tap sound; unknown tags still set
					// pressedTag.
					if(flag){
						bakuha.play ("tap");
					}
					pressedTag = btn.tag;
				}
			}
		}
		
		if (Input.GetMouseButtonUp (0)) {
			// Releasing ends the remembered long-button animation, while the burst button returns
			// from its pressed state to the matching released one.
			if(buttonAnim != null && pressedTag != "burst"){
				buttonAnim.endAction();
			}else if(pressedTag == "burst"){
				if(burstButtonAnim.GetCurrentAnimatorStateInfo(0).IsName("more_on")){
					burstButtonAnim.Play("more_off");
				}else if(burstButtonAnim.GetCurrentAnimatorStateInfo(0).IsName("button_on")){
					burstButtonAnim.Play("button_off");
				}
			}
			Vector2 p = Camera.main.ScreenToWorldPoint (Input.mousePosition);
			Collider2D col2d = Physics2D.OverlapPoint (p);
			// Release actions run only when the finger comes up on the collider found at press
			// time.
			if (col2d == this.col2d) {
				RaycastHit2D hit2D = Physics2D.Raycast(p, -Vector2.up);
				if(hit2D){
					if (selected != null) {
						Vector3 pos = selected.transform.position;
						pos.x -= 0.1f;
						selected.transform.position = pos;
						selected = null;
					}
					GameObject btn = hit2D.collider.gameObject;
				
					switch (pressedTag) {
					case "open":
						// The pause board opens only when the game is running, no burst board is
						// shown and touches are enabled.
						if (gameData.endGame) {
							return;		
						}
						if(burst.activeSelf){
							return;
						}
						if (gameData.touchEnable) {
							if(!bord.activeSelf){
								burst.SetActive(false);
								bord.SetActive (true);
								pause.SetActive (true);
								gameData.pauseAllData (true);
							}
						}

						break;
						case "tutorial":
						if (gameData.endGame) {
							return;		
						}
						// An open tutorial (the first play's too) pages on "tutorial" taps
						// through tutorialBoard; it is not opened and paused again.
						if(burst.activeSelf || bord.activeSelf || Tutorial.activeSelf){
							return;
						}
						if (gameData.touchEnable) {
							if(!bord.activeSelf){
								Tutorial.SetActive (true);
								gameData.pauseAllData (true);
							}
						}
						break;
						case "tapjoy":
						if (gameData.endGame) {
							return;		
						}
						// The offers pause only the music, not the game.
						burst.SetActive(false);
						TapjoyPlugin.ShowOffers ();
						gameData.pauseBgm();

						break;
						case "tapjoyNgen":
						if (gameData.endGame) {
							return;		
						}
						gameData.pauseAllData (true);
						// Uses the controller cached when this button was pressed.
						tjController.tapjoyNgen();
						gameData.pauseBgm();

						break;
						case "burst":
						if (gameData.endGame) {
							return;		
						}
						if (!gameData.touchEnable) {
							return;
						}
						// When both flags are equal, the paid board opens: both set offers the
						// 35-tap option, both clear the 10-tap one. A full charge outside burst
						// starts the free burst instead; an ongoing burst without a charge does
						// nothing.
						if((burstFlag && fullChargeFlag) || (!burstFlag && !fullChargeFlag)){
							burst.SetActive(true);
							gameData.pauseAllData (true);
							
							int gem = gameSettingsData.getGem();
							
							gemMesh = gemNumberObject.GetComponent<tk2dTextMesh>();
							gemMesh.text = gem.ToString();
							needMore.SetActive(false);
							if(burstFlag && fullChargeFlag){
								tap10.SetActive(false);
								tap35.SetActive(true);
							}else{
								tap10.SetActive(true);
								tap35.SetActive(false);
							}
						}else if(!gameData.burstFlag){
							startBurst();
						}
						break;
						case "tap45":
						// With both flags clear, 10 taps cost 5 gems; any other state costs 15
						// gems for 35 taps. Example: with 12 gems and a full charge during burst,
						// 15 > 12 shows needMore; with both clear, 5 gems are taken, leaving 7.
						int gemFor = 35;
						int subtraction = 15;
						
						if(!burstFlag && !fullChargeFlag){
							gemFor = 10;
							subtraction = 5;
						}
						
						if(subtraction > gameSettingsData.gem){
							needMore.SetActive(true);
							if(!burstFlag && !fullChargeFlag){
								burstButtonAnim.Play("button_none");
							}else{
								burstButtonAnim.Play("more_off");
							}
						}else{
							if(!burstFlag && !fullChargeFlag){
								burstButtonAnim.Play("more_off");
							}else{
								burstButtonAnim.Play("button_none");
							}
							bakuha.play ("fullCharge");
							
							gameData.pauseAllData (false);
							
							burstItems.SetActive (true);
							puzzleBg.SetActive (false);
							// ゲーム 内課金
							gameSettingsData.reduceGem(subtraction);
							
							gameData.setBurstMode (gemFor);
							burst.SetActive (false);
						}
						break;
						case "closeBurst":
							Debug.Log("closeBurst:end1");
							gameData.pauseAllData (false);
							burst.SetActive (false);
							Debug.Log("closeBurst:end2");
						break;
						case "close":
							Debug.Log("close:end1");
							// Closing the pause or shop board credits pending purchases, resumes
							// the game and resets the time scale to 1.
							chargeGem();
							gameData.pauseAllData(false);
							Time.timeScale = 1;
							shopBord.SetActive (false);
							if(settingBoard != null)
								settingBoard.SetActive (false);
							kakinDame.SetActive (false);
							bord.SetActive (false);
							Debug.Log(bord.activeSelf);
							Debug.Log("close:end2");
						break;
						default:
							// Resume is matched on the released collider's tag, not on pressedTag;
							// the long-button path below also calls resume when its animation
							// ends.
							if (btn.tag == "resume") {
								resume();
							} else if (pressedTag == "shop") {
								if (gameData.endGame) {
									return;		
								}
								// The shop pauses the game, opens the board with the current gem
								// count and hides the burst and pause menus before passing the
								// button to the purchase UI.
								gameData.pauseAllData(true);
								bord.SetActive (true);
								drawGemNumber();
								burst.SetActive (false);
								if (pause != null)
									pause.SetActive (false);

								shopBord.SetActive (true);
								guiManager.tap (btn);
							} else if (pressedTag == "buy1" || pressedTag == "buy2" || pressedTag == "buy3" || pressedTag == "buy4" || pressedTag == "buy5") {
								guiManager.tap (btn);
							}
							break;
					}
				}
				}
			// Cleared after every release so the next press starts fresh.
			pressedTag = string.Empty;
		}
		chargeGem ();
		if (buttonAnim != null) {
			// Each handled tag clears buttonAnim after acting, so its action runs once.
			if (buttonAnim.checkFinish ()) {
				if (buttonAnim.tagName == "title") {
					// Leaving for the title saves the game data and unpauses before the scene
					// loads.
					bgm.StopBgm ();
					gameData.saveGameData();
					gameData.pauseAllData(false);
						
					Application.LoadLevel ("title");
					buttonAnim = null;
				} else if (buttonAnim.tagName == "toRetry") {
					// The pause menu stopped time; it runs again in the next score attack.
					gameData.pauseAllData(false);
					PlayerPrefs.SetString ("nextScene", "scoreAttack");
					Application.LoadLevel ("loading");
					buttonAnim = null;
				} else if (buttonAnim.tagName == "toRanking") {
					Social.ShowLeaderboardUI ();
					buttonAnim = null;
				} else if (buttonAnim.tagName == "settings") {
					// Settings replaces the pause menu and shows the player's object id along with
					// icons for the saved mute flags, where 1 means muted.
					pause.SetActive (false);
					settingBoard.SetActive (true);
					tk2dTextMesh txt = ObjectIdObj.GetComponent<tk2dTextMesh>();
					txt.text = PlayerPrefs.GetString("userObjectId");
					if (PlayerPrefs.GetInt("BGMMute") == 1) {
						bgmOn.SetActive (false);
						bgmOff.SetActive (true);
					} else {
						bgmOn.SetActive (true);
						bgmOff.SetActive (false);
					}
					if (PlayerPrefs.GetInt("SEMute") == 1) {
						soundOn.SetActive (false);
						soundOff.SetActive (true);
					} else {
						soundOn.SetActive (true);
						soundOff.SetActive (false);
					}
					buttonAnim = null;
				} else if (buttonAnim.tagName == "resume") {
					resume();
					buttonAnim = null;
				} else if (buttonAnim.tagName == "facebook") {
					FbController fb = FBObj.GetComponent<FbController>();
					fb.postToFacebook();
					buttonAnim = null;
				}else if (buttonAnim.tagName == "twitter") {
					TwController tw = TWObj.GetComponent<TwController>();
					tw.postToTwitter();
					buttonAnim = null;
				} else if (buttonAnim.tagName == "tutorialNext") {
					tutorial.next();
					buttonAnim = null;
				} else if (buttonAnim.tagName == "skillNext") {
					skillTips.next();
					buttonAnim = null;
				}
			}
		}
		// While the shop is open it follows the purchase listener: when purchases are unavailable
		// the kakinDame board is swapped in, and loadingBoard tracks isLoadingBoardVisible.
		bool pe = googleEventListener.purchaseEnable;
		bool lbv = googleEventListener.isLoadingBoardVisible;
		if (shopBord.activeSelf) {
			if (!pe && shopBord.activeSelf) {
				shopBord.SetActive(false);
				kakinDame.SetActive(true);
			}
			if (lbv && !loadingBoard.activeSelf) {
				loadingBoard.SetActive(true);
			} else if (!lbv && loadingBoard.activeSelf) {
				loadingBoard.SetActive(false);
			}
		}
	}
	/// <summary>
	/// Undoes the pause menu: resumes the game, hides the pause board and re-enables touches.
	/// </summary>
	void resume () {
		gameData.pauseAllData (false);
		pause.SetActive (false);
		bord.SetActive (false);
		gameData.touchEnable = true;
	}
	/// <summary>
	/// The collider under the touch at press time, compared on release.
	/// </summary>
	Collider2D col2d;
	GameObject selected;
}
