/*
 * Handles taps during the tutorial. A press advances tutorial messages, starts a skip button's
 * click, updates the burst button animation and plays a tap sound. A release either opens the
 * burst purchase panel or starts burst mode, with each step gated on gameData.tutorialState. Both
 * press and release check for a collider at the point and then take the object hit by a downward
 * raycast, whose tag decides the action. A skip press stores its button in buttonAnim, and once
 * that animation reports finished the tutorial is ended.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Reflection;

public class tutorialBoard : MonoBehaviour {
	private GameObject bakuhaSe;
	private bakuhaSE bakuha;
	public GameObject bord;
	public GameObject pause;
	public GameObject burst;
	public GameObject gameObj;
	public GameObject needMore;
	public GameObject burstItems;
	public GameObject puzzleBg;
	public GameObject burstButton;
	public GameObject tap10;
	public GameObject tap35;
	public GameObject loadingBoard;
	public GameObject settingBoard;
	public GameObject bgmOn;
	public GameObject soundOn;
	public GameObject bgmOff;
	public GameObject soundOff;
	public GameObject tutorialMessage;
	private GameSettings gameSettingsData;
	public GameObject gemNumberObject;
	public GameObject gemNumberObject2;
	private tk2dTextMesh gemMesh;
	private TutorialController tutorialController;

	public GameObject SkillTutorial;
	private SkillTutorial skillTutorial;

	private game gameData;

	private int gemFor10taps;
	private int gemFor45taps;
	
	private LongButtonAnim buttonAnim;
	private Animator burstButtonAnim;

	public GameObject SkillGuide;
	private SkillTips skillTips;

	private PuzzleIABUIManager guiManager;
	private GoogleIABEventListener googleEventListener;
	private BgmController bgm;
	private GameObject selected;
	private static Dictionary<string, int> jr;
	private static PropertyInfo m_systemCopyBufferProperty = null;

	/// <summary>
	/// The "se" and GameSettings objects must exist in the scene; SoundController is optional, and
	/// bgm stays null without it.
	/// </summary>
	void Awake(){
		GameObject seObj=GameObject.Find("se");
		bakuha=seObj.GetComponent<bakuhaSE>();

		GameObject gameSettings=GameObject.Find( "GameSettings" );
		gameSettingsData=gameSettings.GetComponent<GameSettings>();

		gameData=gameObj.GetComponent<game>();

		burstButtonAnim=burstButton.GetComponent<Animator>();

		GameObject purchaseObj = GameObject.Find("PurchaseObject");

		GameObject soundObj=GameObject.Find( "SoundController" );
		
		if( soundObj!=null ){
			SoundController soundController=soundObj.GetComponent<SoundController>();
			bgm=soundController.bgmController;
		}
		tutorialController=tutorialMessage.GetComponent<TutorialController>();
	}
	
	/// <summary>
	/// Uses a local text mesh on the second gem display, separate from the gemMesh field used by
	/// the purchase panel.
	/// </summary>
	void drawGemNumber(){
		int allGem=gameSettingsData.getGem();
		tk2dTextMesh gemMesh=gemNumberObject2.GetComponent<tk2dTextMesh>();
		gemMesh.text=allGem.ToString();		
	}
	
	void Update(){

		// The flags are read once per frame, so the press and release branches judge the burst
		// state by the same values even after setBurstMode runs.
		bool wBurstFlag=gameData.burstFlag;
		bool wFullCharge=gameData.fullCharge;

		if( Input.GetMouseButtonDown (0) ){
			
			// 座標（2次元）取得
			Vector2 wp =(Vector2)Camera.main.ScreenToWorldPoint(Input.mousePosition);
			
			Collider2D col = Physics2D.OverlapPoint (wp);
			
			if (col) {
				
				// The tag comes from the raycast hit, not from col.
				RaycastHit2D hit = Physics2D.Raycast (wp, -Vector2.up);
				if (hit) {
					GameObject wkObj = hit.collider.transform.gameObject;
					bool sound=true;
					if (wkObj.tag == "tutorial") {
						tutorialController.next ();
					}
					
					if( wkObj.tag == "skip" ){
						LongButtonAnim buttonScript=wkObj.GetComponent<LongButtonAnim>();
						buttonScript.clickSound(wkObj.tag);
						buttonAnim=buttonScript;
					}

					
					switch (wkObj.tag) {
					case "burst":  //バースト 10回押し以外無効
						// Burst presses count only at tutorialState 8 or 15. Otherwise return
						// leaves Update entirely, skipping the release handling and the buttonAnim
						// check for this frame.
						if( gameData.tutorialState!=8 && gameData.tutorialState!=15){
							return;
						}
						
						// Neither flag set leaves the animation alone. Full charge without burst
						// plays button_on. During burst, more_on plays unless button_none is
						// already showing.
						if( !wBurstFlag && !wFullCharge){
							
						}else if( !wBurstFlag ){
							burstButtonAnim.Play("button_on");
							
						}else{
							if( !burstButtonAnim.GetCurrentAnimatorStateInfo(0).IsName("button_none")){
								burstButtonAnim.Play("more_on");
							}
						}
						
						break;
					// Only these tags and burst keep the tap sound; skip and any other tag fall to
					// default and stay silent here, since skip plays its own click.
					case "tutorial":  //メニューは全部有効
					case "tap45":
						break;  
					default:
						sound=false;
						break;
					}
					
					if( sound ){
						bakuha.play("tap");
					}
					
					
				}
				
			}
			
		}


		if (Input.GetMouseButtonUp (0)) {
			
			Vector2 wp =(Vector2)Camera.main.ScreenToWorldPoint(Input.mousePosition);

			Collider2D col = Physics2D.OverlapPoint (wp);
			if (col) {
				
				RaycastHit2D hit = Physics2D.Raycast (wp, -Vector2.up);
				if (hit) {

					// When selected is set, any release moves it back 0.1 on x and clears it.
					if( selected!=null ){
						Vector3 selectedPos=selected.transform.position;
						selectedPos.x-=0.1f;
						selected.transform.position=selectedPos;
						selected=null;
					}
					
					GameObject wkObj = hit.collider.transform.gameObject;
					if( wkObj.tag=="burst" ){
						// The same tutorial-state gate applies, plus endGame and touchEnable.
						// tutorialState advances only after all of these pass, so 8 becomes 9 and
						// 15 becomes 16.
						if( gameData.tutorialState!=8 && gameData.tutorialState!=15){
							return;
						}
						
						if(gameData.endGame){
							return;
						}
						if( !gameData.touchEnable ){
							return;
						}
						
						gameData.tutorialState++;
						
						// The purchase panel opens when both flags match, pausing the game and
						// showing the gem total. Both true offers tap35; both false offers tap10.
						if( (wBurstFlag && wFullCharge) || (!wBurstFlag && !wFullCharge) ){
							burst.SetActive( true );
							gameData.pauseAllData(true);
							int allGem=gameSettingsData.getGem();
							gemMesh=gemNumberObject.GetComponent<tk2dTextMesh>();
							gemMesh.text=allGem.ToString();
							needMore.SetActive(false);
							if( wFullCharge && wBurstFlag ){
								tap10.SetActive(false);
								tap35.SetActive(true);
							}else{
								tap10.SetActive(true);
								tap35.SetActive(false);
							}

						}else if( !gameData.burstFlag){
							burstButtonAnim.Play("more_off");
							bakuha.play("fullCharge");
							burstItems.SetActive(true);
							puzzleBg.SetActive(false);
							gameData.setBurstMode(10); //経験値10 時間
						}
					}else if( wkObj.tag=="tap45" && gameData.tutorialState==16){

						// In burst or at full charge, 15 gems are deducted and 45 is passed to
						// setBurstMode. With neither flag set, 5 gems are deducted and 10 is
						// passed. For example, 4 gems with neither flag shows needMore.
						int price=45;
						int burstCount=15;
						
						if( !wBurstFlag && !wFullCharge){
							price=10;
							burstCount=5;
						}
						
						// The tutorial advances even when there are not enough gems.
						gameData.tutorialState++;
						
						// Compares against the gem field, while the panel display uses getGem().
						if( burstCount>gameSettingsData.gem ){
							needMore.SetActive(true);
							
							if( !wBurstFlag && !wFullCharge){
								burstButtonAnim.Play("button_none");
							}else{
								burstButtonAnim.Play("more_off");
							}
						}else{
							
							
							// The animation choice is the reverse of the not-enough-gems branch
							// above.
							if( !wBurstFlag && !wFullCharge){
								burstButtonAnim.Play("more_off");
							}else{
								burstButtonAnim.Play("button_none");
							}
							
							bakuha.play("fullCharge");
							
							// Resumes the game, swaps the puzzle background for the burst items,
							// deducts the gems, starts burst mode and closes the panel.
							gameData.pauseAllData(false);
							burstItems.SetActive(true);
							puzzleBg.SetActive(false);
							gameSettingsData.reduceGem( burstCount );
							gameData.setBurstMode(price); //経験値10 時間
							burst.SetActive(false);
						}
					}else if (wkObj.tag == "skip" && buttonAnim != null) {
						buttonAnim.endAction ();
					}
				}
				
			}
		}

		// Polled every frame. A finished skip animation ends the tutorial, and the reference is
		// cleared after any finished button so it is handled once.
		if (buttonAnim != null) {
			if( buttonAnim.checkFinish()){
				if(buttonAnim.tagName=="skip"){
					tutorialController.finish();
				}
				
				buttonAnim=null;
			}
		}

	}
	
	
}
