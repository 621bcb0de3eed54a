/*
 * Handles the Android app lifecycle for the game. It activates the GameFeat plugin at start and on
 * resume, shows its popup ad on the back, menu or home key and on each return to the title scene,
 * and turns elapsed real time into skill gems. PlayerPrefs holds the shared state: "lastSaveTime"
 * stores GetCurrentTime seconds, "notifAndroid" the id of the pending local notification, and
 * "adOff" at 0 (or unset) allows ads. Pausing saves the time and game data and schedules a
 * notification, while resuming or Awake cancels it.
 */
using UnityEngine;
using Parse;
using System;

public class PikoNotification : MonoBehaviour
{
    public static readonly DateTime UnixEpoch
        = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

    void Start()
    {
        AndroidJavaClass unityPlayer = new AndroidJavaClass ("com.unity3d.player.UnityPlayer");
        AndroidJavaObject activity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
        AndroidJavaClass gameFeatPlugin = new AndroidJavaClass ("jp.basicinc.gamefeat.android.unity.GameFeatUnityPlugin");
        gameFeatPlugin.CallStatic ("activateGF", activity, true, true, true);
    }

    int GetCurrentTime(){
        DateTime currentTime = DateTime.Now;
        // Whole seconds since the epoch, truncated. GetSkillGems only subtracts two of these
        // values, so a constant offset in the local clock cancels out.
        long convertedTime = (long)(currentTime - UnixEpoch).TotalSeconds;
        return (int)(convertedTime);
    }

    void SaveTime(){
        PlayerPrefs.SetInt("lastSaveTime",GetCurrentTime());
    }

    /// <summary>
    /// Returns one gem per full 600 seconds since the saved time, capped at 42, then saves the
    /// current time, so a second call right away returns 0. With no saved time yet, GetInt gives 0
    /// and the result is 0. Example: 1,500 seconds elapsed gives 1500 / 600 = 2, and the new save
    /// drops the 300 leftover seconds.
    /// </summary>
    public int GetSkillGems(){
        int time = PlayerPrefs.GetInt("lastSaveTime");
        int currentTime = GetCurrentTime();
        print(currentTime);
        print(time);
        int i = 0;
        if(time > 0){
            i = (currentTime - time) / 600;
            if (i > 42){
                i = 42;
            }
        }
        SaveTime();
        return i;
    }

    void CancelNotificationIOS()
    {
    }

    void CancelNotificationANDROID()
    {
        // GetInt gives 0 when no id was stored, so the cancel is skipped in that case.
        int id = PlayerPrefs.GetInt ("notifAndroid");
        if(id > 0){
            print ("cancel");
            EtceteraAndroid.cancelNotification (id);
        }
    }

    void ProcessSendScore(bool success)
    {
        if (success) {
            print ("pikoAttack ok");
        } else {
            print ("pikoAttack ng");
        }
    }

    void didFinishGameFeatPopup(string msg) {
        Application.Quit();
    }

    /// <summary>
    /// On pause, it saves the time and game state before scheduling the reminder. On resume, it
    /// lets the game credit the elapsed time, reactivates the plugin and cancels the reminder so it
    /// does not fire while the app is open.
    /// </summary>
    void OnApplicationPause(bool pauseStatus){
        // Find returns null in scenes without this object, so each use below is guarded.
        GameObject gameObject = GameObject.Find("GameObject");
        if(pauseStatus){
            SaveTime();
            if(gameObject != null){
                game gameData = gameObject.GetComponent<game>();
                if(gameData != null){
                    gameData.saveGameData();
                }
            }
            // 25200 seconds is 42 × 600, the time GetSkillGems needs to reach its cap from zero.
            // The returned id is stored so that a later resume or Awake can cancel this
            // notification.
            int notifId = EtceteraAndroid.scheduleNotification(25200, "スキルジェムがフルチャージ !", "ちょっとだけパズルであそびませんか！", "スキルジェムがフルチャージ !", "スキルジェムがフルチャージ !");
            PlayerPrefs.SetInt ("notifAndroid",notifId);
            // Writes PlayerPrefs to disk now, since the process can be killed while paused.
            PlayerPrefs.Save();
        }else{
            if(gameObject != null){
                game gameData = gameObject.GetComponent<game>();
                if(gameData != null){
                    gameData.GetTimeSkillGem();
                }
            }
            AndroidJavaClass unityPlayer = new AndroidJavaClass ("com.unity3d.player.UnityPlayer");
            AndroidJavaObject activity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
            AndroidJavaClass gameFeatPlugin = new AndroidJavaClass ("jp.basicinc.gamefeat.android.unity.GameFeatUnityPlugin");
            gameFeatPlugin.CallStatic ("activateGF", activity, true, true, true);
            CancelNotificationANDROID();
        }
    }
    
    /// <summary>
    /// Asks the GameFeat controller to show unless "adOff" is nonzero. An unset key reads as 0, so
    /// ads show by default.
    /// </summary>
    void loadGF(){
        if (PlayerPrefs.GetInt ("adOff") == 0) {
            AndroidJavaObject gameFeatController = new AndroidJavaObject("jp.basicinc.gamefeat.android.sdk.controller.GameFeatAppController");
            AndroidJavaClass unityPlayer = new AndroidJavaClass ("com.unity3d.player.UnityPlayer");
            AndroidJavaObject activity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
            gameFeatController.Call("show",new object[] {activity});
        }
    }
    void loadPoupGF(){
        if (PlayerPrefs.GetInt ("adOff") == 0) {
            AndroidJavaClass gameFeatPlugin = new AndroidJavaClass ("jp.basicinc.gamefeat.android.unity.GameFeatUnityPlugin");
            AndroidJavaClass unityPlayer = new AndroidJavaClass ("com.unity3d.player.UnityPlayer");
            AndroidJavaObject activity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
            gameFeatPlugin.CallStatic ("setPopupProbability", 1);
            gameFeatPlugin.CallStatic ("loadPopupAd", activity, "Main Camera");
        }
    }

    void loadExitPoupGF(){
        if (PlayerPrefs.GetInt ("adOff") == 0) {
            AndroidJavaClass gameFeatPlugin = new AndroidJavaClass ("jp.basicinc.gamefeat.android.unity.GameFeatUnityPlugin");
            AndroidJavaClass unityPlayer = new AndroidJavaClass ("com.unity3d.player.UnityPlayer");
            AndroidJavaObject activity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
            gameFeatPlugin.CallStatic ("loadExitPopupAd", activity, "PNS");
        }
    }
    
    /// <summary>
    /// Scene name from the last frame without a key press. It stays empty until that first frame,
    /// so launching straight into the title shows no popup.
    /// </summary>
    private string sceneName = string.Empty;
    void Update ()
    {
        if (Application.platform == RuntimePlatform.Android) {
            if (Input.GetKeyDown (KeyCode.Escape) || Input.GetKeyDown (KeyCode.Menu) || Input.GetKeyDown (KeyCode.Home)) {
                loadPoupGF();
                if (Application.loadedLevelName != "title"){
                    Time.timeScale = 1;
                    Application.LoadLevel("title");
                }
                GameObject gameObject = GameObject.Find("GameObject");
                if(gameObject != null){
                    game gameData = gameObject.GetComponent<game>();
                    if(gameData != null){
                        gameData.saveGameData();
                    }
                }
            }else{
                // Detects arrival at the title from another scene. If the last frame was in "game"
                // and this one is "title", sceneName becomes "title" and the popup shows once.
                // Later frames take the else branch and only track the name.
                if(sceneName != string.Empty && sceneName != "title" && Application.loadedLevelName == "title"){
                    sceneName = "title";
                    loadPoupGF();
                }else{
                    sceneName = Application.loadedLevelName;
                }
            }
        }
    }

    void Awake(){
        sceneName = string.Empty;
        CancelNotificationANDROID();
    }
}
