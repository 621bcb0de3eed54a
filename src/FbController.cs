/*
 * Shares a stage-specific post through the Android Facebook plugin and grants a one-time reward
 * per stage. Start reads the stage number and initialises the plugin, and OnEnable and OnDisable
 * subscribe to and unsubscribe from the dialog events. postToFacebook first refreshes addPoint
 * from the saved per-stage flag, then opens the publish dialog. When the dialog completes, the
 * reward is paid only if addPoint is still set.
 */
using UnityEngine;
using System.Collections.Generic;
using Prime31;

public class FbController : MonoBehaviour {
  public GameObject gameData;
  private GameSettings settings;
  private int stageId;
  public GameObject pointString;
  public GameObject Rewards;
  private bool addPoint = true;
  private string url = "http://bit.ly/12HS2k8";

  void Start () {
    settings = gameData.GetComponent<GameSettings>();
    stageId = PlayerPrefs.GetInt("stageNumber");
    DialogManager.Instance.SetLabel("Yes", "No", "Close");
    FacebookAndroid.init(true);
  }
  private string getPath() {
    return "/snsImages/" + stageId.ToString() + ".png";
  }
  private void completionHandler( string error, object result ) {
    if(error != null) {
      Debug.LogError(error);
    } else {
      Prime31.Utils.logObject (result);
    }
  }
  private void setAddPoint() {
    // The key "stage<id>" holds 1 once this stage's share reward has been paid. Any other value,
    // including the 0 that PlayerPrefs returns for a missing key, allows the reward.
    if(PlayerPrefs.GetInt("stage" + stageId) == 1) {
      addPoint = false;
    } else {
      addPoint = true;
    }
  }
  private void OnEnable() {
    FacebookManager.dialogCompletedWithUrlEvent += dialogCompletedWithUrlEvent;
    FacebookManager.dialogFailedEvent += dialogFailedEvent;
  }

  private void OnDisable() {
    FacebookManager.dialogCompletedWithUrlEvent -= dialogCompletedWithUrlEvent;
    FacebookManager.dialogFailedEvent -= dialogFailedEvent;
  }
  private void post() {
    Dictionary<string,string> parameters = new Dictionary<string,string>();
    parameters.Add("link", url);
    parameters.Add("name", "Piko^2 Sprite");
    parameters.Add("picture", "http://studio.example/piko2/" + stageId.ToString() + ".png");
    parameters.Add("caption", "[iOS & Androidようゲーム]だらだらパズル・Pico^2 Spritesであそぼう！！");
    FacebookAndroid.showDialog( "stream.publish", parameters );
  }
  public void postToFacebook() {
    setAddPoint();
    post();
  }
  private void loginFailedEvent( P31Error error )
  {
    Debug.Log( "Facebook login failed: " + error );
  }
  private void dialogCompletedWithUrlEvent( string url )
  {
    if(addPoint) {
      // Pays 5 gems through GameSettings, which saves the gem count, then stores the paid flag and
      // shows the Rewards object.
      settings.gainGem(5);
      PlayerPrefs.SetInt("stage" + stageId, 1);
      this.Rewards.SetActive(true);
      this.Rewards.SendMessage("facebook");
      // Clearing addPoint stops further completion events in this session from paying again. The
      // saved flag keeps it off on later posts.
      addPoint = false;
    }
  }
  private void dialogFailedEvent( P31Error error )
  {
    Debug.Log( "dialogFailedEvent: " + error );
  }
}
