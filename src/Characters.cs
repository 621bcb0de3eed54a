/*
 * Runs a character collection screen. Awake makes sure a persistent sound object exists, creating
 * it and starting the main track if it is absent, and hides characters not unlocked by the stored
 * stage number. Start builds a name-to-slot table, finds digit and UI sprites by name, and
 * overlays fifteen item images on the scroll view's item slots. setName redraws the screen for the
 * selected character: items, achievement reports, colours and number sprites. changeDetailPanel
 * fills the view for one item, and both rely on state built in Start.
 */
using UnityEngine;
using System.Collections;

public class Characters : MonoBehaviour {
	public string selected = "rima";
	public GameObject self;
	public GameObject[] characterIcons;
	public GameObject[] characterImages;
	public GameObject[] characterText;
	public GameObject[] nameLabels;
	public GameObject[] nameLabels2;
	public GameObject beforeCharacter;
	public GameObject beforeIcon;
	public GameObject fukidashi;
	
	public int number;
	Hashtable names;

	public GameObject detailPanel;
	
	public GameObject name10Obj;
	public GameObject name01Obj;
	private GameObject[] sprites;

	private GameSettings settings;
	GameObject scrollView;
	UI2DSprite baseSprite;
	UI2DSprite baseSprite2;
	UI2DSprite colorBarSprite;
	private Sprite[] itemSprites;
	private UI2DSprite[] itemImages;
	private Sprite[] itemImageSprites;

	private GameObject mainThema;
	public GameObject miya;
	public GameObject yuu;
	SoundController sc;

	void Awake(){
		// The created object is kept across scene loads, so on a later visit Find returns it and
		// the main track is not started again.
		mainThema = GameObject.Find ("SoundController");
		
		if (mainThema == null) {
			Object obj = Resources.Load ("Prefabs/SoundController");
			mainThema = Instantiate (obj, new Vector3 (0f, 0f, -10f), Quaternion.identity) as GameObject;
			mainThema.name = "SoundController";
			DontDestroyOnLoad (mainThema);
			sc = mainThema.GetComponent<SoundController>();
			BgmController bgmController = sc.bgmController;
			bgmController.setBgm ("main");
			bgmController.playBgm ();
		} else {
			sc = mainThema.GetComponent<SoundController>();
		}

		// Stored value 0, which is also the default when unset, hides both miya and yuu; 1 hides
		// only yuu; 2 or more shows all four.
		int clearedCount = PlayerPrefs.GetInt ("currentStageNumber");
		if (clearedCount < 1) {
			miya.SetActive(false);
			yuu.SetActive(false);
		}else if (clearedCount < 2){
			yuu.SetActive(false);
		}
	}

	void Start () {
		// Slot order is rima 0, zumi 1, miya 2, yuu 3, and this order indexes characterText,
		// nameLabels, characterImages, the achievement ids, userStats and the settings item
		// queries.
		names = new Hashtable ();
		names ["rima"] = 0;
		names ["zumi"] = 1;
		names ["miya"] = 2;
		names ["yuu"] = 3;
		
		// Slots come in pairs: 0/1 for attack level, 2/3 for skill level, 4/5 and 6/7 for the item
		// count, as setNum and setNum2 expect.
		sprites = new GameObject[8];
		
		sprites [0] = GameObject.Find ("LV10");
		sprites [1] = GameObject.Find ("LV01");
		sprites [2] = GameObject.Find ("SKILL10");
		sprites [3] = GameObject.Find ("SKILL01");
		sprites [4] = GameObject.Find ("nn10");
		sprites [5] = GameObject.Find ("nn01");
		sprites [6] = GameObject.Find ("n10");
		sprites [7] = GameObject.Find ("n01");
		
		settings = self.GetComponent<GameSettings> ();
		
		GameObject o = GameObject.Find("collectionBase");
		baseSprite = o.GetComponent<UI2DSprite>();

		o = GameObject.Find("collectionBase2");
		baseSprite2 = o.GetComponent<UI2DSprite>();

		GameObject o2 = GameObject.Find("colorBar");
		colorBarSprite = o2.GetComponent<UI2DSprite>();






		//最初は、詳細表示を消しておく
		changeDetailPanel (false, 0);

		scrollView = GameObject.Find ("ScrollView");

		itemSprites = Resources.LoadAll<Sprite>("collections");
		
		Object itemImageNGUI = Resources.Load ("items/itemImageNGUI");
		itemImageSprites = Resources.LoadAll<Sprite>("items/tresures");
		itemImages = new UI2DSprite[15];
		// Each image is parented to the scroll view, reset to unit scale and moved to the world
		// position of child "item"+i, so the scroll view must contain item0 through item14.
		for (int i = 0; i < 15; i++) {
			 
			GameObject obj = Instantiate(itemImageNGUI, new Vector3(0, 0, 0), Quaternion.identity) as GameObject;
			obj.transform.parent = scrollView.transform;
			Vector3 v = obj.transform.localScale;
			v.x = 1f;
			v.y = 1f;
			v.z = 1f;
			obj.transform.localScale = v;
			
			GameObject iObj = scrollView.transform.FindChild("item" + i).gameObject;
			
			Vector3 pos1 = iObj.transform.position;
			Vector3 pos2 = obj.transform.position;
			
			obj.transform.position = pos1;
			
			itemImages[i] = obj.GetComponent<UI2DSprite> ();
		}
	}
	
	
	public void showProfile(){
		for (var i = 0; i < 4; i++) {
			characterText [i].SetActive (false);
		}
		
		// If selected is not one of the four keys, the lookup yields null and the int cast throws.
		int selectedNo = (int)names [selected];
		characterText [selectedNo].SetActive (true);
	}
	
	public void setName(){

		for (var i = 0; i < 4; i++) {
			nameLabels [i].SetActive (false);
			nameLabels2 [i].SetActive (false);
			characterImages [i].SetActive (false);
		}
		int selectedNo = (int)names [selected];
		nameLabels [selectedNo].SetActive (true);
		nameLabels2 [selectedNo].SetActive (true);
		characterImages [selectedNo].SetActive (true);


		// count tallies the selected character's owned items across the 15 slots.
		int count = 0;
		for (var i = 0; i < 15; i++) {

			GameObject o = scrollView.transform.FindChild ("item" + i).gameObject;
			UI2DSprite sprite = o.GetComponent<UI2DSprite>();
			if (settings.checkCharaItem (selectedNo, i) == 1) {
				Sprite sprite2 = System.Array.Find<Sprite>(itemSprites, (sprite3 => sprite3.name.Equals("c004_item")));
				sprite.sprite2D = sprite2;

				sprite.tag = "true";

				// Item sprite ids interleave characters as 4 * slot index + character number, so
				// item 3 for zumi (1) is item13; changeDetailPanel uses the same formula.
				int id = 4 * i + selectedNo;
				Sprite sprite4 = System.Array.Find<Sprite>(itemImageSprites, (sprite5 => sprite5.name.Equals("item" + id)));
				itemImages[i].sprite2D = sprite4;
				count++;
			} else {
				Sprite sprite3 = System.Array.Find<Sprite>(itemSprites, (sprite2 => sprite2.name.Equals("c003_noItem")));
				sprite.sprite2D = sprite3;
				
				sprite.tag = "false";
				
				Sprite sprite5 = System.Array.Find<Sprite>(itemImageSprites, (sprite4 => sprite4.name.Equals("noitem")));
				itemImages[i].sprite2D = sprite5;
				
			}
		}

		
		string achivementId = selected;
		string[] arr = {"ACHIEVEMENT_ID_PLACEHOLDER_1", "ACHIEVEMENT_ID_PLACEHOLDER_2", "ACHIEVEMENT_ID_PLACEHOLDER_3", "ACHIEVEMENT_ID_PLACEHOLDER_4"};
		achivementId = arr[selectedNo];
		// The count is stored under the character's name key, so the total below includes only
		// characters whose screen setName has drawn.
		PlayerPrefs.SetInt (selected, count);
		print ("itemCheck:" + count);

		// The per-character achievement is reported only when all 15 items are owned.
		if (count == 15) {
			Social.ReportProgress(achivementId, 100, result => {
				if (result) {
					Debug.Log ("Successfully reported achievement progress1");
				} else {
					Debug.Log ("Failed to report achievement1");
				}

			});		
		}

		string sumAchivementId = "ACHIEVEMENT_ID_PLACEHOLDER_5";
		int total = PlayerPrefs.GetInt("rima")+ PlayerPrefs.GetInt("zumi")+ PlayerPrefs.GetInt("miya")+ PlayerPrefs.GetInt("yuu");
		print ("total:" + total);
		// 60 is four characters times 15 items, the full collection.
		if (total == 60) {
			Social.ReportProgress(sumAchivementId, 100, result => {
				if (result) {
					Debug.Log ("Successfully reported achievement progress2");
				} else {
					Debug.Log ("Failed to report achievement2");
				}
				
			});		
		}

		// Two digits are shown through name10Obj and name01Obj, defaulting to "1" and "0"; each
		// branch below overrides them, so zumi gives "2" and "3".
		string name10 = "1";
		string name01 = "0";




		if (selected == "rima") {
			name01 = "2";
			print (baseSprite.color);
			baseSprite.color = new Color(0.973f, 0.345f, 0.596f, 1f);
			colorBarSprite.color = new Color(0.89411765f, 0f, 0.34509805f, 1f);
			
			baseSprite2.color = new Color(0.973f, 0.345f, 0.596f, 1f);
		}
		
		if (selected == "yuu") {
			name01 = "6";
			baseSprite.color = new Color(0f, 0.658f, 0.27f, 1f);
			baseSprite2.color = new Color(0f, 0.658f, 0.27f, 1f);
			colorBarSprite.color = new Color(0f, 0.47058824f, 0f, 1f);
		}
		
		if (selected == "miya") {
			name01 = "9";
			baseSprite.color = new Color(1f, 0.8f, 0.4f, 1f);
			baseSprite2.color = new Color(1f, 0.8f, 0.4f, 1f);
			colorBarSprite.color = new Color(0.6745098f, 0.4862745f, 0f, 1f);
		}
		
		if (selected == "zumi") {
			name10 = "2";
			name01 = "3";
			baseSprite.color = new Color(0.2f, 0.8f, 1f, 1f);
			baseSprite2.color = new Color(0.2f, 0.8f, 1f, 1f);
			colorBarSprite.color = new Color(0f, 0.34509805f, 0.972549f, 1f);
		}

		// Digits are matched by the name "NumS_" plus the digit, and Array.Find returns null when
		// no sprite matches.
		Sprite[] numSprites= Resources.LoadAll<Sprite>("Prefabs/NumS");
		Sprite name10Sprite = System.Array.Find<Sprite>(numSprites, (sprite => sprite.name.Equals("NumS_" + name10)));
		Sprite name01Sprite = System.Array.Find<Sprite>(numSprites, (sprite => sprite.name.Equals("NumS_" + name01)));
		
		UI2DSprite sprite10 = name10Obj.GetComponent<UI2DSprite>();
		sprite10.sprite2D = name10Sprite;
		UI2DSprite sprite01 = name01Obj.GetComponent<UI2DSprite>();
		sprite01.sprite2D = name01Sprite;
		
		//レベル表示
		string atkLv = settings.userStats.stats [selectedNo].atkLv.ToString ();
		print ("atkLv:" + atkLv);
		// Attack level goes to slots 0/1 and skill level to slots 2/3, both drawn from the NumS
		// sprite set.
		setNum (atkLv, 0, 1, "NumS");
		string skillLv = settings.userStats.stats [selectedNo].skillLv.ToString ();
		print ("skillLv:" + skillLv);
		setNum (skillLv, 2, 3, "NumS");
		int cCount = settings.getCharaItemCount (selectedNo);
		string itemCount = cCount.ToString ();
		// setNum2 writes the item count to both the 4/5 and 6/7 pairs by toggling child objects
		// rather than swapping sprites.
		setNum2(itemCount, 4, 5);
		setNum2(itemCount, 6, 7);

	}

	
	/// <summary>
	/// For one digit the tens slot is hidden and character 0 is used. Otherwise the tens slot is
	/// shown and character 1 picks which child n0..n9 stays active: for "12", num1 is shown and
	/// only n2 under num2 is active.
	/// </summary>
	void setNum2(string lv, int num1, int num2 ){
		string l = "";
		if (lv.Length == 1) {
			sprites[num1].SetActive(false);
			l = lv.Substring(0, 1);
			
		}else{
			sprites[num1].SetActive(true);
			l = lv.Substring(1, 1);
		}
		
		for (int i = 0; i < 10; i++) {
			GameObject o = sprites[num2].transform.FindChild("n" + i).gameObject;
			if (i.ToString().Equals(l)) {
				o.SetActive(true);
			}else{
				o.SetActive(false);
			}
		}
	}


	/// <summary>
	/// Loads the digit set from Prefabs/&lt;size&gt;. Two digits show both slots with the first and
	/// second characters ("23" gives size_2 and size_3). One digit hides num2 and draws on num1, so
	/// "7" with (0, 1) hides slot 1 and draws size_7 on slot 0. When num1 is 4 the roles swap: slot
	/// 4 is hidden and num2 shows the digit.
	/// </summary>
	void setNum(string lv, int num1, int num2, string size ){
		Sprite[] numSprites= Resources.LoadAll<Sprite>("Prefabs/" + size);
		if (lv.Length == 1) {
			int num = num2;
			int num1b = num1;
			if (num1 == 4) {
				num = num1;
				num1b = num2;
			}
			sprites[num].SetActive(false);
			UI2DSprite sprite1 = sprites[num1b].GetComponent<UI2DSprite>();
			Sprite sprite = System.Array.Find<Sprite>(numSprites, (sprite2 => sprite2.name.Equals(size + "_" + lv.Substring(0, 1))));
			sprite1.sprite2D = sprite;
		}else{
			sprites[num1].SetActive(true);
			sprites[num2].SetActive(true);
			
			UI2DSprite sprite1 = sprites[num1].GetComponent<UI2DSprite>();
			UI2DSprite sprite2 = sprites[num2].GetComponent<UI2DSprite>();
			Sprite sprite = System.Array.Find<Sprite>(numSprites, (sprite3 => sprite3.name.Equals(size + "_" + lv.Substring(0, 1))));
			Sprite sprite4 = System.Array.Find<Sprite>(numSprites, (sprite5 => sprite5.name.Equals(size + "_" + lv.Substring(1, 1))));
			sprite1.sprite2D = sprite;
			sprite2.sprite2D = sprite4;
		}
	}

	/// <summary>
	/// With show false this only hides the panel, so Start can call it early. When showing, it uses
	/// the same id formula as setName to fill the image, title, description and level labels. The
	/// panel must have children named itemImageNGUI, title, description, atkLv and skillLv.
	/// </summary>
	public void changeDetailPanel(bool show, int itemNumber){
		detailPanel.SetActive (show);
		if (show) {
			GameObject itemImageNGUI = detailPanel.transform.FindChild("itemImageNGUI").gameObject;
			UI2DSprite itemSprite = itemImageNGUI.GetComponent<UI2DSprite>();
			int selectedNo = (int)names [selected];
			int id = 4 * itemNumber + selectedNo;
			Sprite sprite = System.Array.Find<Sprite>(itemImageSprites, (sprite3 => sprite3.name.Equals("item" + id)));
			itemSprite.sprite2D = sprite;
			
			GameObject title = detailPanel.transform.FindChild("title").gameObject;
			UILabel label = title.GetComponent<UILabel>();
			label.text = settings.getItemName(id);
			
			GameObject itemDesc = detailPanel.transform.FindChild("description").gameObject;
			UILabel desc = itemDesc.GetComponent<UILabel>();
			desc.text = settings.getItemDesc(id);
			
			GameObject atkLv = detailPanel.transform.FindChild("atkLv").gameObject;
			UILabel count = atkLv.GetComponent<UILabel>();
			count.text = settings.getItemAtkLv(id).ToString();

			GameObject skillLv = detailPanel.transform.FindChild("skillLv").gameObject;
			UILabel count2 = skillLv.GetComponent<UILabel>();
			count2.text = settings.getItemSkillLv(id).ToString();
		}
	}
	
	
}
