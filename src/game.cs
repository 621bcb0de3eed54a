/*
 * Runs one puzzle battle in Unity. The board is 7 columns by 6 rows of colored panels, and tapping
 * a connected group of at least three same-colored panels clears it and damages a monster. Awake
 * and Start gather scene objects, prefabs and saved progress. Update then drives a small state
 * machine: 0 builds the board, 1 is play, and 2 waits for the win music. Each play frame handles
 * one tap, refills columns from above, shows a match hint, runs the four character skills and the
 * turn-based auto attacks. Tap and skill damage goes to bomb objects through bombAnim.setDamage.
 * The public createDamage applies a value to the monster gauge, the achievements and the best hit,
 * and PlayerPrefs holds progress between scenes through saveGameData and Start.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Most counters here advance once per Update, so their timings are counted in frames at the 60 fps
/// target set in Awake. The exceptions are monsterTime and the camera shake timer, which use
/// Time.deltaTime, and the green skill's end, which uses WaitForSeconds.
/// </summary>
public class game : MonoBehaviour
{
    /// <summary>
    /// removeList holds the panels picked by the current tap in the order they were visited.
    /// removedList is its companion set, keyed "r"+panel id, so the flood fill in check never adds
    /// a panel twice. Update replaces both with new instances on every tap that hits a collider.
    /// </summary>
    public List<ballObject> removeList = new List<ballObject>();
    public List<ballObject> panels = new List<ballObject>();
    public List<ballObject> panelsTmp = new List<ballObject>();
    /// <summary>
    /// panelsBk parks the normal board while the yellow skill shows its temporary grid. On the
    /// frame the yellow skill is resolved by a tap, its contents are moved back into panels and
    /// reactivated.
    /// </summary>
    private List<ballObject> panelsBk = new List<ballObject>();
    /// <summary>
    /// Holds the "r"+id keys of panels already lit in the current hint pass. Update replaces it
    /// before each new hint, so checkNotice's recursion stops at panels it has already visited.
    /// </summary>
    private Hashtable noticeList = new Hashtable();
    private Hashtable removedList = new Hashtable();
    /// <summary>
    /// Maps each achievement key to its index 0..14 in achievements. ReportachievementScore
    /// searches it in reverse to get the key for an index, and the report callback looks the index
    /// up again by key.
    /// </summary>
    private Hashtable achieveList = new Hashtable();
    private GameObject changeBomb;
    private Animator changeBombAnim;
    /// <summary>
    /// Board loops run rows 1..vCnt-1 and columns 1..hCnt-1, which gives 6 rows of 7 columns.
    /// Refill creates new panels at row vCnt, one step above the top board row.
    /// </summary>
    private int vCnt = 7;
    private int hCnt = 8;
    public GameObject[] bgs;
    private bool isPause;
    public GameObject burstItems;
    public GameObject puzzleBg;
    public CharacterStatus status;
    /// <summary>
    /// Taps left in burst mode. Each matching tap during burst decrements it, and burst mode is
    /// switched off on the tap that brings it to 0 or below.
    /// </summary>
    private int burstCount;
    private int panelSize;
    private int panelId;
    private int maxPanelNum;
    private int noticeCount;
    /// <summary>
    /// Y of a panel created in the top board row (vCnt-1). A column gets a new spawn only once its
    /// highest panel has dropped below this value, so spawns in one column do not overlap.
    /// </summary>
    private float topY;
    /// <summary>
    /// Index of the character whose auto-attack turn it is. normalAction advances it and wraps it
    /// back to 0 when it reaches charaCount.
    /// </summary>
    private int attacker;
    private bool isNotice;
    public GameObject skillModal;
    public bool fullCharge;
    public bool burstFlag;
    public bool touchEnable = true;
    private GameObject bakuhaSe;
    private bakuhaSE bakuha;
    private GameObject prefub;
    private float lastTouch;
    private GameObject bomb;
    private Animator monsterDamageAnim;
    private GameObject scoreNumber;
    private tk2dTextMesh scoremesh;
    private GameSettings gameSettingsData;
    public GameObject MemoriObject;
    public SpriteRenderer memori;
    public GameObject CameraObj;
    private Camera cam;
    public GameObject monsterGage;
    public GameObject monsterDamageMator;
    public GameObject burstGage;
	/// <summary>
	/// Size of the same-colored group found by the current tap. It stays 0 when the tapped panel
	/// has no same-colored neighbor; otherwise it counts the neighbors found and then one more for
	/// the tapped panel itself.
	/// </summary>
	private int burstPanelNum;
    private int monsterGageCount;
    private float monsterEndY;
    private bool monsterDefeat;
    private GameObject monster;
    public GameObject endBord;
    public GameObject gems;
    private tk2dTextMesh gemMesh;
    public GameObject gemNumberObject;
    /// <summary>
    /// Frames left in the monster's damage shake. setMonsterDefeat(true) sets it to 16, and
    /// monsterShake counts it down to 0, where the monster returns to its move animation.
    /// </summary>
    private int monsterDamageCount;
    private float monsterDamageTime;
    private GameObject bombNew;
    private GameObject bigBomb;
    private SpriteRenderer monsterMatorSprite;
    /// <summary>
    /// Scene state. At 0 the next Update builds the board, 1 is normal play, and at 2 stateCount
    /// runs until the win music starts.
    /// </summary>
    public int state;
    private GameObject damageNumber;
    private GameObject dnController;
    public GameObject admobManager;
    public GameObject pikapika;
    private GameObject burstNumberPrefab;
    private GameObject panelModal;
    private Animator burstButtonAnim;
    public GameObject[] skillObjects;
    public bool scoreAttackFlg;
    private GameObject cbPrefab;
    private int charaCount;
    private GameObject miyaLight;
    private GameObject yuuAtk;
    private tk2dTextMesh yuuAtkMesh;
    
    private SoundController soundController;
    private BgmController bgmController;

    private bool tutorialFlg;

    private bool monsterDamageTurn;
    private int monsterDamageTurnCount;
    public int totalDamage;
    private bool pinkSkillOn;
    private Animator monsterImageAnim;
    private bool[] canSkills;
    public int maxDamage;
    private int miyaDamage;
    private int yellowSkillCnt;
    private int yellowDuration;
    private int yellowLv;
    /// <summary>
    /// Frame count since a yellow skill tap, started at 1 by that tap. At 60 the yellow character's
    /// charge animation plays.
    /// </summary>
    private int yellowCount;
    private bool yellowSkillFlg;
    private bool yellowShowAttackIdle;
    /// <summary>
    /// Number of further bombs whose damage the blue skill doubles. Each call to createBomb,
    /// createBigBomb or createMiyaBomb uses one while it is above 0.
    /// </summary>
    private int blueSkillTime;
    private bool blueSkillFlg;
    private int pinkSkillCount;
    private int pinkSkillTime;
    private bool pinkSkillFlg;
    /// <summary>
    /// Read from settings only on the first green skill, while it is still 0, and reused afterwards
    /// as the step by which the boss tap damage grows.
    /// </summary>
    private int greenDamageBase;
    private int pinkSumDamage;
    private bool pinkUpperFlag;
    /// <summary>
    /// Frames spent on a full, settled board with no three-panel match. At 10, Update recolors a
    /// nearby pair to create one.
    /// </summary>
    private int noMatchCount;
    private float greenSkillTime;
    private bool greenSkillStart;
    public bool endGame;
    private BgmController bgm;
    private bool isSkillActive;
    /// <summary>
    /// Damage thresholds for the 15 achievements, filled in Awake. For each index, gotAchievements
    /// holds 0 when not yet earned, 2 when reported and waiting to be saved, and 1 when saved in
    /// PlayerPrefs.
    /// </summary>
    private int[] achievements = new int[15];
    private int[] gotAchievements = new int[15];
    private bool yellowTouchFlg = true;
    private int yellowColor = 1;
    /// <summary>
    /// Defaults only; execSkill overwrites pinkDamage, greenDamage and pinkSkillLv from settings
    /// when the matching skill starts.
    /// </summary>
    private int pinkDamage = 30;
    private int greenDamage = 10;
    private int pinkSkillLv = 1;
    public int scoreAttackMonsterLife = 1;
    /// <summary>
    /// -1 when not in the tutorial. The tap handler checks taps against tap0 at state 0 and tap1 at
    /// state 4, treats 10, 17 and 30 as free play, and itself moves 0→1, 4→5 and 10→11.
    /// </summary>
    public int tutorialState = -1;
    /// <summary>
    /// The three panels the tutorial wants tapped at states 0 and 4, stored by setInitPanels when
    /// it builds the tutorial board.
    /// </summary>
    private ballObject[] tap0 = new ballObject[3];
    private ballObject[] tap1 = new ballObject[3];
    
    /// <summary>
    /// Takes effect on the board only if called before the first Update, because setInitPanels
    /// reads tutorialFlg once, when state 0 builds the board.
    /// </summary>
    public void setTutorial(bool state)
    {
        tutorialFlg = state;
    }

    /// <summary>
    /// Gathers scene objects by name, loads prefabs from Resources and lays out the camera. Start
    /// and Update use these references without null checks, so if burst_button, panelModal,
    /// GameSettings or se is missing from the scene, setup ends with a NullReferenceException.
    /// </summary>
    private void Awake()
    {
        // PNS, and later PurchaseObject and SoundController, are created only when no object of
        // that name exists. PNS and SoundController are also kept with DontDestroyOnLoad, so the
        // next scene finds and reuses the same instance.
        GameObject pns = GameObject.Find("PNS");
        if (pns == null)
        {
            //create
            GameObject pnsPrefab = Resources.Load("PNS") as GameObject;
            pns = Instantiate(pnsPrefab, new Vector3(-6.0f, 0, 0), Quaternion.identity) as GameObject;
            pns.name = "PNS";

            DontDestroyOnLoad(pns);
        }

        // Height over width. Example: a 1080x1920 portrait screen gives 1.78, so neither branch
        // here runs and the camera is set to y 0.24 further down. A 1536x2048 screen gives 1.33,
        // so the camera is set to -0.15 first and then to 0.
        float var = (float)Screen.height / (float)Screen.width;
        if (var < 1.7f)
        {
            GameObject cameraObj = GameObject.Find("MainCamera");
            Vector3 pos = cameraObj.transform.position;
            pos.y = -0.15f;
            cameraObj.transform.position = pos;

        }

        if (var <= 1.5)
        {
            GameObject cameraObj = GameObject.Find("MainCamera");
            Vector3 pos = cameraObj.transform.position;
            pos.y = 0.0f;
            cameraObj.transform.position = pos;
        }
        
        //tutorial
        if(PlayerPrefs.GetInt("totorialFlg") == 1)
        {
        }
        
        cbPrefab = Resources.Load("changeBomb") as GameObject;

		miyaLight = Resources.Load("Prefabs/miyaLight") as GameObject;

        GameObject burstButton = GameObject.Find("burst_button");
        burstButtonAnim = burstButton.GetComponent<Animator>();
        // (7-1)*(8-1) = 42 panels on a full board. The no-match check and the yellow skill's
        // triple damage both compare against this.
        maxPanelNum = (vCnt - 1) * (hCnt - 1);
        Application.targetFrameRate = 60;
        burstNumberPrefab = Resources.Load("Prefabs/burstNumber") as GameObject;
        prefub = GameObject.Find("ball_2");
		ballMiyaPrefab =  GameObject.Find("ball_miya");
        Resources.UnloadUnusedAssets();
        panelId = 0;
        state = 0;
        
        panelModal = GameObject.Find("panelModal");
        panelModal.SetActive(false);
        
        GameObject gameSettingsObj = GameObject.Find("GameSettings");
        gameSettingsData = gameSettingsObj.GetComponent<GameSettings>();
        
        panelSize = gameSettingsData.panelSize;
        bomb = Resources.Load("Prefabs/damageBomb") as GameObject;
        bombNew = Resources.Load("Prefabs/bombNew") as GameObject;
        bigBomb = Resources.Load("Prefabs/megaBomb") as GameObject;
        scoreNumber = Resources.Load("Prefabs/Score") as GameObject;
        GameObject bakuha = GameObject.Find("se");
        this.bakuha = bakuha.GetComponent<bakuhaSE>();
        
        status = gameSettingsObj.GetComponent<CharacterStatus>();
        memori = MemoriObject.GetComponent<SpriteRenderer>();
        memoriTransform = memori.transform;
        cam = CameraObj.GetComponent<Camera>();
        cameraTransform = cam.transform;
        // Runs after the two aspect checks above, so a screen at 1.7 or taller ends at y 0.24 on
        // cameraTransform.
        if ((float)Screen.height / (float)Screen.width >= 1.7)
        {
            var pos = cameraTransform.position;
            pos.y = 0.24f;
            cameraTransform.position = pos;
        }
        monsterGage.SetActive(false);
        monsterMatorSprite = monsterDamageMator.GetComponent<SpriteRenderer>();
        dnController = Resources.Load("Prefabs/damageNumberController") as GameObject;
        monsterDamageTime = 0.0f;
        
        GameObject purchaseObj = GameObject.Find("PurchaseObject");
        if(purchaseObj == null)
        {
            GameObject purchasePrefab = Resources.Load("PurchaseObject") as GameObject;
            purchaseObj = Instantiate(purchasePrefab, new Vector3(0.0f,0,-10.0f), Quaternion.identity) as GameObject;
            purchaseObj.name = "PurchaseObject";
        }
        // One gate per character for execSkill, in order pink, blue, yellow, green. setCanSkill
        // changes them.
        canSkills = new []{true,true,true,true};
        
        
        GameObject soundObject = GameObject.Find("SoundController");
        if (soundObject == null)
        {
            //create
            GameObject soundPrefab = Resources.Load("Prefabs/SoundController") as GameObject;
            soundObject = Instantiate(soundPrefab, new Vector3(0.0f, 0, -10.0f), Quaternion.identity) as GameObject;
            soundObject.name = "SoundController";

            DontDestroyOnLoad(soundObject);
        }
        soundController = soundObject.GetComponent<SoundController>();
        bgmController = soundController.bgmController;

        
        int adOff = PlayerPrefs.GetInt("adOff");
        
        float w = (float)Screen.height / (float)Screen.width;
        GameObject nendBanner = GameObject.Find("NendAdBanner");
        if(nendBanner != null)
        {
            NendAdBanner banner = nendBanner.GetComponent<NendAdBanner>();
            // setCameraPosition adds to Camera.main's current y, so this shift of -0.2 stacks on
            // the positions set above rather than replacing them. The ScoreAttack object, when
            // present, is moved by the same amount so it keeps its place on screen.
            if(w >= 1.6f && adOff == 0)
            {
                setCameraPosition(-0.2f);
                GameObject scoreAttack = GameObject.Find("ScoreAttack");
                if(scoreAttack != null)
                {
                    Vector3 wkpos = scoreAttack.transform.position;
                    wkpos.y -= 0.2f;
                    scoreAttack.transform.position = wkpos;
                }
            }
        }
        
        // Reset on every scene load. saveGameData does nothing while this is 1.
        PlayerPrefs.SetInt("gotItem",0);
        
        achievements[0] = 500;
        achievements[1] = 1000;
        achievements[2] = 3000;
        achievements[3] = 6000;
        achievements[4] = 10000;
        achievements[5] = 30000;
        achievements[6] = 60000;
        achievements[7] = 150000;
        achievements[8] = 350000;
        achievements[9] = 500000; 
        achievements[10] = 1000000;
        achievements[11] = 5000000;
        achievements[12] = 10000000;
        achievements[13] = 20000000;
        achievements[14] = 35000000; 
        
        // Loads each earned flag from the key "attack"+threshold, such as "attack500" for index 0.
        // It also fills achieveList so that each key maps to its index.
        for (int i = 0; i < 15; i++)
        {
            int val = PlayerPrefs.GetInt("attack"+achievements[i]);
            gotAchievements[i] = val;
            string key = string.Empty;
            
            switch (i)
            {
            case 0:
                key = "YOUR_ACHIEVEMENT_ID_01";
                break;
            case 1:
                key = "YOUR_ACHIEVEMENT_ID_02";
                break;
            case 2:
                key = "YOUR_ACHIEVEMENT_ID_03";
                break;
            case 3:
                key = "YOUR_ACHIEVEMENT_ID_04";
                break;
            case 4:
                key = "YOUR_ACHIEVEMENT_ID_05";
                break;
            case 5:
                key = "YOUR_ACHIEVEMENT_ID_06";
                break;
            case 6:
                key = "YOUR_ACHIEVEMENT_ID_07";
                break;
            case 7:
                key = "YOUR_ACHIEVEMENT_ID_08";
                break;
            case 8:
                key = "YOUR_ACHIEVEMENT_ID_09";
                break;
            case 9:
                key = "YOUR_ACHIEVEMENT_ID_10";
                break;
            case 10:
                key = "YOUR_ACHIEVEMENT_ID_11";
                break;
            case 11:
                key = "YOUR_ACHIEVEMENT_ID_12";
                break;
            case 12:
                key = "YOUR_ACHIEVEMENT_ID_13";
                break;
            case 13:
                key = "YOUR_ACHIEVEMENT_ID_14";
                break;
            case 14:
                key = "YOUR_ACHIEVEMENT_ID_15";
                break;
            default:
                break;
            }
            
            achieveList[key] = i;
        }
    }

    /// <summary>
    /// Moves Camera.main relative to its current y, so repeated calls add up.
    /// </summary>
    public void setCameraPosition(float num)
    {
        Vector3 pos = Camera.main.transform.position;
        pos.y += num;
        Camera.main.transform.position = pos;
    }
    
    /// <summary>
    /// iTween calls this by name when the damage meter's scale tween ends. Starting the red and
    /// yellow blink here means the countdown that hides the gauge starts only after the tween has
    /// finished.
    /// </summary>
    void OnCompleteCallbackBossDamageGage( string message )
    {
        monsterDamageTurnCount = 0;
        monsterDamageTurn = true;
    }
    
    /// <summary>
    /// Ends play once the monster's life reaches 0. It shows the panel modal to block the board,
    /// starts the monster's damage animation and turns off touches. It then resets every character
    /// to idle, except pink when its skill is active and its sixth tap has not yet fired.
    /// </summary>
    public void finishGame()
    {
        panelModal.SetActive(true);
        setMonsterDefeat(true);
        touchEnable = false;
        for(int i=0;i<4;i++)
        {
            status.gages[i].SetActive(false);
            if(i == 0 && status.skills[0] && !pinkSkillOn)
            {
                continue;
            }
            status.anims[i].Play("chara_idle");
            status.skills[i] = false;
            status.effectAnims[i].Play("blank");
            yuuAtk.SetActive(false);
        }
        
        string id = "pikoAttack";
        
        id = "YOUR_LEADERBOARD_ID";    
        // Stores the best single hit locally and reports it to the Social leaderboard.
        // ProcessSendScore only logs whether the report succeeded.
        PlayerPrefs.SetInt("maxDamage",maxDamage);
        Social.ReportScore(maxDamage, id, ProcessSendScore);
    }
    void ProcessSendScore(bool success)
    {
        if (success)
        print ("pikoAttack ok");
        else
        print ("pikoAttack ng");
    }
    
    /// <summary>
    /// Adds the hit to totalDamage. Outside score attack it also tweens the monster meter's x scale
    /// to the value returned by monsterLife for the new total over 1 s. A value of 0 or below snaps
    /// the meter to 0 and calls finishGame at once, without waiting for the tween.
    /// </summary>
    private void attackMonster(int num)
    {
        totalDamage += num;
        if(scoreAttackFlg)	return;
        
        monsterGage.SetActive(true);
        Hashtable parameters = new Hashtable();
        float rate = gameSettingsData.monsterLife(totalDamage);
        parameters.Add("x",rate);
        parameters.Add("time",1.0f);
        parameters.Add("oncompleteparams", "Complete");
        parameters.Add("oncompletetarget", gameObject);
        parameters.Add("oncomplete",    "OnCompleteCallbackBossDamageGage");
        
        monsterGage.SetActive(true);
        iTween.ScaleTo (monsterDamageMator, parameters);
        // Frames the gauge stays visible. Update only decrements this while the blink runs, so the
        // gauge hides about 60 frames after the tween completes.
        monsterGageCount = 60;
        if(rate <= 0)
        {
            Vector3 scale = monsterDamageMator.transform.localScale;
            scale.x = 0;
            monsterDamageMator.transform.localScale = scale;
            finishGame();
            
        }
    }
    
    /// <summary>
    /// Applies one damage value. It spawns the floating number, feeds attackMonster and the
    /// achievement check, and raises maxDamage when the hit beats it.
    /// </summary>
    public void createDamage(int num, float posX, float posY,int attacker)
    {
        // While pink's skill is active, the first six calls play puzzleTap1 to puzzleTap6 and the
        // charge animation. The sixth call, with pinkSkillCount at 5, sets pinkSkillOn, which
        // charaSkills turns into the skill's main phase. Later calls only keep counting.
        if(status.skills[0])
        {          
            if(pinkSkillCount <= 5)
            {
                bakuha.play("puzzleTap" + (1+pinkSkillCount));
                status.anims[0].Play("chara_attack_charge");
                if(pinkSkillCount == 5)
                    pinkSkillOn = true;
                pinkSkillCount++;  
                
            }
            else
                pinkSkillCount++;
        }
        
        GameObject damageNumber = Instantiate(dnController, new Vector3(0, 0, 0), Quaternion.identity) as GameObject;
        damageNumberController ctr = damageNumber.GetComponent<damageNumberController>();
        ctr.setDamage(num,posX,posY,attacker);
        attackMonster(num);
        ReportachievementScore(num);
        
        if(maxDamage < num)
        {
            maxDamage = num;
            
        }
        
        
    }
    
    /// <summary>
    /// For each threshold not yet earned that the single hit num reaches, it finds the key in
    /// achieveList and reports 100 % progress. Example: a hit of 1200 qualifies indices 0 (500) and
    /// 1 (1000). On success the callback marks the index as 2, and Update writes it to PlayerPrefs.
    /// </summary>
    public void ReportachievementScore(int num)
    {
        for(int i=0;i<15;i++)
        {
            // Because the index stays 0 until the report callback succeeds, every qualifying hit
            // before then reports that achievement again.
            if(gotAchievements[i] == 0 && achievements[i] <= num)
            {
                string achievementID = string.Empty;
                
                Debug.Log("アチーブメント" + achievementID + " を送信します。");
                
                foreach (DictionaryEntry data in achieveList)
                {
                    if((int)data.Value == i)
                    {
                        achievementID = (string)data.Key;
                        break;
                    }
                }

                // Only the callback's success path changes state. A failed report leaves the index
                // at 0, so a later qualifying hit retries it.
                Social.ReportProgress(achievementID, 100.0,    delegate(bool result)
                {
                    if(result) {
                        Debug.Log("Successfully reported achievement progress");
                        int idx = (int)achieveList[achievementID];
                        gotAchievements[idx] = 2;
                    }
                    else {
                        Debug.Log("Failed to report achievement");
                        
                    }
                });
                                
            }
        }
    }
    
    /// <summary>
    /// num is a character index 0..3 and indexes canSkills directly.
    /// </summary>
    public void setCanSkill(int num, bool flg)
    {
        canSkills[num] = flg;
    }
    

    
    /// <summary>
    /// Runs after every Awake, so gameSettingsData, status and the transforms are ready. It spawns
    /// the monster, sets how many characters are visible, starts the stage music, and restores a
    /// saved battle when one matches this stage.
    /// </summary>
    void Start()
    {
        maxDamage = PlayerPrefs.GetInt("maxDamage");
        
        GameObject monsterObject = GameObject.Find("monster");
        string pn = gameSettingsData.monsterName;
        // Score attack always uses monster prefab "000" and all 4 characters, whatever the stage
        // settings say.
        if(scoreAttackFlg)	pn = "000";
        GameObject boss = Resources.Load("Prefabs/GameGraphics/"+pn) as GameObject;
        monster = Instantiate(boss, new Vector3(0, gameSettingsData.monsterY, 0), Quaternion.identity) as GameObject;
        monsterTransform = monster.transform;
        monsterImageAnim = monster.GetComponent<Animator>();
        
        yuuAtk = GameObject.Find("yuuAtk");
        yuuAtkMesh = yuuAtk.GetComponent<tk2dTextMesh>();
        yuuAtk.SetActive(false);
        
        GameObject damageObj = GameObject.Find("monsterDamage");
        monsterDamageAnim = damageObj.GetComponent<Animator>();
        monsterEndY = gameSettingsData.monsterEndY;
        
        charaCount = gameSettingsData.charaCount;
        if(scoreAttackFlg)	charaCount = 4;
        status.setCharacterVisible(charaCount);
        
        int stage = PlayerPrefs.GetInt("stageNumber");
        
        // The music is only started when nothing is playing yet, so a BGM carried over from the
        // previous scene keeps playing. Stage 17 and up uses lastBattle, and those stages also
        // switch to the second background.
        if(!bgmController.getIsPlaying())
        {
            if(stage >= 17)
                bgmController.setBgm("lastBattle");
            else
                bgmController.setBgm("puzzle");
            bgmController.playBgm();
        }
        
        if(stage >= 17 && !scoreAttackFlg)
        {
            bgs[0].SetActive(false);
            bgs[1].SetActive(true);
        }

        // A save is restored only outside score attack, for the same stage number, and once the
        // tutorial flag is set. When any of these fails, the battle starts fresh.
        if(PlayerPrefs.GetInt("saveDataExist") == 1 && !scoreAttackFlg && PlayerPrefs.GetInt("saveDataStageNumber") == stage 
            && PlayerPrefs.GetInt("totorialFlg") == 1)
        {
            Vector3 memoriScale = memoriTransform.localScale;
            memoriScale.x = PlayerPrefs.GetFloat("saveBurstMemori");
            memoriTransform.localScale = memoriScale;
            burstGageTargetScale = memoriScale.x;
            
            // The saved tap count is read into a local and passed to setBurstMode, which adds it
            // to the field and recolors the board. burstGageTargetScale, set above, is reset to 0
            // by that call.
            int burstFl = PlayerPrefs.GetInt("saveBustFlag");
            if(burstFl == 1)
            {
                burstFlag = true;
                int burstCount = PlayerPrefs.GetInt("saveBurstCount");
                burstGage.SetActive(true);
                burstButtonAnim.Play("more_off");
                
                burstItems.SetActive(true);
                puzzleBg.SetActive(false);
                setBurstMode(burstCount);
            }
            else if(memoriScale.x >= 1)
            {
                // The same state skillFull sets, without the sound. Raising every attackDuration
                // to 290 lets each character act after 10 more frames.
                burstGage.SetActive(true);
                burstButtonAnim.Play("button_off");
                fullCharge = true;
                for(int i=0;i<4;i++)
                {
                    if(status.attackDuration[i] < 290)
                    {
                        status.attackDuration[i] = 290;
                    }
                }
            }
            else
            {
            } 
            // The saved value is accumulated damage, so getMonsterLife works out the remaining
            // life from it exactly as before the save.
            totalDamage = PlayerPrefs.GetInt("saveMonsterLife");
            
            for(int i=0;i<charaCount;i++)
            {
                Vector3 barScale = status.getSkillBarScale(i);
                
                barScale.x = PlayerPrefs.GetFloat("saveCharaSkillGauge" + i);
                
                status.setSkillBarScale(i,barScale);

                // A gauge saved as full lights the color and max images again. The clamp here only
                // changes the local copy after setSkillBarScale has already been called.
                if (barScale.x >= 1f)
                {
                    barScale.x = 1;
                    status.colorObjects[i].SetActive(true); 
                    status.maxImages[i].SetActive(true);
                }
            }

            // The number of burst panels on the saved board. getNewElement uses it up by making
            // that many new panels burst panels when the board is rebuilt.
            burstChangeCount = PlayerPrefs.GetInt("burstChangeCount");
        }
    }
    
    /// <summary>
    /// Called from Update at state 0, just before setInitPanels. Gems from PikoNotification are
    /// added to burstChangeCount, so they show up as burst panels on the first board.
    /// </summary>
    private void SetTimeSkillGem()
    {
        #region notification
        GameObject pnsPrefab = GameObject.Find("PNS");
        if (pnsPrefab != null)
        {
            PikoNotification pikoNotification = pnsPrefab.GetComponent<PikoNotification>();
            int skillGems = pikoNotification.GetSkillGems();
            burstChangeCount += skillGems;
        }
        #endregion
    }

    /// <summary>
    /// Turns pending skill gems into burst panels on the current board right away, one panel each
    /// in list order, with a change effect on each. Example: 3 gems and 42 panels give the first 3
    /// panels. Gems left over when the board has fewer panels go into burstChangeCount for future
    /// spawns.
    /// </summary>
    public void GetTimeSkillGem()
    {
        #region notification
        GameObject pnsPrefab = GameObject.Find("PNS");
        if (pnsPrefab != null)
        {
            PikoNotification pikoNotification = pnsPrefab.GetComponent<PikoNotification>();
            int skillGems = pikoNotification.GetSkillGems();
            if (skillGems > 0)
            {
                bakuha.play("shakin");
                for (int i = 0; i < panels.Count; i++)
                {
                    if (skillGems > 0)
                    {
                        Vector3 pos = panels[i].getMyPosition();
                        Instantiate(cbPrefab, new Vector3(pos.x, pos.y, pos.z), Quaternion.identity);
                        panels[i].setBurst();
                        skillGems--;
                    }
                    else
                        break;
                }
            }
            burstChangeCount += skillGems;
        }
        #endregion
        
    }
    
    /// <summary>
    /// Both prefabs are scene objects found in Awake and cloned at the origin. getNewElement
    /// positions the clone afterwards.
    /// </summary>
    private ballObject  createBall(bool miyaFlg = false)
    {
		if(miyaFlg)
		{
	        GameObject obj = Instantiate(ballMiyaPrefab, new Vector3(0,0, 0), Quaternion.identity) as GameObject;
        	ballObject ball = obj.GetComponent<ballObject>();
        	return ball;
		}
		
        GameObject obj2 = Instantiate(prefub, new Vector3(0,0, 0), Quaternion.identity) as GameObject;
        ballObject ball2 = obj2.GetComponent<ballObject>();
        return ball2;
    }
    
    /// <summary>
    /// Picks a random spot over the monster. Random.Range with ints excludes its maximum, so x = (6
    /// - 0..11)/10 lies in -0.5..0.6 and y = (40 - 0..9)/10 lies in 3.1..4.0.
    /// </summary>
    private void createBombWrapper(int damage, int attacker)
    {
        float x = (float)(6 - Random.Range(0,12))/10.0f;
        float y = (float)(40 - Random.Range(0,10))/10.0f;
        createBomb(x, y, damage,attacker);
    }
    
    private void setDamage(GameObject ballObj, int damage, int attacker)
    {
        bombAnim obj = ballObj.GetComponent<bombAnim>();
        obj.setDamage(damage,attacker);
    }
    
    /// <summary>
    /// Burst mode and the blue skill each double the damage, so a 50 hit becomes 200 when both
    /// apply. The doubled value is also what pink's skill adds to its upper-punch total until the
    /// upper punch has fired.
    /// </summary>
    private void createBomb(float x, float y,int damage,int attacker)
    {
        if(burstFlag)
        {
            damage = damage*2;
        }
        if(blueSkillTime>0)
        {
            damage = damage * 2;
            blueSkillTime--;
        }
        
        setMonsterDefeat(true);
        GameObject bombObj = Instantiate(bomb, new Vector3(x, y, 0), Quaternion.identity) as GameObject;
        setDamage(bombObj,damage,attacker);
        if(status.skills[0] && !pinkUpperFlag)
        {
            pinkSumDamage += damage;
        }
        
        
    }
    
    /// <summary>
    /// Sends a light from a panel outward and up by a random 0.5 to 2 units on its own side, then
    /// to (0, 3). Over the same 1.1 s it shrinks from about 5.5–7 to 0.2, and when the scale tween
    /// ends, "complete" is called on the light itself.
    /// </summary>
    private void createMiyaLight(float x,float y)
    {
        float wkPosx = 0.0f;
        float wkPosy = y + Random.Range(0.5f,2.0f);
        if(x < 0.0f)
        {    
            wkPosx = x-1.0f*Random.Range(0.5f,2.0f);
        }
        else
        {
            wkPosx = x+Random.Range(0.5f,2.0f);
        }
        Vector3[] array = new Vector3[2];
        array[0] = new Vector3(wkPosx,wkPosy,0);
        array[1] = new Vector3(0,3,0);
        
        GameObject lightObj = Instantiate(miyaLight, new Vector3(x, y, 0), Quaternion.identity) as GameObject;
        iTween.MoveTo(lightObj,iTween.Hash("path",array,"time",1.1f,"easetype",iTween.EaseType.easeInCubic));
        float wkSize = Random.Range(0.5f,2.0f);
        Vector3[] array2 = new Vector3[2];
        array2[0] = new Vector3(5.0f+wkSize,5.0f+wkSize,1);
        array2[1] = new Vector3(0.2f,0.2f,1);
        iTween.ScaleTo(lightObj, iTween.Hash("scale",array2,"time", 1.1f, "oncomplete", "complete", "oncompletetarget", lightObj,"easetype",iTween.EaseType.easeInCubic));    
    }
    
    /// <summary>
    /// Used for pink's upper punch. It applies the same burst and blue doubling as createBomb, but
    /// places one enlarged bomb at the center above the board instead of a random spot.
    /// </summary>
    private void createBigBomb(int damage, float scale, int attacker)
    {
        if(burstFlag)
        {
            damage = damage*2;
        }
        if(blueSkillTime>0)
        {
            damage = damage * 2;
            blueSkillTime--;
        }
        
        setMonsterDefeat(true);
        
        GameObject bombObj = Instantiate(bomb, new Vector3(0, 4.0f, 0), Quaternion.identity) as GameObject;
        
        Vector3 localScale = bombObj.transform.localScale;
        localScale.x = scale;
        localScale.y = scale;
        bombObj.transform.localScale = localScale;
                
        setDamage(bombObj,damage,attacker);
    }
    
    /// <summary>
    /// Yellow skill hit, placed at (0, 4.5) with the larger bomb prefab. It always passes 2,
    /// yellow's index, to setDamage, and adds to pink's upper total like createBomb does.
    /// </summary>
    private void createMiyaBomb(int damage, float scale)
    {
        if(burstFlag)
        {
            damage = damage*2;
        }
        if(blueSkillTime>0)
        {
            damage = damage * 2;
            blueSkillTime--;
        }
        
        setMonsterDefeat(true);
        
        GameObject bombObj = Instantiate(bigBomb, new Vector3(0, 4.5f, 0), Quaternion.identity) as GameObject;
        
        Vector3 localScale = bombObj.transform.localScale;
        localScale.x = scale;
        localScale.y = scale;
        bombObj.transform.localScale = localScale;
                
        if(status.skills[0] && !pinkUpperFlag)
        {
            pinkSumDamage += damage;
        }
        
        setDamage(bombObj,damage,2);
    }
    
    private bombAnim createBombNew(float x, float y)
    {
        GameObject bombObj = Instantiate(bombNew, new Vector3(x, y, 0), Quaternion.identity) as GameObject;
        bombAnim obj = bombObj.GetComponent<bombAnim>();
        return obj;
    }
    
    /// <summary>
    /// Depth-first flood fill from the tapped panel. A same-colored neighbor joins removeList only
    /// when both it and the current panel are not locked (touchEnableCnt 0), and the fill then
    /// recurses from it. Each added burst panel bumps skillPanels.
    /// </summary>
    private void check(GameObject piece)
    {
        ballObject ball = piece.GetComponent<ballObject>();
        for (int i = 0; i < ball.neighbors.Count; i++)
        {

			int dummycolor = int.Parse(ball.neighbors[i].color)-1;

            //色が同じ
            if(ball.color == ball.neighbors[i].color && ball.touchEnableCnt == 0 && ball.neighbors[i].touchEnableCnt == 0)
            {
                //選択リストに登録済み、又は、ドラッグ先が判定対象（対角線上）でない
                string key = "r" + ball.neighbors[i].id;
                // The set check comes before the recursion, so every panel is visited at most once
                // even though neighbor links go both ways.
                if (removedList[key] == null)
                {
                    //選択リストに追加
                    removeList.Add(ball.neighbors[i]);
                    burstPanelNum++;
                    //選択リストに追加
                    removedList.Add(key, true);
                    check(ball.neighbors[i].ball);
                    if(ball.neighbors[i].getBurst())
                    {
                    	skillPanels++;
                    }
                    
                }
            }
            else if(burstFlag)
            {
                // In burst mode, neighbors of another color around any panel in the group are also
                // removed. The fill does not continue from them, and they do not count toward
                // burstPanelNum.
                string key = "r" + ball.neighbors[i].id;
                if (removedList[key] == null)
                {
                    //選択リストに追加
                    removeList.Add(ball.neighbors[i]);
                    //選択リストに追加
                    removedList.Add(key, true);
                    if(ball.neighbors[i].getBurst())
                    {
                    	skillPanels++;
                    }
                }
            }
        }

    }


    /// <summary>
    /// The same fill as check, used for the hint: it lights every same-colored, unlocked panel
    /// connected to the start panel. The start panel itself is lit only when a neighbor reaches it
    /// back.
    /// </summary>
    private void checkNotice(GameObject piece)
    {
        ballObject ball = piece.GetComponent<ballObject>();
        for (int i = 0; i < ball.neighbors.Count; i++)
        {
            //色が同じ
            if(ball.color == ball.neighbors[i].color && ball.touchEnableCnt == 0 && ball.neighbors[i].touchEnableCnt == 0)
            {
                //選択リストに登録済み、又は、ドラッグ先が判定対象（対角線上）でない
                string key = "r" + ball.neighbors[i].id;
                if (noticeList[key] == null)
                {
                    //選択リストに追加
                    ball.neighbors[i].showNotice();
                    noticeList.Add(key,true);
                    checkNotice(ball.neighbors[i].ball);
                }
            }
        }
    }
    
    /// <summary>
    /// Unlinks the panel before destroying it. Neighbors drop it from their lists and clear any
    /// bottomBall pointing at it, so no panel keeps a reference to a destroyed object.
    /// </summary>
    private void removePanel(ballObject b)
    {
        createBombNew(b.positionX,b.positionY);
        
        for (int j = 0; j < b.neighbors.Count; j++)
        {
            if(b.neighbors[j].bottomBall == b)
            {
                b.neighbors[j].bottomBall = null;
            }
            b.neighbors[j].neighbors.Remove(b);
        }
        panels.Remove(b);
        Destroy(b.ball);
    }
    
    /// <summary>
    /// Returns false when any skill cutscene object among the visible characters is active, and
    /// true otherwise.
    /// </summary>
    public bool skillNow()
    {
        for(int i=0;i<charaCount;i++)
        {
            if(skillObjects[i].activeSelf)
            {
                return false;
            }
        }
        return true;
    }
    
    /// <summary>
    /// A skill can start only when it is not already running, its gauge is full (x scale 1) and the
    /// character is idle.
    /// </summary>
    public bool checkCanSkill(int num)
    {
        if(status.skills[num])
        {
            return false;
        }
        if((float)status.getSkillBarScale(num).x < 1.0f)
        {
            return false;
        }
        
        return status.CheckCharacterIDLEAnimation(num);
    }
    
    /// <summary>
    /// Marks the skill as running and moves its gauge to x 8. Only the non-pink skills set
    /// isSkillActive here; pink's is set by charaSkills after its sixth tap.
    /// </summary>
    public bool checkExecSkill(int num)
    {
        if(!checkCanSkill(num))
        {
            return false;
        }
        
        status.skills[num] = true;
        Vector3 target = status.skillGagesTransforms[num].position;
        target.x = 8.0f;
        status.skillGagesTransforms[num].position = target;
        if(num != 0)
            isSkillActive = true;
        
        return true;
    }
    
    /// <summary>
    /// Starts the yellow skill. Touches stay off while the real board is hidden and stored in
    /// panelsBk. Setting yellowSkillFlg last hands control to checkSkill, which builds the
    /// temporary grid, and stops FixedUpdate from moving panels.
    /// </summary>
    private IEnumerator execMiyaSkill()
    {
        int skillNum = 2;
        touchEnable = false;
        
        bool ok = true;
        for(int i=0;i<panels.Count;i++)
        {
            ballObject wk = panels[i];
            if(wk.fall)
            {
                ok = false;
                break;
            }
        }
        // When a panel is still falling, yielding a non-null object waits one frame before the
        // board is stored.
        if(!ok)
        {
            //待機
            yield return panels;
        }
        yellowShowAttackIdle = false;
        yellowLv = gameSettingsData.getSkillLv(skillNum);
        yellowTouchFlg = false;
        yellowSkillCnt = 0;
        yellowColor = 1;
        yellowDuration = 0;
        
        skillObjects[skillNum].SetActive(true);
        bakuha.play("skillVoice2");
        bakuha.play("skillSound2");
        
        for(int i=0;i<panels.Count;i++)
        {
            ballObject wk = panels[i];
            GameObject piece = wk.ball;
            panelsBk.Add(wk);
            // Neighbor lists are emptied so the hidden panels do not link to the temporary grid.
            // The normal board's match scan skips them while yellowSkillFlg is set.
            panels[i].neighbors = new List<ballObject>();
            
            piece.SetActive(false);
            
        }
        panels.Clear();

        yellowSkillFlg = true;
    }
    
    /// <summary>
    /// Public entry point that arms the end of the blue skill. Example: level 1 gives 10+1+0 = 11
    /// doubled bombs, and level 3 gives 10+3+4 = 17. Until it runs, blueSkillFlg stays false and
    /// Update does not end the skill.
    /// </summary>
    public void setBlueSkillFlg()
    {
        int level = gameSettingsData.getSkillLv(1);
        blueSkillTime = 10 + (level + (level-1) * 2);
        blueSkillFlg = true;
    }
    
    /// <summary>
    /// Starts a character's skill from the tapped character object's name. Each branch needs its
    /// canSkills gate and checkExecSkill to pass. On any other name, or when a gate is false,
    /// nothing happens.
    /// </summary>
    public void execSkill(string charaName)
    {
        int attacker = 0;
        if(charaName == "pink_idle_01" && canSkills[0])
        {
            
            if(!checkExecSkill(attacker))
                return;
                
            pinkSkillOn = false;
            pinkUpperFlag = false;
            pinkSumDamage = 0;
            // Pink's damage per small bomb is the base damage times the skill level, e.g. 30 at
            // level 2 gives 60. The skill only waits here; the taps counted in createDamage start
            // it.
            int level = gameSettingsData.getSkillLv(attacker);
            pinkDamage = gameSettingsData.getDamage(attacker);
            pinkDamage = pinkDamage * level;
            pinkSkillLv = level;
            status.anims[attacker].Play("chara_attack_wait");
            status.effectAnims[attacker].Play("fire");
            bakuha.play("puzzleTap1");
            pinkSkillCount = 0;
            pinkSkillFlg = false;  
        }
        else if(charaName == "blue_idle_01" && canSkills[1])
        {
            attacker = 1;
            
            if(!checkExecSkill(attacker))
                return;
            // Clearing the flag and the count keeps Update from ending blue until setBlueSkillFlg
            // arms it again.
            blueSkillFlg = false;
            blueSkillTime = 0;
            bakuha.play("skillVoice1");
            skillObjects[attacker].SetActive(true);
        }
        else if(charaName == "yellow_idle01" && canSkills[2])
        {
            attacker = 2;
            if(!checkExecSkill(attacker))
                return;
            // The board swap runs as a coroutine so it can wait for falling panels.
            miyaPanelState = 0;
            yellowCount = 0;
            StartCoroutine("execMiyaSkill");
        }
        else if(charaName == "green_idle_01" && canSkills[3])
        {
            attacker = 3;
            if(!checkExecSkill(attacker))
                return;
            int level = gameSettingsData.getSkillLv(attacker);
            // greenDamage restarts at the base on every green skill, and each boss tap then adds
            // the base again.
            if(greenDamageBase == 0)
                greenDamageBase = gameSettingsData.getDamage(attacker);
            greenDamage = greenDamageBase;
            status.effectAnims[3].Play("tap");
            greenSkillTime = Time.time;
            skillObjects[attacker].SetActive(true);
            bakuha.play("skillVoice3");
            greenSkillStart = true;
            yuuAtk.SetActive(true);
            // The skill ends 7 seconds after starting.
            StartCoroutine("YuuSkillEnd");
        }
    }    
    
    
    /// <summary>
    /// Color for a cell of the yellow grid. Cells in the centered box from 4-cnt to 4+cnt on both
    /// axes get yellowColor, which wraps to 1 above 4. Other cells get a diagonal color that avoids
    /// yellowColor. Example with count 0 and yellowColor 2: only (4,4) is in the box. For (2,6), y
    /// wraps to 1, giving 2-1+1 = 2, which equals yellowColor, so it becomes 4.
    /// </summary>
    private int getYellowSkillColor(int x,int y)
    {
        int min = 4 - yellowSkillCnt;
        int max = min + yellowSkillCnt*2;
        if(x >= min && x <= max && y >= min && y <= max)
        {
            if(yellowColor > 4)
            {
                yellowColor = 1;
            }
            return yellowColor;
        }
        
        if(x > 5)	x = 1;
        if(y > 5)   y = 1;
        int ret = x-1+y;
        if(ret > 5)
        {
            ret -= 5;
        }
        if(ret == yellowColor)
        {
            if((ret+2) > 5)
            {
                ret -= 2;
            }
            else
            {
                ret += 2;
            }
        }
        return ret;
    }
    
    /// <summary>
    /// Score attack keeps the life in a public field set from outside. Normal play gets it from
    /// settings based on the damage dealt so far.
    /// </summary>
    private int getMonsterLife()
    {
        if(scoreAttackFlg)	return scoreAttackMonsterLife;
        return gameSettingsData.getMonsterLife(totalDamage);
    }
    
    /// <summary>
    /// Starts (true) or stops (false) the monster's damage animation. Once life is 0, any call is
    /// forced to true, which also resets the shake count to 16.
    /// </summary>
    public void setMonsterDefeat(bool b)
    {
        if(getMonsterLife() == 0)
        {
            b = true;

        }
        monsterDefeat = b;
        
        
        if(b)
        {
            monsterDamageCount = 16;
            monsterImageAnim.Play("damage");
        }
        else
        {
            monsterImageAnim.Play("move");   
        }
    }
    
    /// <summary>
    /// Pauses through Time.timeScale, which also stops Update at its first check. On resume the
    /// stored bgm is played again if it stopped; bgm is only set once Update's soundStart count
    /// reaches 20.
    /// </summary>
    public void pauseAllData(bool flg)
    {
        isPause = flg;
        if(flg)
        {
            Time.timeScale = 0;
        }
        else
        {
            Time.timeScale = 1;
            print(bgm.getIsPlaying());
            if (!bgm.getIsPlaying())
                bgm.playBgm();
        }
    }
    
    public void pauseBgm()
    {
        bgm.pauseBgm();
    }
    
    /// <summary>
    /// Returns a character to normal after its skill. It empties the gauge, moves it back to its
    /// stored position and hides the full indicators. It does nothing if the skill is not running.
    /// </summary>
    public void skillEnd(int num)
    {
        if(status.skills[num])
        {
            Vector3 barScale = status.getSkillBarScale(num);
            barScale.x = 0.0f;
            status.setSkillBarScale(num,barScale);
            
            Vector3 target = status.skillGagesTransforms[num].position;
            target.x = status.skillBarPositions[num];
            status.skillGagesTransforms[num].position = target;
            status.skills[num] = false;
            status.colorObjects[num].SetActive(false);
            status.maxImages[num].SetActive(false);
            if(num == 3)
            {
                yuuAtk.SetActive(false);
            }
        }
    }
    
    

    /// <summary>
    /// Gives every panel of one ring the current yellowColor, both visually and in color, which the
    /// tap handler uses for damage.
    /// </summary>
    private void setMiyaPanels(ballObject[] balls)
    {
        for(int i=0;i<balls.Length;i++)
        {
            string colorCode = "00"+yellowColor;
            balls[i].setColor(colorCode);
            balls[i].color = colorCode;
        }
    }
    
    /// <summary>
    /// The three rings of the yellow grid: 6 inner, 14 middle and 22 outer cells, together 42.
    /// checkSkill fills them and the tap handler removes them.
    /// </summary>
    private ballObject[] miyaPanels1;
    private ballObject[] miyaPanels2;
    private ballObject[] miyaPanels3;
    /// <summary>
    /// How many rings are colored so far (0 to 3). A yellow tap removes that many rings, and at 0
    /// it is a miss.
    /// </summary>
    private int miyaPanelState;
    
    /// <summary>
    /// Animates the yellow grid one step every 6 frames while touches are enabled. Step 0 rebuilds
    /// the whole grid gray, and steps 1–3 color the inner, middle and outer ring. After step 3 the
    /// cycle restarts with the next yellowColor. gameSettingsData.skip is on only during each step.
    /// </summary>
    void checkSkill()
    {
        if(yellowSkillFlg && touchEnable)
        {
            if(yellowDuration == 6)
            {
                
                yellowDuration = 0;
                yellowTouchFlg = false;
            }
            yellowDuration++;
            
            if(!yellowTouchFlg)
            {
                gameSettingsData.skip = true;
                

                // Destroys the previous temporary grid. The first time, panels is already empty
                // because execMiyaSkill cleared it.
                if(yellowSkillCnt == 0)
                {
                    //消す
                    miyaPanelState = 0;
                    miyaPanels1 = new ballObject[6];
                    miyaPanels2 = new ballObject[14];
                    miyaPanels3 = new ballObject[22];
                    int j0 = 0;
                    int j1 = 0;
                    int j2 = 0;
                    
                    for (int i = 0; i < panels.Count; i++)
                    {
                        ballObject wk = panels[i];
                        GameObject piece = wk.ball;
                        Destroy(piece);
                    }
                    panels.Clear();
                    
                    for (int y = 1; y < vCnt; y++)
                    {
                        for (int x = 1; x < hCnt; x++)
                        {
                            ballObject element = getNewElement(x, y,getYellowSkillColor(x,y),true);
                            // Rings by position. Rows 3–4 by columns 3–5 give 2×3 = 6. Rows 2–5 by
                            // columns 2–6 give 20, minus those 6, which leaves 14. The remaining
                            // 22 of the 42 cells form the outer ring.
                            if(( y >= 3 && y <= 4) && (x >= 3 && x <= 5) )
                            {
                                miyaPanels1[j0] = element;
                                j0++;
                            }
                            else if(( y >= 2 && y <= 5) && (x >= 2 && x <= 6) )
                            {
                                miyaPanels2[j1] = element;                   
                                j1++;
                            }
                            else
                            {
                                miyaPanels3[j2] = element;
                                j2++;
                            }
                            element.setColor("miss");
                            element.setBoundToEmpty();
                        }
                    }
                }
                else if(yellowSkillCnt == 1)
                {
                    miyaPanelState = 1;
                    setMiyaPanels(miyaPanels1);
                }
                else if(yellowSkillCnt == 2)
                {
                    miyaPanelState = 2;
                    setMiyaPanels(miyaPanels2);
                }
                else
                {
                    miyaPanelState = 3;
                    setMiyaPanels(miyaPanels3);
                }
                
                // Count 4 wraps to 0, so the next step clears the rings again and colors them in
                // the next color.
                yellowSkillCnt++;
                if(yellowSkillCnt == 4)
                {
                    yellowSkillCnt = 0;
                    yellowColor++;
                }
                yellowTouchFlg = true;
                gameSettingsData.skip = false;
            }
        }
    }
    float monsterTime = 0.0f;
    int durationTimeEnd;
    bool monsterStop = false;
    int monsterPikapika = 0;
    public GameObject defeatEffect;
    bool iOSShopOpened;
    
    
    int stateCount = 0;
    
    int soundStart;

    int burstCombo;
    int burstComboTime;
    int burstChangeCount;
    int skillPanels;
    
    /// <summary>
    /// Runs while the monster is damaged or dead. When dead, the first frame starts the flash,
    /// frame 70 plays the defeat effect, and frames in between return early so the monster holds
    /// still. From frame 160 on it shakes and sinks 0.01 per frame to monsterEndY. It then shows
    /// the winning characters and sets a 10-frame countdown that opens the end board.
    /// </summary>
    void monsterShake(int monsterLife)
    {
        if(monsterLife == 0 && !monsterStop)
        {
            if(monsterPikapika == 0)
            {
                setMonsterDefeat(true);
                
                monsterPikapika++;
                pikapika.SetActive(true);
                return;
            }
            else
            {
                monsterPikapika++;
                if(monsterPikapika == 70)
                {
                    this.bakuha.play("defeat");
                    this.defeatEffect.SetActive(true);
                    return;
                }
                else if(monsterPikapika >= 160)
                {
                    monsterPikapika++;
                    for(int i=0;i<4;i++)
                    {
                        skillObjects[i].SetActive(false);
                    }
                    
                }
                else
                {
                    return;
                }
            }
        }
        Vector3 pos = monsterTransform.position;
        // Flips x between +0.2 and -0.2 at most once every 0.02 s, so the shake rate does not
        // depend on frame rate.
        if(monsterTime > 0.02f && !monsterStop)
        {
            float size = 0.2f;
            if(pos.x < 0)
            {
                pos.x = size;
            }
            else
            {
                pos.x = -size;
            }
            monsterTime = 0;
        }
        
        monsterTime += Time.deltaTime;
        
        if(monsterLife == 0 && durationTimeEnd == 0)
        {
            if(pos.y > monsterEndY)
            {
                pos.y -= 0.01f;
            }
            else
            {
                setMonsterDefeat(false);
                for(int i=0;i<4;i++)
                {
                    status.characters[i].SetActive(false);
                    if(i < charaCount)
                    {
                        status.charactersWin[i].SetActive(true);
                    }
                }
                durationTimeEnd = 10;
                monsterStop = true;
                pos.x = 0;
            }
        }
        else
        {
            // Alive: the shake stops and re-centers when the 16-frame count set by
            // setMonsterDefeat runs out.
            monsterDamageCount--;
            if(monsterDamageCount == 0)
            {
                setMonsterDefeat(false);
                pos.x = 0;
            }
        }
        monsterTransform.position = pos;
        
    }
    
    /// <summary>
    /// Called when the burst gauge fills. It shows the burst button and raises each character's
    /// turn counter to at least 290, so an idle character acts after 10 more frames.
    /// </summary>
    public void skillFull()
    {
        bakuha.play("skillActive");
        burstGage.SetActive(true);
        burstButtonAnim.Play("button_off");
        fullCharge = true;
        for(int i=0;i<4;i++)
        {
            if(status.attackDuration[i] < 290)
            {
                status.attackDuration[i] = 290;
            }
        }
    }

    /// <summary>
    /// Damage for clearing removeCount panels. Colors 001–004 use the matching character's damage
    /// from settings and play its panel effect. Any other color deals 10 per panel. Example: 5
    /// panels of 005 give 50.
    /// </summary>
    int getDamage(string color, int removeCount)
    {
        int wk = 4;
        switch (color) {
        case "001":
            wk = 0;
            break;
        case "002":
            wk = 1;
            break;
        case "003":
            wk = 2;
            break;
        case "004":
            wk = 3;
            break;
        }
        
        int oneDamage = 10;
        if(wk < 4)
        {
            status.playPanelEffect(wk);
            oneDamage = gameSettingsData.getDamage(wk);
        }
        
        return removeCount*oneDamage;
    }
    
    /// <summary>
    /// Fills the gauge of the character whose color was cleared; color 005 maps to index 4 and is
    /// skipped. The gain is 0.01 per panel plus 0.34 per burst panel. Example: 4 panels with 1
    /// burst give 0.04+0.34 = 0.38, and the gauge is clamped at 1 when full.
    /// </summary>
    void chargeSkillGage(ballObject touch, float count)
    {
        int no = (int.Parse(touch.color) - 1);
        if(no < 4)
        {
            // check only counts burst panels among neighbors it adds, so the tapped panel is
            // counted here.
            if(touch.getBurst())
            {
            	skillPanels++;
            }
            
            Vector3 scale = status.getSkillBarScale(no);
            float targetRate = 0.01f * ((float)count) + 0.34f * skillPanels;
            scale.x = scale.x + targetRate;
            if(scale.x >= 1)
            {
                scale.x = 1;
                status.colorObjects[no].SetActive(true); 
                status.maxImages[no].SetActive(true);
            }
            status.setSkillBarScale(no,scale);
        }
    }
    
    /// <summary>
    /// Level the burst gauge moves toward. Update raises the displayed scale by 0.005 per frame
    /// until it reaches this level.
    /// </summary>
    private float burstGageTargetScale;
    /// <summary>
    /// Main loop; the order of steps matters. Saving achievements and the music start run even
    /// while isPause is set. A single tap is then handled before the board scan, so a tap's
    /// removals and a yellow-board swap are seen by the same frame's refill. Skills, the yellow
    /// grid step and the camera shake run last.
    /// </summary>
    void Update()
    {
        if(Time.timeScale == 0)
            return;
        
        // Earned achievements are written to PlayerPrefs here, on the main loop, after the report
        // callback has marked them 2.
        for(int i=0;i<15;i++)
        {
            if(gotAchievements[i] == 2)
            {
                gotAchievements[i] = 1;
                PlayerPrefs.SetInt("attack" + achievements[i],1);
                PlayerPrefs.Save();
            }
        }
        
        // Waits 20 frames before taking the BGM controller and playing music, unless BGMMute is
        // set. This also sets the bgm field that the pause methods use.
        if(soundStart == 20)
        {
            GameObject soundObject = GameObject.Find("SoundController");
            SoundController soundController = soundObject.GetComponent<SoundController>();
            bgm = soundController.bgmController;
            if(PlayerPrefs.GetInt("BGMMute") == 0)
            {
                if(!bgm.getIsPlaying())
                    bgm.playBgm();
            }
            soundStart++;
        }
        else if(soundStart < 20)
        {
            soundStart++;
        }
        
        if(isPause)
        {
            return;
        }
        
        if(burstFlag)
        {
            burstComboTime++;
        }
        
        // Blinks the damage meter: yellow at count 5, red at 10, then it starts over. After
        // monsterGageCount frames the meter turns red and hides.
        if(monsterDamageTurn)
        {
            if(monsterDamageTurnCount == 10)
            {
                monsterDamageTurnCount = 0;
                monsterMatorSprite.color = new Color(1,0,0,1);
            }
            else
            {
                if(monsterDamageTurnCount == 5)
                {
                    monsterMatorSprite.color = new Color(1,1,0,1);   
                }
            }
            monsterDamageTurnCount++;
            if(monsterGageCount == 0)
            {
                monsterDamageTurn = false;
                monsterMatorSprite.color = new Color(1,0,0,1);  
                monsterGage.SetActive(false); 
            }
            else
            {
                monsterGageCount--;
            }
        }
        bool startMyLight = false;
        int monsterLife = getMonsterLife();
        if(monsterDamageCount > 0 || monsterLife == 0)
        {
            monsterShake(monsterLife);   
        }
        
        if(monsterLife == 0)
        {
            endGame = true;
        }
        
        // State 0 lasts one frame: pending gems go into burstChangeCount before the first board is
        // built, so they appear as burst panels.
        if(state == 0)
        {
            state=1;
            SetTimeSkillGem();
            setInitPanels();
        }
        else if(state == 1)
        {
            // The countdown that monsterShake sets when the monster reaches its end position. At 0
            // it shows the end board and moves to state 2.
            if(durationTimeEnd > 0)
            {
                durationTimeEnd--;
                if(durationTimeEnd == 0)
                {
                    this.endBord.SetActive(true);
                    bakuha.play("win");
                    bakuha.play("yatta");
                    state = 2; 
                    stateCount = 0;
                }
            }

            bool wkExchange = false;
            Vector3 scale = memoriTransform.localScale;
            
            // A press needs a collider under the point (OverlapPoint) before the downward raycast
            // picks the object. The tap is then handled by the hit object's tag.
            if(touchEnable && Input.GetMouseButtonDown (0))
            {
                Vector2 wp = Camera.main.ScreenToWorldPoint(Input.mousePosition);                 
                Vector2 touchPos = new Vector2(wp.x, wp.y); 
                
                //どの画面にタッチしたかを判定する
                var collider = Physics2D.OverlapPoint(touchPos); // レイヤ0のオブジェクトを参照
                if(collider)
                {
                    RaycastHit2D hit = Physics2D.Raycast (touchPos, -Vector2.up);
                                        
                    if(hit)
                    {
                        // Any hit resets the hint timer and the tap state, and hides the current
                        // hint during this frame's scan.
                        noticeCount = 0;
                        wkExchange = true;
                        removeList = new List<ballObject>();
                        removedList = new Hashtable();
                        burstPanelNum = 0;
                        isNotice = false;
                        GameObject t = hit.collider.gameObject;
                        
                        if (t != null)
                        {
                            // A tap on the yellow grid ends the yellow skill whether it hits or
                            // misses. startMyLight makes this frame's scan restore and show the
                            // real board.
                            if(t.tag == "gem" && yellowSkillFlg)
                            {
                                ballObject touch = t.GetComponent<ballObject>();
                                yellowSkillFlg = false;
                                if(miyaPanelState > 0)
                                {
                                    bakuha.play("biribiri");
                                    startMyLight = true;
                                    yellowCount = 1;
                                    // Removes every ring colored so far. At state 3 that is all 42
                                    // cells, which triggers the triple damage below.
                                    if(miyaPanelState >= 3)
                                    {
                                        foreach(ballObject wk in miyaPanels3)
                                        {
                                            removeList.Add(wk);
                                        }
                                    }
                                    if(miyaPanelState >= 2)
                                    {
                                        for(int i=0;i<miyaPanels2.Length;i++)
                                        {
                                            removeList.Add(miyaPanels2[i]);
                                        }
                                    }
                                    if(miyaPanelState >= 1)
                                    {
                                        for(int i=0;i<miyaPanels1.Length;i++)
                                        {
                                            removeList.Add(miyaPanels1[i]);
                                        }
                                    }
                                    
                                    // Damage is the tapped color's per-panel damage times the
                                    // rings' panel count times the yellow skill level. It is only
                                    // stored here; miyaHasha applies it with createMiyaBomb.
                                    chargeSkillGage(touch,removeList.Count);
                                    
                                    int wkDamage = getDamage(touch.color,removeList.Count);
                                    miyaDamage = wkDamage*yellowLv;
                                    // Removing the whole board, maxPanelNum gems, triples the damage.
                                    if(removeList.Count >= maxPanelNum)
                                    {
                                        miyaDamage = miyaDamage*3;
                                    }
                                    for(int i=0;i<removeList.Count;i++)
				                    {
                                        Vector3 wk = removeList[i].getMyPosition();
                                        createMiyaLight(wk.x,wk.y);
				                    }
                                    foreach(ballObject wk in removeList)
                                    {
                                        this.removePanel(wk);
                                    }
                                }
                                else
                                {
                                    bakuha.play("missTap");
                                    bakuha.stop();
                                    
                                    status.effectAnims[(int)2].Play("hassha");
                                    startMyLight = true;
                                    status.anims[2].Play("chara_attack_action");
                                }
                                
                            }
                            else if(t.tag == "gem")
                            {
                                // A falling panel cannot be tapped. A group counts as a match when
                                // burstPanelNum, the group size, is at least 3.
                                ballObject touch = t.GetComponent<ballObject>();
                                if(!touch.fall)
                                {
                                    skillPanels = 0;
                                    removedList.Add("r"+touch.id, true);
                                    removeList.Add(touch);
                                    check(t);
                                    if(burstPanelNum > 0)
                                    {
                                        burstPanelNum++;
                                    }
                                    
                                    // In the tutorial, only the expected trio counts at states 0
                                    // and 4. Any other tap there, and any tap at other non-free
                                    // states, sets burstPanelNum to 1, so it does not clear.
                                    // Tutorial misses also skip the miss lock below.
                                    if(tutorialFlg)
                                    {
                                        if(tutorialState != 10 && tutorialState != 17 && tutorialState != 30)
                                        {
                                            bool correct = false;
                                            if(tutorialState == 0 || tutorialState == 4)
                                            {
                                                
                                                ballObject [] targetTaps = tap0;
                                                if(tutorialState == 0)
                                                    targetTaps = tap0;
                                                else if(tutorialState == 4)
                                                    targetTaps = tap1;
                                                    
                                                for(int i=0;i<3;i++)
                                                {
                                                    if(targetTaps[i].id == touch.id)
                                                    {
                                                        correct = true;
                                                        if(tutorialState == 0)
                                                            tutorialState = 1;
                                                        else
                                                            tutorialState = 5;
                                                        break;
                                                    }
                                                }
                                            }
                                            
                                            if(!correct)
                                            {
                                                burstPanelNum = 1;   
                                            }
                                        }
                                        else
                                        {
                                            if(!burstFlag && tutorialState == 10)
                                            {
                                                tutorialState++;
                                            }
                                            else if(tutorialState == 30)
                                            {
                                            }
                                        }
                                    }
                                    
                                    if(burstPanelNum >= 3)
                                    {
                                        if(burstFlag && !tutorialFlg)
                                        {
                                            // Burst combo: a match within 70 frames of the last
                                            // one raises the combo, otherwise it restarts at 1,
                                            // and it wraps from 9 back to 1. At 8 every panel
                                            // becomes a burst panel, and burstChangeCount is set
                                            // to 49 minus the group size so that refilled panels
                                            // are burst too.
                                            if(burstComboTime < 70)
                                            {
                                                burstCombo++;
                                            }
                                            else
                                            {
                                                burstCombo = 1;
                                            }
                                            if(burstCombo == 9)
                                            {
                                                burstCombo = 1;
                                            }
                                            
                                            if(burstCombo == 8)
                                            {
                                                bakuha.play("shakin");
                                                burstChangeCount = 49 - burstPanelNum;
                                                for(int i=0;i<panels.Count;i++)
                                                {
                                                    ballObject wk = panels[i];
                                                    wk.setBurst();
                                                }
                                            }
                                            
                                            burstComboTime = 0;
                                            bakuha.play("puzzleTap"+burstCombo);
                                        }
                                        else
                                        {
                                            bakuha.play("puzzleTap");
                                        }
                                        // The gauge gain counts every removed panel, including
                                        // different-colored ones taken in burst mode.
                                        chargeSkillGage(touch,removedList.Count);
                                        if(!burstFlag && touch.color == "005")
                                        {
                                            // Outside burst, clearing color 005 raises the burst
                                            // gauge target by 0.007 per panel; e.g. 5 panels give
                                            // 0.035. In burst, each match shows the taps left and
                                            // shakes the camera for 10 steps.
                                            burstGageTargetScale = burstGageTargetScale + 0.007f*removedList.Count;
                                        }
                                        else if(burstFlag)
                                        {
                                            Vector3 pos = touch.getMyPosition();
                                            GameObject bNumber = Instantiate(burstNumberPrefab, new Vector3(pos.x, pos.y, 0), Quaternion.identity) as GameObject;
                                            burstNumber bNumberObj = bNumber.GetComponent<burstNumber>();
                                            bNumberObj.number = --burstCount;
                                            setShakingCount(10);
                                        }
                                        int damage = getDamage(touch.color,removedList.Count);
                                        // 4 is passed as the index for panel bombs, separate from
                                        // the character indices 0–3.
                                        createBombWrapper(damage,4);
                                        
                                        foreach(ballObject wk in removeList)
                                        {
                                            this.removePanel(wk);
                                        }
                                    }
                                    else if(!tutorialFlg)
                                    {
                                        // A failed tap grays and locks the tapped group's
                                        // same-colored panels for 100 frames. The scan below
                                        // counts the lock down, but only while touches are
                                        // enabled.
                                        bakuha.play("missTap");
                                        foreach(ballObject wk in removeList)
                                        {
                                            if(touch.color == wk.color)
                                            {
                                                wk.setColor("miss");
                                                wk.touchEnableCnt = 100;
                                            }
                                        }
                                    }
                                }
                            }
                            else if(t.tag == "boss")
                            {
                                // During the green skill each boss tap hits for greenDamage and
                                // then raises it by the base. Example with base 10: 10, 20, 30.
                                if(status.skills[3] && monsterLife > 0)
                                {
                                    bakuha.play("skillSound3");
                                    greenSkillStart = true;
                                    status.anims[3].Play("chara_attack_action");
                                    createBombWrapper(greenDamage,3);
                                    yuuAtkMesh.text = "ATK:" + greenDamage;
                                    status.effectAnims[3].Play("slash_attack");
                                    setMonsterDefeat(true);
                                    monsterDamageTime = 0;
                                    greenDamage += greenDamageBase;
                                }
                            }
                            else if(t.tag == "character")
                            {
                                // A character tap starts a skill only when no skill cutscene
                                // object is active.
                                bool www = false;
                                for(int i=0;i<4;i++)
                                {
                                    if(skillObjects[i].activeSelf)
                                    {
                                        www = true;
                                        break;
                                    }
                                }
                                if(!www)
                                {
                                    execSkill(t.name);
                                }
                            }
                        }
                        // Leaving burst mode resets the gauge scale written just below, and the
                        // fill step that follows starts from 0.
                        if(burstFlag && burstCount <= 0)
                        {
                            puzzleBg.SetActive(true);
                            burstItems.SetActive(false);
                            burstGage.SetActive(false);
                            burstButtonAnim.Play("button_none");
                            fullCharge = false;
                            burstFlag = false;
                            scale.x = 0;
                        }
                        memoriTransform.localScale = scale;
                    }
                }
            }

            //バーストゲージ上げ
            Vector3 target = scale;
            // Fill step of 0.005 per frame toward the target. Example: from 0.2 with target 0.23,
            // the gauge reaches it in 6 frames. Reaching 1 calls skillFull once, because
            // fullCharge stays true afterwards.
            if(target.x < burstGageTargetScale)
            {
                target.x += 0.005f;
                if(target.x > burstGageTargetScale)
                {
                    target.x = burstGageTargetScale;
                }
                
                //満タン
                if(target.x >= 1)
                {
                    target.x = 1;
                    if(!fullCharge)
                    {
                        skillFull();
                    }
                }
                memoriTransform.localScale = target;
            }
            
            noticeCount++;
            Hashtable addedList = new Hashtable();
            Hashtable yMax = new Hashtable();
            List<ballObject> match3List = new List<ballObject>();
            List<ballObject> match2List = new List<ballObject>();
            
            int fallNum = 0;
            // パネルの数を確認して足りなかったら、新規パネルを生成する
            if(startMyLight)
            {
                // After a yellow tap, whatever is left of the temporary grid is destroyed and the
                // stored board is put back into panels. The loop below then reactivates it.
                for (int j = 0; j < panels.Count; j++)
                {
                    ballObject wk = panels[j];
                    GameObject piece = wk.ball;
                    Destroy(piece);
                }
                panels.Clear();
                for (int j = 0; j < panelsBk.Count; j++)
                {
                    panels.Add(panelsBk[j]);
                }
                panelsBk.Clear();
            }

            
            if(!yellowSkillFlg)
            {
                for (int j = 0; j < panels.Count; j++)
                {
                    //panelsからballが消えて、dragPanelsに残っていたりした時の対策
                    if (panels[j] == null) {
                        continue;
                    }
                    if(startMyLight)
                    {
                        ballObject wk = panels[j];
                        wk.ball.SetActive(true);
                    }
                    // Locked panels count down one per frame and take back their color at 0.
                    if(touchEnable && panels[j].touchEnableCnt > 0)
                    {
                        panels[j].touchEnableCnt--;
                        if(panels[j].touchEnableCnt == 0)
                        {
                            panels[j].setColor(panels[j].color);
                        }
                    }
                    
                    // Per column ("x"+column), it counts the panels and records the highest y,
                    // which the refill below uses.
                    string key = "x"+panels[j].xLine;
                    if(addedList[key] == null)
                    {
                        addedList[key] = 0;
                    }
                    
                    if(yMax[key] == null)
                    {
                        yMax[key] = panels[j].getY();
                    }
                    else
                    {
                        float wkY = (float)yMax[key];
                        if(wkY < panels[j].getY())
                        {
                            yMax[key] = panels[j].getY();
                        }
                    }
                    // 座標(x,y)にすでに生成されているパネルがあったら、それ以上新しいパネルは生成しない
                    int bCnt = (int)addedList[key];
                    bCnt++;
                    addedList[key] = bCnt;
                    if(panels[j].match3)
                    {
                        match3List.Add(panels[j]);
                    }

                    if(wkExchange && panels[j].isNoticed)
                    {
                        panels[j].hideNotice();
                    }
                    
                    // A settled panel with fewer than 2 same-colored neighbors and at least 2
                    // settled, unbound other neighbors is a candidate for updateMatch when no
                    // match exists.
                    if(!panels[j].fall)
                    {
                        int samecolorCnt = 0;
                        int wkCnt = 0;
                        for (int i = 0; i < panels[j].neighbors.Count; i++)
                        {
                            if(panels[j].color ==  panels[j].neighbors[i].color)
                            {
                                samecolorCnt++;
                            }
                            else
                            {
                                if(!panels[j].neighbors[i].fall && panels[j].neighbors[i].boundState == 0)
                                    wkCnt++;
                            }
                        }
                        if(samecolorCnt < 2 && wkCnt >= 2)
                        {
                            match2List.Add(panels[j]);
                            
                        }
                    }
                    else
                    {
                        fallNum++;
                    }
                }
                // Each column short of 6 panels gets one new panel at the spawn row, but only once
                // its highest panel is below topY, so spawns stack up over frames instead of
                // overlapping. On an empty board every column gets one.
                if(addedList.Count > 0)
                {
                    for (int i = 1; i < hCnt; i++)
                    {
                        string key = "x"+i;
                        if(addedList[key] == null)
                        {
                            addedList[key] = 0;
                        }
                        int num = (int)addedList[key];
                        if(num < (vCnt-1))
                        {
                            if(yMax[key] == null || (float)yMax[key] < topY)
                            {
                                int n = Random.Range(1,6);
                                ballObject element = getNewElement(i, vCnt, n);
                            }
                        }
                    }
                }
                else
                {
                    for (int i = 1; i < hCnt; i++)
                    {
                        int n = Random.Range(1,6);
                        ballObject element = getNewElement(i, vCnt, n);
                    }    
                }

                // Only counts on a full, settled board with no match. At 10 frames a random
                // candidate is recolored through updateMatch, with a change effect on each panel
                // it returns. Two returned panels reset the count; otherwise it goes to 9 and
                // retries next frame.
                if(match3List.Count == 0)
                {
                    if(fallNum == 0 && panels.Count == maxPanelNum)
                    {
                        if(noMatchCount == 10)
                        {
                            if(match2List.Count > 0)
                            {
                                int wkpos = Random.Range(0,match2List.Count);
                                ballObject [] b = match2List[wkpos].updateMatch();
                                for(int i=0;i<b.Length;i++)
                                {
                                    if(b[i] != null)
                                    {
                                        Vector3 wk = b[i].getMyPosition();
                                        Instantiate(cbPrefab, new Vector3(wk.x, wk.y, wk.z), Quaternion.identity);
                                    }
                                }
                                if(b.Length == 2)
                                    noMatchCount = 0;
                                else
                                    noMatchCount=9;
                            }
                            else
                            {
                                noMatchCount=9;
                            }
                        }
                        noMatchCount++;
                    }
                }
                else
                {
                    bool tutorialCheckFlag = true;
                    if(tutorialState != 10 && tutorialState != 17 && tutorialState != 30)
                    {
                        tutorialCheckFlag = false;
                    }
                    if(!tutorialFlg)
                        tutorialCheckFlag = true;
                    // Shows a hint after 100 frames without a hit, once per gap, using the group
                    // of a random panel flagged match3. During the tutorial it only appears at the
                    // free-play states.
                    if(tutorialCheckFlag && noticeCount >= 100 && !isNotice && touchEnable)
                    {
                        noticeList = new Hashtable();
                        int wkpos = Random.Range(0,match3List.Count);
                        ballObject wk2 = match3List[wkpos];
                        checkNotice(wk2.ball);
                        isNotice = true;
                    }
                }
            }
        }
        else if(state == 2)
        {
            // The win music starts 80 frames after the end board appears.
            stateCount++;
            if(stateCount == 80)
            {
                bgmController.setBgm("winBgm");
                bgmController.playBgm();
            }
        }
        

        charaSkills();
        

        // Pink's main phase follows the character's animation. While the attack_action state
        // plays, a bomb fires every 10 frames for up to 74 bombs (frames 0–730). The upper state
        // fires the accumulated total once, at 2.5 scale. After attack_out, the return to idle
        // ends the skill.
        if(status.skills[0])
        {
            if(status.anims[0].GetCurrentAnimatorStateInfo(0).IsName("chara_attack_action"))
            {
                if(pinkSkillTime == 0 || pinkSkillTime%10 == 0)
                {
                    if(pinkSkillTime < 740)
                    {
                        createBombWrapper(pinkDamage,0);
                        bakuha.play("hit");
                    }
                }
                pinkSkillTime++;
            }
            if(status.anims[0].GetCurrentAnimatorStateInfo(0).IsName("upper") && !pinkUpperFlag)
            {
                pinkUpperFlag = true;
                createBigBomb(pinkSumDamage,2.5f,0);
                bakuha.play("smash");
            }
            if(status.anims[0].GetCurrentAnimatorStateInfo(0).IsName("chara_attack_out"))
            {
                pinkSkillFlg = true;
            }
            if(pinkSkillFlg)
            {
                if(status.anims[0].GetCurrentAnimatorStateInfo(0).IsName("chara_idle"))
                {
                    skillEnd(0);
                    pinkSkillTime = 0;
                }
            }
        }
        
        // Blue ends once setBlueSkillFlg has armed it and its doubled bombs are used up.
        if(status.skills[1])
        {
            if(blueSkillTime <= 0 && blueSkillFlg)
            {
                status.effectAnims[1].Play("blank");
                skillEnd(1);
            }
        }
        
        if(status.skills[2])
        {
            if(yellowCount > 0)
            {
                yellowCount++;
                if(yellowCount == 60)
                {
                    status.anims[2].Play("chara_attack_action_charge");
                }
            }
        }
        
        // Auto attacks only run while the monster is alive. After death, leftover damage and
        // character effects are cleared each frame.
        if(monsterLife > 0)
        {
            normalAction();
        }
        else
        {
            if(monsterDamageAnim.GetCurrentAnimatorStateInfo(0).IsName("damage02"))
            {
                monsterDamageAnim.Play("damage_empty");   
            }
            
            for(int i=0;i<4;i++)
            {
                if(status.effects[i].activeSelf)
                {
                    status.effects[i].SetActive(false);
                }
            }
            if(yuuAtk.activeSelf)
            {
                yuuAtk.SetActive(false);
            }
        }
        

        checkSkill();
        shakeCamera();
    }
    
    /// <summary>
    /// Ends the green skill 7 s after it starts. WaitForSeconds uses scaled time, so a pause with
    /// timeScale 0 delays the end.
    /// </summary>
    IEnumerator YuuSkillEnd()
    {
        yield return new WaitForSeconds(7);
        
        if(status.skills[3] && greenSkillStart)
        {
            greenSkillStart = false;
            status.anims[3].Play("chara_attack_out");
            status.effectAnims[3].Play("blank");
            skillEnd(3);
            monsterDamageTime = 0;
        }
    }
    
    /// <summary>
    /// Panel movement runs on the physics step. It is skipped while the yellow grid is shown, so
    /// that grid's panels stay in place.
    /// </summary>
    private void FixedUpdate()
    {
        if(!yellowSkillFlg)
        {
            for (int j = 0; j < panels.Count; j++)
            {
                panels[j].updateBall();
            }
        }
    }
    
    /// <summary>
    /// Public trigger that applies the yellow skill's stored damage as one large bomb.
    /// </summary>
    public void miyaHasha()
    {
        createMiyaBomb(miyaDamage,2.0f);
    }
    
    /// <summary>
    /// Runs each frame. Once a skill cutscene object finishes its idle animation, it is hidden and
    /// the character starts its attack. Pink's object is shown after its sixth tap, but only when
    /// no other cutscene is active. When no skill needs the modal, the modal is hidden and
    /// isSkillActive is cleared.
    /// </summary>
    private void charaSkills()
    {
        bool flg = false;
        int objActiveCount = 0;
        for(int i=0; i<4; i++)
        {
            if(status.skills[i])
            {
                if(i == 0)
                {
                    if(isSkillActive)
                    {
                        flg = true;
                    }
                }
                else
                {
                    flg = true;
                }
                if(skillObjects[i].activeSelf)
                {
                    objActiveCount++;
                    if(status.CheckCharacterANIMIDLEAnimation(i))
                    {
                        if(i == 3)
                        {
                            bakuha.play("skillSound4");
                        }
                        skillModal.SetActive(true);
                        skillObjects[i].SetActive(false);
                        status.anims[i].Play("chara_attack_in");
                        
                    }
                }
            }
        }
        
        if(status.skills[0] && objActiveCount == 0)
        {
            if(pinkSkillOn)
            {
                pinkSkillOn = false;
                isSkillActive = true;
                skillObjects[0].SetActive(true);
                bakuha.play("skillVoice0");
                status.effectAnims[0].Play("blank");
            }
        }
        
        if(!flg)
        {
            if(skillModal.activeSelf)
            {
                skillModal.SetActive(false);
            }
            isSkillActive = false;
        }
    }
    
    /// <summary>
    /// Turn-based auto attack: each character's counter rises one per frame. At 300 the character
    /// punches, or hands the turn on if its skill is running. From 320 a character-specific offset
    /// deals its damage, and the turn passes when the attack animation finishes. In burst, counters
    /// restart at 290, so turns come 10 frames apart instead of 300.
    /// </summary>
    private void normalAction()
    {
        int initDuation = 0;
        if(burstFlag)
            initDuation = 290;
            
        // While a skill holds the screen, a character stuck mid-attack is sent back to idle and
        // its counter is reset. The counter does not advance. Yellow is left alone while pink is
        // in attack_out.
        if(isSkillActive)
        {
            if(!status.CheckCharacterIDLEAnimation(attacker) && !status.skills[attacker])
            {
                if(attacker == 2)
                {
                    AnimatorStateInfo am1 = status.anims[0].GetCurrentAnimatorStateInfo(0);
                    if(am1.IsName("chara_attack_out"))
                    {
                        
                    }
                    else
                    {
                        status.attackDuration[attacker] = initDuation;
                        status.anims[attacker].Play("chara_idle");
                    }
                }
                else
                {
                    status.attackDuration[attacker] = initDuation;
                    status.anims[attacker].Play("chara_idle");
                }
                
            }
            monsterDamageAnim.Play("damage_empty");
            return;
        }
        
        int defaultDuration = 300;
        // Damage frames after 320: pink at 330, blue at 360, yellow at 390 and green at 350. Blue
        // starts its ball effect at 350 and yellow plays its sound at 350.
        if(status.attackDuration[attacker] >= defaultDuration + 20)
        {
            int durationNow = status.attackDuration[attacker];
            bool damageMonster = false;
            switch (attacker) 
            {
            case 0://pink
                if(durationNow == defaultDuration + 30)
                {
                    damageMonster = true;
                }
                break;
            case 1://blue
                if(durationNow == defaultDuration + 50)
                {
                    status.effectAnims[4].Play("ball_in");
                }
                if(durationNow == defaultDuration + 60)
                {
                    damageMonster = true;
                }
                    
                break;
            case 2://yellow
                if(durationNow == defaultDuration + 50) {
                    bakuha.play("attackSound4");
                }
                if(durationNow == defaultDuration + 90)
                {
                    damageMonster = true;
                }
                break;
            case 3://green
                if(durationNow == defaultDuration + 50)
                {
                    damageMonster = true;
                }
                break;
            }
            if(damageMonster)
            {
                bakuha.play ("attackSound"+attacker);
                setMonsterDefeat(true);
                monsterDamageAnim.Play("damage02");
                int damage = gameSettingsData.getDamage(attacker);
                createBombWrapper(damage,attacker);
                
                Vector3 scale = status.getSkillBarScale(attacker);
                // Auto attacks also fill the gauge by 0.01 × damage/100; e.g. 50 damage adds
                // 0.005.
                float rateWk = (float)damage/100.0f;
                float targetRate = 0.01f * rateWk;
                scale.x = scale.x + targetRate;
                if(scale.x >= 1)
                {
                    scale.x = 1;
                    status.colorObjects[attacker].SetActive(true); 
                    status.maxImages[attacker].SetActive(true);
                }
                status.setSkillBarScale(attacker,scale);
                
            }
            
            bool finish = status.CheckCharacterATIAnimation(attacker);
            if(finish)
            {
                status.attackDuration[attacker] = initDuation;
                status.anims[attacker].Play("chara_idle");
                attacker++;
                if(attacker == charaCount)
                {
                    attacker = 0;
                }
                monsterDamageAnim.Play("damage_empty");
            }
        }
        else
        {
            // Exactly at 300. A character with a running skill skips its turn, and both it and the
            // next character restart their counters. Without touches, no punch starts, and the
            // counter keeps rising toward the 320 damage window.
            if(status.attackDuration[attacker] == defaultDuration)
            {
                if(status.skills[attacker])
                {
                    status.attackDuration[attacker] = initDuation;
                    attacker++;
                    if(attacker == charaCount)
                    {
                        attacker = 0;
                    }
                    status.attackDuration[attacker] = initDuation;
                }
                else if(touchEnable)
                {
                    bakuha.play ("attackVoice"+attacker);
                    status.anims[attacker].Play("chara_punch");
                    if(attacker == 2)
                    {
                        status.effectAnims[2].Play("scope_in");
                    }
                }
            }
        }   
        
        status.attackDuration[attacker]++;
    }
    
    /// <summary>
    /// Fills the 6×7 board with random colors 1–5. The tutorial layout puts color 1 in row 5,
    /// columns 1–3 (tap0), and color 5 in row 6, columns 5–7 (tap1). It surrounds them with colors
    /// 2–4 so that only those trios are meant to match.
    /// </summary>
    private void setInitPanels()
    {
    
        if(tutorialFlg)
        {
            for (int y = 1; y < vCnt; y++)
            {
                for (int x = 1; x < hCnt; x++)
                {
                    int n = Random.Range(1,6);
                    int tnum = -1;
                    if(y == 5 && x >= 1 && x < 4)
                    {
                        n = 1;
                        tnum = 0;
                    }
                    else if(y == 6 || y == 4 || (y == 5 && x >= 4))
                    {
                        int wk = Random.Range(0,3);
                        if(wk == 1)
                            n = 3;
                        else if(wk == 2)
                            n = 4;
                        else
                            n = 2;
                            
                        if(y == 6 && x >= 5)
                        {
                            n = 5;
                            tnum = 1;
                        }
                    }
                    
                    ballObject element = getNewElement(x, y, n);
                    if(tnum == 0)
                        tap0[x-1] = element;
                    else if(tnum == 1)
                        tap1[x-5] = element;
                }
            }
        }
        else
        {
            for (int y = 1; y < vCnt; y++)
            {
                for (int x = 1; x < hCnt; x++)
                {
                    int n = Random.Range(1,6);
                    ballObject element = getNewElement(x, y, n);
                }
            }
        } 
    }
    
    /// <summary>
    /// A panel's grid index scaled by panelSize from GameSettings.
    /// </summary>
    private int getPanelPosition(int n)
    {
        return panelSize * n;
    }
    
    
    /// <summary>
    /// Creates, places and registers one panel. In burst mode, color 5 is replaced by a random
    /// character color 1..charaCount. While burstChangeCount is positive and the yellow skill is
    /// not active, each new panel whose color is not 005 becomes a burst panel and uses up one.
    /// Color codes are "00"+code, e.g. 3 → "003".
    /// </summary>
    private ballObject getNewElement(int x, int y, int code, bool miyaFlg = false)
    {
        if(burstFlag && code == 5)
        {
            code = Random.Range(1,charaCount+1);
        }
        ballObject element = createBall(miyaFlg);
        element.setPosition(getPanelPosition(x), getPanelPosition(y));
        string wkCode = code.ToString();
        string wkCode2 = "00" + wkCode;
        element.init(wkCode2, y, panelId);
        if(element.color != "005" && burstChangeCount > 0 && !yellowSkillFlg)
        {
            element.setBurst();
            burstChangeCount--;
        }
        panelId++;
        
        panels.Add(element);
        element.xLine = x;

        // Only panels made in the top board row set topY. Spawns at row vCnt do not change it.
        if (y == vCnt - 1)
        {
            topY = element.getY();
        }
        
        return element;
    }
    
    
    float timer = 0.0f;
    float waitingTime = 0.1f;
    int shakingCount;
    
    /// <summary>
    /// Restarts the camera shake with num steps; any shake in progress is replaced.
    /// </summary>
    public void setShakingCount(int num)
    {
        shakingCount = num;
        timer = 0.0f;
    }
    
    
    /// <summary>
    /// Enters or extends burst mode. count adds to the taps left, the gauge is shown full, and its
    /// fill target drops to 0. The combo resets only when entering burst. Every color 005 panel on
    /// the board becomes a random character color.
    /// </summary>
    public void setBurstMode(int count)
    {
        burstGage.SetActive(true);
        burstCount += count;
        burstGageTargetScale = 0;
        if(!burstFlag)
        {
            burstCombo = 0;
            burstComboTime = 0;
        }
        burstFlag = true;
        fullCharge = true;
        Vector3 scale = memoriTransform.localScale;
        scale.x = 1.0f;
        memoriTransform.localScale = scale;
        for (int j = 0; j < panels.Count; j++)
        {
            ballObject b = panels[j];
            if(b.color == "005")
            {
                int changeColor = Random.Range(1,charaCount+1);
                b.color = "00" + changeColor;
                b.setColor(b.color);
                Vector3 pos = b.transform.position;
                Instantiate(cbPrefab, new Vector3(pos.x, pos.y, pos.z), Quaternion.identity);
            }
        }
    }
    
    private Transform memoriTransform;
    private Transform cameraTransform;
    private Transform monsterTransform;
    private GameObject ballMiyaPrefab;
    
    
    
    /// <summary>
    /// Each step flips the camera's x to the other side, with an amplitude of shakingCount × 0.01,
    /// at most once every 0.1 s. Example: 10 steps go 0.10, 0.09 … 0.01, then x returns to 0.
    /// </summary>
    private void shakeCamera()
    {
        Vector3 pos = cameraTransform.position;
        if(shakingCount > 0)
        {
            if(timer == 0.0f || timer > waitingTime)
            {
                float size = (float)shakingCount;
                size = size * 0.01f;
                if(pos.x < 0)
                {
                    pos.x = size;
                }
                else
                {
                    pos.x = -size;
                }
                shakingCount--;
                if(shakingCount <= 0)
                {
                    timer = 0.0f;
                }
            }
            timer += Time.deltaTime;
        }
        else
        {
            pos.x = 0;    
        }
        cameraTransform.position = pos;
        
    }
    
    /// <summary>
    /// Saves the battle for Start to restore: burst state, accumulated damage, skill gauges, the
    /// best hit and the number of burst panels on the board. Nothing is saved in score attack or
    /// while gotItem is 1.
    /// </summary>
    public void saveGameData()
    {
        if(scoreAttackFlg)
        {
            return;
        }
        if(PlayerPrefs.GetInt("gotItem") == 1)
        {
            return;
        }
        
        PlayerPrefs.SetInt("saveDataExist",1);
        PlayerPrefs.SetInt("saveDataStageNumber",PlayerPrefs.GetInt("stageNumber"));
        
        Vector3 scale = memoriTransform.localScale;
        PlayerPrefs.SetFloat("saveBurstMemori",scale.x);
        if(burstFlag)
        {
            PlayerPrefs.SetInt("saveBustFlag",1);
            PlayerPrefs.SetInt("saveBurstCount",burstCount);
        }
        else
        {
            PlayerPrefs.SetInt("saveBustFlag",0);
        }
        PlayerPrefs.SetInt("saveMonsterLife",totalDamage);
        
        // Gauges of characters whose skill is running are not written, so their last saved value
        // remains.
        for(int i=0;i<charaCount;i++)
        {
            if(!status.skills[i])
            {
                Vector3 scale2 = status.bars[i].transform.localScale;
                PlayerPrefs.SetFloat("saveCharaSkillGauge" + i, scale2.x);
            }
        }
        
        int burstPanelNum = 0;
        for (int i = 0; i < panels.Count; i++)
        {
            ballObject b = panels[i];
            if(b.getBurst())
            {
                burstPanelNum++;    
            }
        }
        string id = "pikoAttack";
        
        id = "YOUR_LEADERBOARD_ID";    
        PlayerPrefs.SetInt("maxDamage",maxDamage);
        Social.ReportScore(maxDamage, id, ProcessSendScore);
        // Saves the number of burst panels now on the board. Start restores it as
        // burstChangeCount, and getNewElement hands it out again on the rebuilt board.
        PlayerPrefs.SetInt("burstChangeCount",burstPanelNum);
        PlayerPrefs.Save();
        
    }
}
