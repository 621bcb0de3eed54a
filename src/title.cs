/*
 * Runs the title scene: it sets up the shared sound, purchase and notification objects, signs the
 * device into a Parse account, pulls a server-side candy count into the local gem balance, grants
 * a daily bonus and turns taps into scene changes. Async Parse callbacks only set fields such as
 * LoadFailed, isLoading, logedIn and addCandyNum; Update polls those fields every frame and starts
 * the next step. The account goes through a fixed order: create an Accounts object whose id
 * becomes the password, register or log in, then save or fetch the candy record, reset it on the
 * server and compare its server date with the stored reward date. PlayerPrefs keeps the ids,
 * credentials, agreement state and counters between launches.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System;
using Parse;

public class title : MonoBehaviour
{
	private float iX;
	private float iY;
    public GameObject alert;

    private bool logedIn;
    public static readonly DateTime UnixEpoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

    /// <summary>
    /// Drives the candy sync from Update. "candy" leads to saveCandy or getCandy, "updateCandy"
    /// leads to updateCandy, and "loadingCandy" makes Update return early while a request is
    /// running. "fail" shows one error dialog and becomes "failed" so the dialog is not shown
    /// again; an empty string means the sync is idle.
    /// </summary>
    public string LoadFailed = string.Empty;

    /// <summary>
    /// While true, Update stops after the candy state handling, so the daily bonus, the account
    /// steps and input are held back until a Parse call clears it.
    /// </summary>
    public bool isLoading = true;
    private string userObjectId = string.Empty;
    /// <summary>
    /// ObjectId of the Accounts object; it also serves as the password and, with "user:" in front,
    /// as the username.
    /// </summary>
    private string keyObjectId = string.Empty;
    private string userName = string.Empty;
    private string userPass = string.Empty;

    private TouchScreenKeyboard keyboard;
    public GameObject yoyakuCode;
    private WebViewObject webViewObject;
    public Texture p_0005_close;

    public GameObject Rewards;

    /// <summary>
    /// Set when this launch created the Accounts object, so that the logged-in branch of Update
    /// writes keyObjectId to PlayerPrefs.
    /// </summary>
    private bool firstCreateAccound = false;
    private bool firstRegitration = false;

    /// <summary>
    /// 0 means not decided, 1 means show the code panel and save 2, and 2 means the panel stays
    /// shown on later launches.
    /// </summary>
    private int enableCode;
    private LongButtonAnim buttonAnim;

    public GameObject kufuman;
    private Animator kufumanAnim;

    private GameObject Sound;

    private GameObject mainThema;

    public GameObject LoadingBoard;

    private float factorWidth = 1f;
    private float factorHeight = 1f;

    private BgmController bgm;
    private ParseObject candy;
    public GameObject credit;

    /// <summary>
    /// 0 means the terms are not yet agreed, 2 is set by the dialog callback and is saved as 1 by
    /// Update, and 1 means agreed.
    /// </summary>
    int kiyakuOk;

    /// <summary>
    /// True when SoundController already existed in Awake, meaning the title scene is being entered
    /// again; Login then skips the candy sync.
    /// </summary>
    private bool nidome = false;

    private int shownOpening = 0;

    private bakuhaSE bakuha;

    private SoundController sc;

    private int tutorialFlg = 0;
    private bool kiyakuCheck = false;
    
    private bool registerFlg = false;

    public GameObject scoreAttackBtn;

    void Awake()
    {

        // Sets the button labels before any dialog in this scene can open.
        DialogManager.Instance.SetLabel("Yes", "No", "Close");

        mainThema = GameObject.Find("SoundController");

        // The SoundController is kept across scenes and found by name, so it is built from the
        // prefab only on the first visit to this scene.
        if (mainThema == null)
        {
            GameObject thema_load = Resources.Load("Prefabs/SoundController") as GameObject;
            mainThema = Instantiate(thema_load, new Vector3(0, 0, -10), Quaternion.identity) as GameObject;
            mainThema.name = "SoundController";
            DontDestroyOnLoad(mainThema);

            sc = mainThema.GetComponent<SoundController>();
            bgm = sc.bgmController;
            bgm.setBgm("main");
        }
        else
        {
            sc = mainThema.GetComponent<SoundController>();
            bgm = sc.bgmController;
            bgm.setBgm("main");
            // setBgm may leave another track set; in that case the current music is stopped so it
            // does not play over the title.
            if(bgm.currentBgmName != "main"){
                bgm.StopBgm();
            }

            nidome = true;
        }
        
        // The Google Play Games platform has to be activated before Social.localUser.Authenticate
        // goes to it.
        GooglePlayGames.PlayGamesPlatform.Activate();
        Social.localUser.Authenticate(ProcessAuthentication);
       
        GameObject PNS = GameObject.Find("PNS");
        if (PNS == null)
        {
            GameObject load_pns = Resources.Load("PNS") as GameObject;
            PNS = Instantiate(load_pns, new Vector3(-6, 0, 0), Quaternion.identity) as GameObject;
            PNS.name = "PNS";
            DontDestroyOnLoad(PNS);
        }

        // Scale factors for screens larger than 640x960; for example, a width of 1280 gives
        // 640/1280 = 0.5. Smaller screens keep 1.
        if (Screen.width > 640)
        {
            factorWidth = 640f / Screen.width;
        }
        if (Screen.height > 960)
        {
            factorHeight = 960f / Screen.height;
        }
        shownOpening = PlayerPrefs.GetInt("shownOpening");

        if (Sound != null)
        {
            AudioSource _audio = Sound.GetComponent<AudioSource>();
            _audio.Stop();
        }
        // Unlike the sound and PNS objects, the purchase object is not marked DontDestroyOnLoad
        // here.
        GameObject PurchaseObject = GameObject.Find("PurchaseObject");
        if (PurchaseObject == null)
        {
            GameObject load_purchase = Resources.Load("PurchaseObject") as GameObject;
            PurchaseObject = Instantiate(load_purchase, new Vector3(0, 0, -10), Quaternion.identity) as GameObject;
            PurchaseObject.name = "PurchaseObject";
        }

        
        // GetString returns an empty string for a missing key, which Update and InitAction read as
        // "no record yet".
        powerCandyId = PlayerPrefs.GetString("powerCandyId");
        userObjectId = PlayerPrefs.GetString("userObjectId");

        kufumanAnim = kufuman.GetComponent<Animator>();

        kiyakuOk = PlayerPrefs.GetInt("kiyakuOk");
        bool isPad = SystemInfo.deviceModel.Contains("iPad");
		isPad = true;
        // Creates one iPadChecker that lasts across scenes, but only if no object by that name
        // exists.
        if (isPad)
        {
            GameObject iPadChecker_pf = GameObject.Find("iPadChecker");
            if (iPadChecker_pf == null)
            {
                GameObject loadIpadCheck = Resources.Load("Prefabs/iPadChecker") as GameObject;
                GameObject iPadChecker = Instantiate(loadIpadCheck, new Vector3(-0.428f, 1, 0), Quaternion.identity) as GameObject;
                DontDestroyOnLoad(iPadChecker);
            }
        }
        tutorialFlg = PlayerPrefs.GetInt("totorialFlg");

        // The code panel is offered only after the tutorial flag is 1 and before the code reward
        // has been claimed; a stored 0 is promoted to 2 in memory.
        if (tutorialFlg == 1 && PlayerPrefs.GetInt("gotYoyaku") == 0)
        {
            enableCode = PlayerPrefs.GetInt("enableCode");
            if (enableCode == 0)
            {
                enableCode = 2;
                yoyakuCode.SetActive(true);
            }
            else if (enableCode == 2)
            {
                yoyakuCode.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Receives the sign-in result and only logs it; nothing else depends on it.
    /// </summary>
    private static void ProcessAuthentication(bool success)
    {
        if (success)
        {
            Debug.Log("Authenticated, checking achievements");
        }
        else
        {
            Debug.Log("Failed to authenticate");
        }
    }

    private static void ShowAchievementsUI()
    {
        Social.ShowAchievementsUI();
    }

    /// <summary>
    /// Files in streaming assets are read through WWW and copied to persistentDataPath, then shown
    /// in a web view from a file URL. guiFlg turns on the close button in OnGUI.
    /// </summary>
    IEnumerator showKiyakuAndroid()
    {
      string path = Application.streamingAssetsPath + "/html/kiyaku.html";

      WWW www = new WWW(path);
      yield return www;

      string newPath = Application.persistentDataPath + "/kiyaku.html";
      print(newPath);
      File.WriteAllText(newPath, www.text);

      GameObject go = new GameObject("WebViewObject");
      
      webViewObject = go.AddComponent<WebViewObject>();
      webViewObject.Init(null);

      webViewObject.LoadURL("file://" + newPath);
      webViewObject.SetMargins(0, 110, 0, 100);

      webViewObject.SetVisibility(true);
      guiFlg = true;
    }

    /// <summary>
    /// Loads the page straight from the streaming assets path, with no copy step.
    /// </summary>
    private void showKiyakuIos()
    {
        guiFlg = true;
        string path = Application.streamingAssetsPath + "/html/kiyaku.html";

        GameObject go1 = new GameObject("WebViewObject");
        webViewObject = go1.AddComponent<WebViewObject>();
        webViewObject.Init(null);
        webViewObject.SetMargins(0, 110, 0, 100);
        webViewObject.SetVisibility(true);

        webViewObject.LoadURL(path);
    }

    /// <summary>
    /// kiyakuCheck stops Update from hiding LoadingBoard while the terms page is open. The
    /// coroutine is started by its name, so renaming it breaks this call.
    /// </summary>
    private void showKiyaku()
    {
        kiyakuCheck = true;
        LoadingBoard.SetActive(true);
        StartCoroutine("showKiyakuAndroid");
    }
    
    /// <summary>
    /// Saves an empty Accounts object only to get a server-made ObjectId. On success Update sees a
    /// non-empty keyObjectId and registers with these credentials. On failure isLoading stays true
    /// and the error dialog retries through InitAction.
    /// </summary>
    private void createAccountId()
    {
        isLoading = true;

        var Accounts = new ParseObject("Accounts");
        Accounts.SaveAsync().ContinueWith(t =>
        {
            if (t.IsFaulted || t.IsCanceled)
            {
                print("failed:Account");
                LoadFailed = "fail";
                
            }
            else
            {
               
                isLoading = false;
                print("success:Account");
                keyObjectId = Accounts.ObjectId;
                userPass = keyObjectId;
                userName = "user:" + userPass;
            }
        });
    }

    /// <summary>
    /// A cached ParseUser skips the network. Either path ends with LoadFailed set to "candy", which
    /// starts the candy sync in Update; on a repeat visit the sync is skipped and loading ends at
    /// once.
    /// </summary>
    private void Login(string name, string pass)
    {
        if (ParseUser.CurrentUser != null)
        {
            logedIn = true;
            LoadFailed = "candy";
            if (nidome)
            {
                isLoading = false;
                LoadFailed = string.Empty;
            }
        }
        else
        {
            isLoading = true;
            ParseUser.LogInAsync(name, pass).ContinueWith(t =>
            {
                if (t.IsFaulted || t.IsCanceled)
                {
                    print("failed:Login");
                    LoadFailed = "fail";
                }
                else
                {
                    print("success:LogIn");
                    logedIn = true;
                    LoadFailed = "candy";
                }
            });
        }
    }

    /// <summary>
    /// Downloads a number as text and stores it in enableCode, where 1 makes Update show the code
    /// panel. int.Parse throws if the body is not an integer.
    /// </summary>
    IEnumerator GetCodeData()
    {
        WWW www = new WWW("http://game-codes.example/code.html");

        while (!www.isDone)
        {
            print(Mathf.CeilToInt(www.progress * 100));
            yield return null;
        }

        // downloaded, accessible via: www.text, www.data
        if (!System.String.IsNullOrEmpty(www.error))
        {
            print(www.error);
        }
        else
        {
            enableCode = int.Parse(www.text.ToString());
        }

    }

    /// <summary>
    /// firstRegitration makes Update save the new userObjectId and credentials to PlayerPrefs once
    /// logedIn is true. On success LoadFailed is not changed, so no candy sync follows.
    /// </summary>
    private void Register(string name, string pass)
    {
        isLoading = true;
        firstRegitration = true;
        var user = new ParseUser
        {
            Username = name,
            Password = pass
        };
        user.SignUpAsync().ContinueWith(t =>
        {
            if (t.IsFaulted || t.IsCanceled)
            {
                print("failed:Register");
                LoadFailed = "fail";
            }
            else
            {
                isLoading = false;
                print("success:Register");
                logedIn = true;
                userObjectId = user.ObjectId;
                registerFlg = true;
            }
        });
    }

    /// <summary>
    /// Picks the start path from saved data: no saved password and no account id creates an
    /// account, a saved password logs in, and an account id without a password only hides the
    /// loading board.
    /// </summary>
    private void InitAction()
    {
        keyObjectId = PlayerPrefs.GetString("keyObjectId");
        string successDataBlank = PlayerPrefs.GetString("userPass");

        LoadingBoard.SetActive(true);

        if (successDataBlank.Length == 0)
        {
            if (keyObjectId.Length == 0)
            {
                firstCreateAccound = true;
                createAccountId();
            }
            else
            {
                LoadingBoard.SetActive(false);
            }
        }
        else
        {
            userName = PlayerPrefs.GetString("userName");
            userPass = successDataBlank;
            Login(userName, userPass);
        }

    }

    /// <summary>
    /// date holds the last day the daily bonus was given, stored as yyyymmdd, and updateCandy
    /// compares it with the server day.
    /// </summary>
    void Start()
    {
        date = PlayerPrefs.GetInt("dairyRewards");
        InitAction();

        int adOff = PlayerPrefs.GetInt("adOff");

        if (adOff == 0)
        {
            GameObject nendAdBanner = GameObject.Find("NendAdBanner");
            NendAdBanner nend = nendAdBanner.GetComponent<NendAdBanner>();
            // Height divided by width; for example, 1136/640 = 1.775 shows the banner, while
            // 1024/768 = 1.33 shows it only if the model name contains iPad.
            float show = (float)Screen.height / (float)Screen.width;
            if (show >= 1.6 || SystemInfo.deviceModel.Contains("iPad"))
            {
                nend.Show();
            }
        }

        // Score attack opens from stage 2 on.
        if (PlayerPrefs.GetInt("currentStageNumber") < 2)
        {
            scoreAttackBtn.SetActive(false);
        }

        NendAdInterstitial.Instance.Load("YOUR_NEND_API_KEY", "YOUR_NEND_SPOT_ID");
    }

    /// <summary>
    /// Sets the server count back to 0 after getCandy has stored it in addCandyNum, so each candy
    /// is credited once. The save's UpdatedAt then supplies the day used for the daily bonus check.
    /// </summary>
    private void updateCandy()
    {
        LoadFailed = "loadingCandy";
        candy["num"] = 0;
        candy.SaveAsync().ContinueWith(t =>
        {
            if (t.IsFaulted || t.IsCanceled)
            {
                print("failed:CandyUpdate");
                LoadFailed = "fail";
            }
            else
            {

                print("success:CandyUpdate");
                isLoading = false;
                LoadFailed = string.Empty;

                // The server time is formatted and read back by getDateTime, giving a UTC DateTime
                // with whole seconds.
                string updTime = candy.UpdatedAt.Value.ToString("MM/dd/yyyy HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture);

                DateTime updDatetime = getDateTime(updTime);
                Debug.Log("TIMESTAMP " + updDatetime.ToUniversalTime());
                long timestamp = (long)updDatetime.Subtract(UnixEpoch).TotalSeconds;
                // Adds 32400 seconds (nine hours) to the UTC time before the calendar day is
                // taken.
                DateTime jst = UnixEpoch.AddSeconds(timestamp + 32400);

                // Packs the day into an integer like yyyymmdd; month 12 and day 31 add 1231 to
                // year*10000, so later days always compare as larger numbers.
                nowDate = jst.Year * 10000 + jst.Month * 100 + jst.Day;
                if (date < nowDate && tutorialFlg == 1)
                {
                    addDailyBonus = 5;
                }
            }
        });
    }

    /// <summary>
    /// Expects "MM/dd/yyyy HH:mm:ss". For "03/07/YYYY 14:05:09", splitting on '/' gives "03", "07"
    /// and "YYYY 14:05:09"; the space split then gives the year and "14:05:09", and the ':' split
    /// gives 14, 5 and 9. "/"[0] is the char '/'.
    /// </summary>
    DateTime getDateTime(string upd)
    {
        string[] upd_l1 = upd.Split("/"[0]);
        string[] upd_l2 = upd_l1[2].Split(" "[0]);
        int year = int.Parse(upd_l2[0]);

        string[] upd_l3 = upd_l2[1].Split(":"[0]);

        DateTime ret = new DateTime(year, int.Parse(upd_l1[0]), int.Parse(upd_l1[1]),int.Parse(upd_l3[0]),int.Parse(upd_l3[1]),int.Parse(upd_l3[2]),DateTimeKind.Utc);
        return ret;
    }

    //パワーキャンディをパースから取得 ====================================
    private void getCandy()
    {
        // Fetches the saved PowerCandies record by id. On success the count goes to addCandyNum,
        // which Update adds to "gem", and the state moves to "updateCandy" so the server count is
        // reset.
        LoadFailed = "loadingCandy";
        var query = ParseObject.GetQuery("PowerCandies");
        query.GetAsync(powerCandyId).ContinueWith(t =>
        {

            if (t.IsFaulted || t.IsCanceled)
            {
                print("failed:GetCandy");
                LoadFailed = "fail";
            }
            else
            {
                print("success:GetCandy");

                candy = t.Result;
                int candyNum = candy.Get<int>("num");
                addCandyNum = candyNum;
                LoadFailed = "updateCandy";
                print("You got " + candyNum.ToString() + " candies");
            }
        });
    }

    //パワーキャンディをパースに登録しIDを取得 ====================================
    private void saveCandy()
    {
        // Creates the candy record for a user who has none. powerCandyIdTmp tells Update to save
        // the new id to PlayerPrefs from the main loop.
        LoadFailed = "loadingCandy";

        var powerCandies = new ParseObject("PowerCandies");
        powerCandies["num"] = 0;
        powerCandies["userObjectId"] = userObjectId;
        powerCandies.SaveAsync().ContinueWith(t =>
        {
            if (t.IsFaulted || t.IsCanceled)
            {
                print("failed:Candy");
                LoadFailed = "fail";
            }
            else
            {

                print("success:Candy");
                isLoading = false;
                powerCandyId = powerCandies.ObjectId;
                powerCandyIdTmp = powerCandyId;
                LoadFailed = string.Empty;
            }
        });
    }

    int date;
    int nowDate;
    string powerCandyId;
    /// <summary>
    /// Any value other than the empty string makes Update save powerCandyId; since it starts as
    /// null, the first frame also writes the id.
    /// </summary>
    string powerCandyIdTmp;
    int addCandyNum;
    /// <summary>
    /// Set to 5 by updateCandy when a new day is found; Update adds 5 gems, stores nowDate and
    /// clears it.
    /// </summary>
    int addDailyBonus;
    /// <summary>
    /// 1 while the code-entry keyboard is open, so the result is checked only once when it closes.
    /// </summary>
    int inputCheck;
    /// <summary>
    /// Turns on the close button in OnGUI while a terms web view is open.
    /// </summary>
    bool guiFlg = false;
    void Update()
    {
        if (enableCode == 1)
        {
            yoyakuCode.SetActive(true);
            enableCode = 2;
            PlayerPrefs.SetInt("enableCode", 2);
            PlayerPrefs.Save();
        }

        // The dialog callback only sets kiyakuOk to 2; here the agreement is saved as 1.
        if (kiyakuOk == 2)
        {
            kiyakuOk = 1;
            PlayerPrefs.SetInt("kiyakuOk", 1);
            PlayerPrefs.Save();
        }

        if (powerCandyIdTmp != string.Empty)
        {
            powerCandyIdTmp = string.Empty;
            PlayerPrefs.SetString("powerCandyId", powerCandyId);
            PlayerPrefs.Save();
        }
        // Every branch above the isLoading check returns while a request is failing or running, so
        // input and account steps stay paused.
        if (LoadFailed == "fail")
        {
            LoadFailed = "failed";
            DialogManager.Instance.ShowSubmitDialog("Network Error!", "インターネットに繋がる場所でプレイしてね！", result =>
            {
                // Clearing the state before InitAction lets the retry run the whole start path
                // again.
                LoadFailed = string.Empty;
                InitAction();
            });
            return;
        }
        else if (LoadFailed == "failed")
        {
            return;
        }
        else if (LoadFailed == "loadingCandy")
        {
            return;
        }
        else if (LoadFailed == "candy"){
            if (powerCandyId == string.Empty) {
                print ("saveCandy");
                saveCandy ();
            }
            else {
                print ("getCandy");
                getCandy ();
            }
        }
        else if (LoadFailed == "updateCandy"){
            updateCandy();
        }
        if (isLoading) return;
        
        if (addDailyBonus > 0)
        {

            PlayerPrefs.SetInt("dairyRewards", nowDate);
            int currentGem = PlayerPrefs.GetInt("gem");
            PlayerPrefs.SetInt("gem",currentGem + 5);
            PlayerPrefs.Save();
            addDailyBonus = 0;
            Rewards.SetActive(true);
            Rewards.SendMessage("dailyBonus");
        }

        // The loading board is hidden, and the title music and animation started, only on the
        // first frame after loading ends, unless the terms page has it open.
        if (LoadingBoard.activeSelf)
        {
            if (!kiyakuCheck)
            {
                LoadingBoard.SetActive(false);

                if (bgm.getVolume() < 1)
                {
                    bgm.setTime(0);
                    bgm.setVolume(1);
                }
                if (!bgm.getIsPlaying())
                {
                    bgm.playBgm();
                }
                kufumanAnim.Play("kufu_anime");
            }
        }

        if (addCandyNum > 0)
        {
            int currentGem = PlayerPrefs.GetInt("gem");
            PlayerPrefs.SetInt("gem", currentGem + addCandyNum);
            PlayerPrefs.Save();
            addCandyNum = 0;

        }

        // Reached only when isLoading is false. An account id with no login leads to Register if
        // no username is saved yet, and to Login otherwise.
        if (keyObjectId.Length == 0)
        {
            createAccountId();
            return;
        }
        else if (!logedIn)
        {
            if (userName.Length == 0)
            {
                userName = PlayerPrefs.GetString("userName");
            }

            if (userPass.Length == 0)
            {
                userPass = PlayerPrefs.GetString("userPass");
            }

            if (PlayerPrefs.GetString("userName").Length == 0)
            {
                Register(userName, userPass);
            }
            else
            {
                Login(userName, userPass);
            }
            return;
        }
        else 
        {
            // These writes run on every logged-in frame while the flags stay set. The saved
            // password and username come from keyObjectId, matching what createAccountId used for
            // Register.
            if (firstCreateAccound)
            {
                PlayerPrefs.SetString("keyObjectId", keyObjectId);
                PlayerPrefs.Save();
            }
            if (firstRegitration)
            {
                PlayerPrefs.SetString("userObjectId", userObjectId);
                PlayerPrefs.SetString("userPass", keyObjectId);
                PlayerPrefs.SetString("userName", "user:" + keyObjectId);
                PlayerPrefs.Save();
            }

            // On press, the button under the pointer plays its own click; the three scene buttons
            // skip the general click sound.
            if (Input.GetMouseButtonDown(0))
            {

                Vector3 wp = Camera.main.ScreenToWorldPoint(Input.mousePosition);

                Collider2D col = Physics2D.OverlapPoint(wp);

                if (col)
                {

                    GameObject obj = col.transform.gameObject;
                    LongButtonAnim lba = obj.GetComponent<LongButtonAnim>();
                    if (lba != null)
                    {
                        lba.clickSound(obj.tag);
                        if (lba != null)
                        {
                            buttonAnim = lba;
                        }
                    }

                    switch (obj.tag)
                    {
                        case "toGame":
                        case "toAttack":
                        case "toCharacters":
                            break;
                        default:
                            sc.playSe("click");
                            break;
                    }
                }
            }
            else if (Input.GetMouseButtonUp(0))
            {
                Vector3 wp = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                Collider2D col = Physics2D.OverlapPoint(wp);

                if (col)
                {
                    GameObject obj = col.transform.gameObject;
                    LongButtonAnim lba = obj.GetComponent<LongButtonAnim>();
                    if (obj.tag == "close")
                    {
                        Rewards.SetActive(false);
                    }
                    else if (obj.tag == "toGame")
                    {
                        // Play asks for the terms first, then shows the opening scene once
                        // (shownOpening 0), and after that goes straight to the enemy list.
                        lba.endAction();
                        if (kiyakuOk == 0)
                        {
                            showKiyaku();
                        }
                        else if (shownOpening == 0)
                        {
                            Application.LoadLevel("opening");
                        }
                        else
                        {
                            Application.LoadLevel("enemyList");
                        }

                    }
                    else if (obj.tag == "toAttack")
                    {

                        lba.endAction();
                        if (kiyakuOk == 0)
                        {
                            showKiyaku();
                        }
                        else
                        {
                            // The loading scene reads nextScene and loads it in the background.
                            PlayerPrefs.SetString("nextScene", "scoreAttack");
                            Application.LoadLevel("loading");
                        }

                    }
                    else if (obj.tag == "toCharacters")
                    {

                        lba.endAction();
                        Application.LoadLevel("characters");
                    }
                    else if (obj.tag == "closeCredit")
                    {
                        credit.SetActive(false);
                    }
                    else if (obj.tag == "credit")
                    {
                        credit.SetActive(true);
                    }
                    else if (obj.name == "web_btn_syrorix")
                    {
                        Application.OpenURL("http://sound-artist.example");
                    }
                    else if (obj.name == "web_btn_ralvafen")
                    {
                        Application.OpenURL("http://picture-artist.example/house");
                    }
                    else if (obj.tag == "kufuman")
                    {
                        Application.OpenURL("market://details?id=com.example.kufuman");
                    }
                    else if (obj.tag == "gamecenter")
                    {
                        ShowAchievementsUI();
                    }
                    else if (obj.name =="kiyaku_check")
                    {
                        showKiyaku();
                    }
                    else if (obj.name == "kiyaku_close")
                    {
                    }
                    else if (obj.tag == "yoyaku")
                    {
                        Rewards.SetActive(true);
                        Rewards.SendMessage("present");
                    }
                    else if (obj.tag == "yoyakuPresent")
                    {
                        keyboard = TouchScreenKeyboard.Open("", TouchScreenKeyboardType.Default);
                        inputCheck = 1;
                    }
                }
            }
        }
        

        // keyboard.done turns true once the on-screen keyboard closes; inputCheck stops a second
        // check of the same result.
        if (keyboard != null && keyboard.done && inputCheck == 1)
        {
            inputCheck = 0;
            if (keyboard.text == "YOUR_RESERVATION_CODE")
            {

                // A correct code adds 30 gems and sets gotYoyaku, so Awake stops showing the panel
                // on later launches.
                int currentCandy = PlayerPrefs.GetInt("gem");
                PlayerPrefs.SetInt("gem", currentCandy + 30);
                PlayerPrefs.SetInt("gotYoyaku", 1);
                PlayerPrefs.Save();
                yoyakuCode.SetActive(false);
                Rewards.SetActive(false);
                DialogManager.Instance.ShowSubmitDialog("you Got P-Candies!", "P-Candy 30個をゲット！", result =>
                {
                    if (result)
                    {
                        ParseObject yl = new ParseObject("YoyakuLog");
                        yl["userObjectId"] = PlayerPrefs.GetString("userObjectId");
                        yl.SaveAsync();
                    }
                });


            }
            else
            {
                DialogManager.Instance.ShowSubmitDialog("Failed", "コードがちがうよ！", result =>
                {
                    if (result)
                    {
                        ParseObject yl = new ParseObject("YoyakuLog");
                        yl["userObjectId"] = PlayerPrefs.GetString("userObjectId");
                        yl.SaveAsync();
                    }
                });


            }
        }
    }

    /// <summary>
    /// Draws a 60x60 close button while a terms page is open. Before agreement it asks for
    /// confirmation; either answer closes the view, and only Yes sets kiyakuOk to 2 for Update to
    /// save.
    /// </summary>
    void OnGUI()
    {
        if (!guiFlg) return;
        if (GUI.Button(new Rect(
                            40,
                            40,
                            60,
                            60), p_0005_close))
        {
            if(kiyakuOk == 0){
                DialogManager.Instance.ShowSelectDialog("confirm / 確認", "利用規約に同意して、ゲームを開始しますか？", result => {
                        if(result){
                            kiyakuOk = 2;
                        }
                        guiFlg = false;
                        Destroy(webViewObject.gameObject);
                        LoadingBoard.SetActive(false);
                    });
            }else{
                Destroy(webViewObject.gameObject);
                LoadingBoard.SetActive(false);
                guiFlg = false;
            }
        }
    }
}
