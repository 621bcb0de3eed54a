/*
 * Runs the treasure-box reward screen shown after a stage clear. The panel drops in, bounces, and
 * then shows which of the three prize boxes are already owned. Tapping a closed box moves the
 * focus marker onto it. When the marker's animation reaches "forcusStop", Update calls showItem,
 * which grants the prize and chains four iTween scale steps ending in showButton; Update then pops
 * up to three mini bombs. A first release on "toGame" shows the first-clear rewards panel when
 * there is one, and a later release loads the next scene, while three fireworks animators play in
 * turn throughout.
 */
using UnityEngine;
using System.Collections;
using System;

public class checkTakarabako : MonoBehaviour {

	private GameObject bakuhaSe;
	private bakuhaSE bakuha;

	public GameObject Rewards;
	public GameObject[] hakos;
	public GameObject agemasen;
	public GameObject agemasu;
	public GameObject nextBtn;
	public GameObject prize;
	public GameObject title;
	public GameObject itemName;
	public GameObject description;
	public GameObject fukidashi;
	private GameSettings data;
	public GameObject getItem;
	public GameObject[] hanabis;
	public Animator[] hanabiAnims;
	public GameObject winBg;
	/// <summary>
	/// Set once a box has been opened or all three prizes were already owned; from then on, taps on
	/// boxes are ignored.
	/// </summary>
	private bool isPressed;
	public GameObject forcus;
	private int itemId;
	private int charaId;
	public GameObject[] opendImage;
	public GameObject[] closedImage;
	public GameObject atkLvObj;
	public GameObject skillLvObj;
	public GameObject pointString;
	private Animator forcusAnim;
	public GameObject[] winCharacters;
	/// <summary>
	/// Per-box flags indexed 0 to 2, like data.prizes; 1 means that prize is already owned, which
	/// blocks tapping that box.
	/// </summary>
	private int[] opend;
	
	private bool isChecked;
	
	private damageNumBound dnb;
	/// <summary>
	/// Lets bound run twice: the first call dips to y -0.6 and calls itself, and the second settles
	/// back at -0.52 and calls showContent.
	/// </summary>
	private int boundCount;
	/// <summary>
	/// Index of the fireworks animator now playing; Update moves it 0, 1, 2, 0 whenever the current
	/// one leaves its "hanabi" state.
	/// </summary>
	private int hanabiKey;
	private int currentStage;
	
	//音源コントローラー
	private BgmController bgmController;
	
	private int selectedNum;
	
	private GameObject itemContent;
	
	/// <summary>
	/// Set by selectItem when this clear advanced currentStageNumber; the first toGame release uses
	/// it up to show the rewards panel instead of leaving.
	/// </summary>
	private bool firstClear;
	private int currentStageId;
	private int tweenCount;
	private GameObject shadow;
	/// <summary>
	/// Frame counter for the mini bombs; it stays 0 until showButton sets it to 1, after which
	/// Update counts it up.
	/// </summary>
	private int isShownBoard;
	/// <summary>
	/// Number of mini bombs shown so far; it also picks the child name bomb00, bomb01 or bomb02.
	/// </summary>
	private int bombCount;
	
	/// <summary>
	/// Keeps showItem from running again on later frames while the focus animator stays in
	/// "forcusStop".
	/// </summary>
	private bool showItemFlg;
	
	private LongButtonAnim buttonAnim;
	
	/// <summary>
	/// Runs when the bounce ends. itemId % 4 gives the character and itemId / 4 rounded down gives
	/// the item index, so prize 9 is character 1, item 2. If all three prizes are owned, nothing
	/// can be picked: box taps are blocked, the images are hidden, the next button appears and the
	/// speech bubble drops to y -1.3.
	/// </summary>
	private void showContent(){
		title.SetActive(true);
		fukidashi.SetActive(true);
		int noopen = 0;
		int opendcnt = 0;

		for(noopen = 0;noopen < 3; noopen++){
			itemId = data.prizes[noopen];
			charaId = itemId % 4;
			float tmp = (float)itemId / (float)4;
			if( data.checkCharaItem(charaId,(int)Mathf.Floor(tmp)) == 1 ){
				opend[noopen] = 1;
				opendImage[noopen].SetActive(true);
				opendcnt++;
			} else {
				closedImage[noopen].SetActive(true);
			}
		}
		if(opendcnt ==  3){
			//すでに全て開けている
			agemasu.SetActive(false);
			agemasen.SetActive(true);
			isPressed = true;
			nextBtn.SetActive(true);
			for(noopen = 0;noopen < 3; noopen++){
				opendImage[noopen].SetActive(false);
				closedImage[noopen].SetActive(false);
			}
			Vector2 pos = (Vector2)fukidashi.transform.position;
			pos.y = -1.3f;
			fukidashi.transform.position = pos;
		}
		else
		{
			agemasu.SetActive(true);
			agemasen.SetActive(false);
			nextBtn.SetActive(false);
		}
		// These keys are written whether or not a box can still be opened.
		PlayerPrefs.SetInt("gotItem",1);
		PlayerPrefs.SetInt("saveDataExist",0);
		PlayerPrefs.Save();
	}
	
	private void bound(){
		
		Hashtable hash = new Hashtable();
		hash.Add("oncompletetarget",gameObject);
		hash.Add("time",	 0.1f);
		hash.Add("easetype", iTween.EaseType.easeInQuad);
		if(boundCount == 0){
			hash.Add("y",-0.6);
			hash.Add("oncomplete","bound");
			boundCount++;
		}else if(boundCount == 1){
			hash.Add("y",-0.52);
			hash.Add("oncomplete","showContent");
		}
		iTween.MoveTo(gameObject,hash);
	}
	
	
	/// <summary>
	/// Looks up the sound controllers and starts the 0.3 s drop to y -0.52, which leads into bound.
	/// hanabiAnims gets only three slots, so hanabis must hold at most three objects.
	/// </summary>
	void Start () {
		
		//爆発SE
		GameObject se = GameObject.Find("se");
		bakuha = se.GetComponent<bakuhaSE>();
		
		//音源コントローラー
		GameObject sound = GameObject.Find("SoundController");
		SoundController s = sound.GetComponent<SoundController>();
		bgmController = s.bgmController;
		
		GameObject chara = forcus.transform.FindChild("forcusSprite").gameObject;
		forcusAnim = chara.GetComponent<Animator>();
		Hashtable hash = new Hashtable();
		hash.Add("y",-0.52);
		hash.Add("time",	 0.3f);
		hash.Add("oncomplete","bound");
		hash.Add("easetype", iTween.EaseType.easeInQuad);
		hash.Add("oncompletetarget",gameObject);
		winBg.SetActive(true);
		iTween.MoveTo (gameObject,hash);
		
		// data is set after the tween starts; this works because showContent reads it only once
		// the tween chain finishes, about 0.5 s later.
		GameObject settings = GameObject.Find("GameSettings");
		data = settings.GetComponent<GameSettings>();
		opend = new int[3];
		hanabiAnims = new Animator[3];
		
		for(int counter = 0;counter < hanabis.Length;counter ++){
			hanabiAnims[counter] = hanabis[counter].GetComponent<Animator>();
		}
		
		playHanabi();
		// stageNumber is the stage just played; the toGame release compares it with fixed values
		// to choose the next scene.
		int num = PlayerPrefs.GetInt("stageNumber");
		currentStage = num;
		
		//facebook取得中だったら消す
		GameObject fb = GameObject.Find("facebook");
		if(fb != null){
			Destroy(fb);
		}
		
		GameObject tw = GameObject.Find("twitter");
		Vector3 twVec;
		twVec = tw.transform.localPosition;
		twVec.x = 0f;
		tw.transform.localPosition = twVec;
		
	}
	
	private void playHanabi(){
		
		hanabiAnims[hanabiKey].Play("hanabi");
	}
	
	/// <summary>
	/// Maps the tags takara00, takara01 and takara02 to 0, 1 and 2; any other tag gives 0.
	/// </summary>
	private int setNum(GameObject piece){
		int num = 0;
		if(piece.tag == "takara00"){
			num = 0;
		}else if(piece.tag == "takara01"){
			num = 1;
		}else if(piece.tag == "takara02"){
			num = 2;
		}
		return num;
	}
	
	/// <summary>
	/// Grants the prize of the box in selectedNum unless it is already owned. It shows that prize's
	/// character, records ownership with setCharaItem, blocks further taps and fills in the sprite,
	/// name, description, attack level and skill level.
	/// </summary>
	private void selectItem(){
		
		
		int boxNumber = selectedNum;
		
		if(opend[boxNumber] == 1){
			return;	//開いていたらここで終了
		}
		
		int currentStage = PlayerPrefs.GetInt("stageNumber");
		itemId = data.prizes[boxNumber];
		charaId = itemId % 4;
		winCharacters[charaId].SetActive(true);
		
		float tmp = (float)itemId / (float)4;
		data.setCharaItem(charaId,(int)Mathf.Floor(tmp));
		PlayerPrefs.SetInt("saveDataExist",0);
		isPressed=true;
		getItem.SetActive(true);
		
		// Array.Find returns null when no sprite is named "item" plus the id, which leaves prize
		// without a sprite.
		Sprite[] spirits = Resources.LoadAll<Sprite>("items/tresures");
		Sprite spirit = Array.Find<Sprite>(
			spirits,
			delegate(Sprite sprite)
			{
				return sprite.name.Equals("item"+itemId.ToString());
			}
		);
		
		SpriteRenderer sp = prize.GetComponent<SpriteRenderer>();
		sp.sprite = spirit;
		
		tk2dTextMesh td = itemName.GetComponent<tk2dTextMesh>();
		td.text = data.getItemName(itemId);
		
		tk2dTextMesh iD = description.GetComponent<tk2dTextMesh>();
		iD.text = data.getItemDesc(itemId);
		tk2dTextMesh aLv = atkLvObj.GetComponent<tk2dTextMesh>();
		aLv.text = data.getItemAtkLv(itemId).ToString();
		tk2dTextMesh sLv = skillLvObj.GetComponent<tk2dTextMesh>();
		sLv.text = data.getItemSkillLv(itemId).ToString();
		
		itemContent = getItem.transform.FindChild("itemContent").gameObject;
		
		
		// Kept hidden until showButton, which ends the scale wobble.
		itemContent.SetActive(false);
		
		// A first clear is when the stage just played equals the stored currentStageNumber. Stage
		// 3 with a stored 3 gives 5 gems and stores 4; replaying an earlier stage gives neither.
		currentStageId = PlayerPrefs.GetInt("currentStageNumber");
		if(currentStage == currentStageId){
			firstClear = true;
			currentStageId++;
			data.gainGem(5);
			PlayerPrefs.SetInt("currentStageNumber",currentStageId);
		}
		PlayerPrefs.Save();
	}
	
	/// <summary>
	/// Final step of the scale chain. It starts the mini-bomb counter and lets the prize fall with
	/// rotation locked. The Pile child's damageNumBound gets the shadow, so it can remove the
	/// physics and the shadow once the prize lands.
	/// </summary>
	private void showButton(){
		bakuha.play("dispTresure");
		isShownBoard = 1;
		nextBtn.SetActive(true);
		itemContent.SetActive(true);
		Rigidbody2D r = prize.AddComponent<Rigidbody2D>();
		r.fixedAngle = true;
		GameObject pile = prize.transform.FindChild("Pile").gameObject;
		dnb = pile.GetComponent<damageNumBound>();
		GameObject shadow = itemContent.transform.FindChild("shadow").gameObject;
		dnb.setShadow(shadow);
	}
	
	/// <summary>
	/// Completion of this step calls showButton.
	/// </summary>
	private void ret3() {
		Hashtable hash = new Hashtable();
		hash.Add("x",1);
		hash.Add("y",1);
		hash.Add("time",0.01f);
		hash.Add("oncomplete","showButton");
		print("ret2");
		hash.Add("easetype", iTween.EaseType.easeInQuad);
		hash.Add("oncompletetarget",gameObject);
		
		iTween.ScaleTo (getItem,hash);
	}
	
	private void ret2() {
		Hashtable hash = new Hashtable();
		hash.Add("x",1.01);
		hash.Add("y",1.01);
		hash.Add("time",0.03f);
		hash.Add("oncomplete","ret3");
		hash.Add("easetype", iTween.EaseType.easeInQuad);
		hash.Add("oncompletetarget",gameObject);
		
		iTween.ScaleTo (getItem,hash);
	}
	private void ret1() {
		Hashtable hash = new Hashtable();
		hash.Add("x",1);
		hash.Add("y",1);
		hash.Add("time",0.05f);
		hash.Add("oncomplete","ret2");
		print("ret1");
		hash.Add("easetype", iTween.EaseType.easeInQuad);
		hash.Add("oncompletetarget",gameObject);
		
		iTween.ScaleTo (getItem,hash);
	}
	/// <summary>
	/// Grants the prize, then scales getItem to 1.03 over 0.2 s. It goes back to 1 in ret1 (0.05
	/// s), to 1.01 in ret2 (0.03 s) and to 1 in ret3 (0.01 s), giving a short wobble.
	/// </summary>
	private void showItem(){
		print ("showItem");
		
		selectItem();
		
		Hashtable hash = new Hashtable();
		hash.Add("x",1.03);
		hash.Add("y",1.03);
		
		hash.Add("time",0.2f);
		hash.Add("oncomplete","ret1");
		hash.Add("easetype", iTween.EaseType.easeInQuad);
		hash.Add("oncompletetarget",gameObject);
		
		iTween.ScaleTo (getItem,hash);
	}
	
	/// <summary>
	/// Plays miniBombAnim on the "b" child of the bomb numbered by bombCount under itemContent.
	/// </summary>
	private void showMiniBomb(){
		GameObject bomb = itemContent.transform.FindChild ("bomb0"+bombCount.ToString()).gameObject;
		
		GameObject bos = bomb.transform.FindChild("b").gameObject;
		
		Animator bombAnim= bos.GetComponent<Animator>();
		bombAnim.Play("miniBombAnim");
		
		bombCount++;
	}
	
	void Update () {
		
		// Both press and release pass this test. Box taps and the toGame sound act only on the
		// press, the toGame release moves on, and the close tag works on either.
		if (Input.GetMouseButtonDown (0) || Input.GetMouseButtonUp(0)) {
			Vector2 hitPoint = Camera.main.ScreenToWorldPoint (Input.mousePosition);
			Collider2D col = Physics2D.OverlapPoint (hitPoint);
			if (col) {
				RaycastHit2D hit = Physics2D.Raycast(hitPoint, -Vector2.up);
				
				if (hit) {
					
					GameObject hitObject = hit.collider.gameObject;
					
					//閉じるボタンの時
					if(hitObject.tag == "close"){
						Rewards.SetActive(false);
						bakuha.play("Tap");
					}
					else if (hitObject.name == "takarabako" 
					         && isPressed != true
					         && opend[setNum(hitObject)] != 1
					         && Input.GetMouseButtonDown (0)) {
						bakuha.play("openTresure");
						Vector2 objPos = hitObject.transform.position;
						Vector2 forcusPos = forcus.transform.position;
						
						forcusPos.x = objPos.x;
						forcusPos.y = objPos.y;
						forcus.transform.position = forcusPos;
						
						selectedNum = setNum(hitObject);
						opendImage[selectedNum].SetActive(true);
						forcus.SetActive(true);
						forcusAnim.Play("focusAnim");
					}
					else if (hitObject.tag == "toGame"){
						if(Input.GetMouseButtonDown(0)){
							LongButtonAnim anim = hitObject.GetComponent<LongButtonAnim>();
							anim.clickSound(hitObject.tag);
							buttonAnim = anim;
							
						}else if(firstClear){
							firstClear = false;
							Rewards.SetActive(true);
							Rewards.SendMessage("twitter");
							//初クリア時　ステージ番号表示
							
							GameObject rMsg = Rewards.transform.FindChild("rewardMessage").gameObject;
							tk2dTextMesh td2 = rMsg.GetComponent<tk2dTextMesh>();
							string txt = string.Empty;
							// currentStageId was already raised in selectItem, so the 0-based
							// stage just cleared shows 1-based: stage 3 shows "４". Ids above 20
							// leave txt empty.
							switch(currentStageId){
							case 1:
								txt = "１";
								break;
							case 2:
								txt = "２";
								break;
							case 3:
								txt = "３";
								break;
							case 4:
								txt = "４";
								break;
							case 5:
								txt = "５";
								break;
							case 6:
								txt = "６";
								break;
							case 7:
								txt = "７";
								break;
							case 8:
								txt = "８";
								break;
							case 9:
								txt = "９";
								break;
							case 10:
								txt = "１０";
								break;
							case 11:
								txt = "１１";
								break;
							case 12:
								txt = "１２";
								break;
							case 13:
								txt = "１３";
								break;
							case 14:
								txt = "１４";
								break;
							case 15:
								txt = "１５";
								break;
							case 16:
								txt = "１６";
								break;
							case 17:
								txt = "１７";
								break;
							case 18:
								txt = "１８";
								break;
							case 19:
								txt = "１９";
								break;
							case 20:
								txt = "２０";
								break;
							}
							td2.text = "ステージ" + txt + "を はじめてクリア";
							bakuha.play("openTresure");
							
						}else{
							// buttonAnim is set only by a press on toGame; a release with no
							// earlier press there still leads on.
							if(buttonAnim != null){
								buttonAnim.endAction();
							}
							// Stage 0 with shownOpening 1, stage 1 with 2, and stage 16 with 3
							// load story scenes, and stage 19 loads the ending. Every other case
							// goes to enemyList, with an interstitial unless adOff is nonzero.
							int opening = PlayerPrefs.GetInt("shownOpening");
							if(currentStage == 0 && opening == 1){
								Application.LoadLevel("toStage2");
							}
							else if(currentStage == 1 && opening == 2){
								Application.LoadLevel("toStage3");
							}
							else if(currentStage == 16 && opening == 3){
								Application.LoadLevel("toBossBattle");
							}
							else if(currentStage == 19){
								//最終クリアは広告抜き
								Application.LoadLevel("ending");
							}
							else{
								Application.LoadLevel("enemyList");
								int adOff = PlayerPrefs.GetInt("adOff");
								if(adOff == 0){
									if(NendAdInterstitial.Instance != null){
										NendAdInterstitial.Instance.Show();
									}
								}
							}
						}
					}
				}
			}
		}
		
		//花火アニメーション
		if(!hanabiAnims[hanabiKey].GetCurrentAnimatorStateInfo(0).IsName("hanabi")){
			hanabiKey++;
			if(hanabiKey == 3){
				hanabiKey = 0;
			}
			playHanabi();
		}
		
		if(forcusAnim.GetCurrentAnimatorStateInfo(0).IsName("forcusStop")){
			if(!showItemFlg){
				showItem();
				showItemFlg = true;
			}
		}
		// Because the counter is reset to 1 and then incremented, the first bomb comes on the
		// tenth Update after showButton and the next ones every eight frames, until three have
		// played.
		if(isShownBoard > 0 && bombCount < 3){
			if(isShownBoard == 10){
				showMiniBomb();
				isShownBoard = 1;
			}
			isShownBoard++;
		}
	}
}
