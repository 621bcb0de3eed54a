/*
 * Runs the timed score-attack mode. It counts frames through a ready/start intro, then starts
 * screen recording and lowers timer each frame while showing the score. At time-up it ends the
 * game and, some frames later, offers to share the recorded play video.
 */
using UnityEngine;

public class ScoreAttack : MonoBehaviour {
	private int counter=0;
	public GameObject gameObj;
	private game g;
	public GameObject ready;
	public GameObject start;
	public GameObject readyBase;
	
	public GameObject score;
	private tk2dTextMesh scoreMesh;
	
	public float timer = 60; // あと何秒か
	public bool paused = true;
	public float startTime = 0.0f;
	
	public GameObject secCounterObj;
    private tk2dTextMesh secCounter;
	public GameObject mCounterObj;
    private tk2dTextMesh mCounter;
	
	private bool timeUpFlg;
	private int showDialog;
	
	void Awake () {
		DialogManager.Instance.SetLabel("Yes","No","Close");
		counter = 0;
		secCounter = secCounterObj.GetComponent<tk2dTextMesh> ();
		mCounter = mCounterObj.GetComponent<tk2dTextMesh> ();
		g = gameObj.GetComponent<game>();
		g.scoreAttackFlg = true;
		scoreMesh = score.GetComponent<tk2dTextMesh>();
		// The callback is registered by this object's name and the method name as strings, so
		// renaming either one breaks the link.
		Kayac.Lobi.SDK.LobiRecBridge.RegisterDismissingPostVideoViewNotification(this.name, "DismissingPostVideoViewCallback");
	}

	void DismissingPostVideoViewCallback(string message)
	{
		Debug.Log(message);
	}

	
	void StartRecoding()
	{
		print ("start");
		Kayac.Lobi.SDK.LobiRecBridge.SetMicEnable(true);
	    Kayac.Lobi.SDK.LobiRecBridge.SetMicVolume(1);
	    Kayac.Lobi.SDK.LobiRecBridge.SetGameSoundVolume(0.2f);
	    Kayac.Lobi.SDK.LobiRecBridge.SetCapturePerFrame(3);
		Kayac.Lobi.SDK.LobiRecBridge.StartCapturing ();
	}

	void StopRecoding()
	{
		print ("stop");
		Kayac.Lobi.SDK.LobiRecBridge.StopCapturing ();
	}

	void PresentLobiPost(){
		print ("send");
		Kayac.Lobi.SDK.LobiRecBridge.PresentLobiPost ("Pico^2 Sprites:のんびりパズル！", 
			"スコアアタックで"+scoreMesh.text + "点ゲット！", 
			g.totalDamage, 
			"scoreAttack", 
			"{\"type\":\"pico2sprites\",\"game_engine\":\"unity\"}");
	}
	
	void Update () {
		// Formats with thousands separators, so 12345 becomes "12,345".
		scoreMesh.text = string.Format("{0:#,0}", g.totalDamage);
		if (timeUpFlg) {
			// Counts frames after time-up. The dialog opens only on exactly the 500th frame, so it
			// appears once.
			showDialog += 1;
			
			if (showDialog == 500) {
				StopRecoding ();
				DialogManager.Instance.ShowSelectDialog ("Share Movie", "プレイ動画をシェアする？", (result) => {
					if (result) {
						PresentLobiPost ();
					}
				});
			}
		} else {
			// The intro is counted in frames, not seconds: frame 60 swaps ready for start and
			// frame 100 begins play, so its length depends on the frame rate.
			if (counter < 100) {
				counter++;
				if (counter == 60) {
					ready.SetActive (false);
					start.SetActive (true);
				} else if (counter == 100) {
					StartRecoding ();
					start.SetActive (false);
					readyBase.SetActive (false);
					startTime = Time.deltaTime;
					// ここから指定した秒数のカウントダウンを開始
				}
			} else {
				// 現在のカウントから、1秒毎に経過時間を取得する
				timer -= Time.deltaTime;
				// 表示用に"分"と"秒"を取得(少数で入るので、切り捨てる)
				float sec = 60.0f + (float)Mathf.Floor (timer);
				// Example: timer -0.25 gives sec = 60 + floor(-0.25) = 59. Because the C#
				// remainder keeps the sign of timer, ms = 99 + floor(-25) = 74.
				float ms = 99.0f + Mathf.Floor (timer % 1.0f * 100.0f);
				// The round ends once floor(timer) reaches -60, that is, when timer drops below
				// -59.
				if (sec > 0) {
					//秒数表示用テキストの設定
					secCounter.text = string.Format ("{0:00}", sec);
				}else{
					// 終了
					mCounter.text = "00";
					timeUpFlg = true;
					g.finishGame();
					g.scoreAttackMonsterLife = 0;
					secCounter.text = string.Format("{0:00}", 0);
					mCounter.text = string.Format("{0:00}", 0);
					// Returns early so that nothing overwrites the zero readouts this frame.
					return;
				}
				
				if (ms >= 0) {
					//秒数表示用テキストの設定
					mCounter.text = string.Format ("{0:00}", ms);
				}
			}
		}
	}
}
