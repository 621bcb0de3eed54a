/*
 * Runs the loading screen between scenes: it shows a random tip, loads the scene named in the
 * nextScene preference in the background, and fades the title music into the battle music. Scene
 * activation is held back until Update has counted more than 200 frames, and while the music is
 * fading it is released only on the frame the fade ends.
 */
using UnityEngine;
using System.Collections;

public class toBattle : MonoBehaviour {

    private bool fadeout = false;
    private SoundController sc;
    private BgmController bgm;
    private AsyncOperation async;
    private GameObject Sound;
    public GameObject tips;
    private int cnt = 0;

	void Awake () {
        // Saved progress from a different stage is marked as not existing.
        if (PlayerPrefs.GetInt("saveDataStageNumber") != PlayerPrefs.GetInt("stageNumber"))
        {
            PlayerPrefs.SetInt("saveDataExist", 0);
            PlayerPrefs.Save();
        }
        GameObject sc_p = GameObject.Find("SoundController");
        if (sc_p != null)
        {
            sc = sc_p.GetComponent<SoundController>();
            bgm = sc.bgmController;
            // The fade runs only when the title track is playing; with no SoundController,
            // activation depends only on the frame count.
            if (bgm.currentBgmName == "main")
            {
                fadeout = true;
            }
        }

        string[] tips = new string[9];
        tips[0] = "ゲームはとちゅうで\nやめても、つづきから\nはじめられるよ\n(パネルはリセットされます)";
        tips[1] = "いちにちいっかい\nログインボーナスが\nもらえるよ！";
        tips[2] = "モンスターをたおすと\nもらえるアイテムを\nあつめると\nキャラが\nつよくなっていくよ";
        tips[3] = "ＡＴＫ ＬＶは\nつうじょうこうげき\nＳＫＩＬＬ ＬＶは\nスキルこうげき\nのつよさだよ";
        tips[4] = "スキルをつかわないと\nてきをたおすのに\nすごいじかんがかかるよ！";
        tips[5] = "サウンドせっていは\nがめんみぎうえの\nポーズボタンから！";
        tips[6] = "ＡＴＫ ＬＶがあがると\nパネルをけしたときの\nダメージもふえるよ！";
        tips[7] = "ゲームをやすんでると、\n１０ふんに ひとつ、\nノーマルジェムが\nスキルジェムにへんか！";
        tips[8] = "アプリをけすと、\nデータもきえちゃうから\nアプリはけさないでね！";

        // Random.Range with int arguments leaves out the upper bound, so the index is 0 to 8.
        int random = Random.Range(0, tips.Length);
        tk2dTextMesh _tips = this.tips.GetComponent<tk2dTextMesh>();
        _tips.text = tips[random];

	}

    IEnumerator Start()
    {
        string scene = PlayerPrefs.GetString("nextScene");
        // With allowSceneActivation false the load stops short of done, so the loop waits until
        // Update allows activation.
        async = Application.LoadLevelAsync(scene);
        async.allowSceneActivation = false;

        // 読み込みが完了するまで待つ
       
        while (!async.isDone)
        {
            yield return new WaitForSeconds(0f);
        }

        yield return async;
    }


	void Update () {

        cnt++;
        if (fadeout)
        {
            float volume = bgm.getVolume();
            // Lowers the volume by one unit per second; from 1 the fade takes about a second.
            bgm.setVolume(volume - 1f * Time.deltaTime);
            if (bgm.getVolume() <= 0)
            {
                bgm.StopBgm();

                int stage = PlayerPrefs.GetInt("stageNumber");
                // Stage 17 and above get the final battle track; all earlier stages get the puzzle
                // track.
                if (stage >= 17)
                {
                    bgm.setBgm("lastBattle");
                }
                else
                {
                    bgm.setBgm("puzzle");
                }
                bgm.setVolume(1);
                fadeout = false;
                if(cnt > 200){
                    async.allowSceneActivation = true;
                }
            }
        }
        else
        {
            if(cnt > 200){
                async.allowSceneActivation = true;
            }
        }
	}
}
