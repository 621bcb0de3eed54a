using System.Linq;
using Kayac.Lobi.SDK;
using UnityEngine;
using Xunit;

public class ScoreAttackTests
{
	// Score attack as the title opens it (tutorial done, currentStageNumber 2 or more), with a best stored from an earlier run.
	static void Start(int best = 0)
	{
		Play.Launch("scoreAttack", true, "totorialFlg", 1, "currentStageNumber", 2, "scoreAttack", best);
	}

	static game G { get { return Play.Find("GameObject").GetComponent<game>(); } }
	static string Text(string name) { return Play.Find(name).GetComponent<tk2dTextMesh>().text; }
	static bool Active(string name) { return Play.Find(name) != null; }
	static void NoErrors() { Assert.Empty(Engine.Errors); }
	static bool Capturing { get { return LobiRecBridge.Calls.LastOrDefault(c => c.EndsWith("Capturing")) == "StartCapturing"; } }

	// Plays out the last second and a half of the count (the timer runs from 0 to -59, as 60 + floor(timer) shows the
	// seconds left): at 00 the game ends, the monster sinks and the TimeUp board comes.
	static void PlayOut()
	{
		Play.Find("ScoreAttack").GetComponent<ScoreAttack>().timer = -57.5f;
		Play.Do("frames 60");
		Assert.Equal("01", Text("secCounter"));
		Assert.False(G.endGame);
		Play.Do("frames 40");
		Assert.True(G.endGame);
		Assert.Equal("00", Text("secCounter"));
		Assert.False(Active("TimeUp"));
		Play.Do("frames 430");
		Assert.False(Active("TimeUp"));
		Play.Do("frames 20");
		Assert.True(Active("TimeUp"));
	}

	[Fact]
	public void ReadyStartCountdownTimeUpHighScoreAndShare()
	{
		Start();
		Play.Do("frames 30");
		Assert.True(Active("ready") && !Active("start"));
		Play.Do("frames 40");
		Assert.True(Active("start") && !Active("ready"));
		Assert.False(Capturing);
		Play.Do("frames 40");
		Assert.False(Active("readyBase"));
		Assert.True(Capturing);
		Assert.Equal("59", Text("secCounter"));
		Assert.Equal("82", Text("mCounter"));
		Play.Do("frames 600");
		Assert.True(G.totalDamage > 0);
		Assert.Equal(G.totalDamage.ToString(), Text("score"));
		Assert.Equal("49", Text("secCounter"));

		PlayOut();
		int total = G.totalDamage;
		Assert.Equal(string.Format("{0:#,0}", total), Text("totalScore"));
		Assert.Contains("ReportScore " + total + " GOOGLE_PLAY_LEADERBOARD_ID", Social.Calls);
		Assert.Equal("HIGH SCORE!!!", Text("rank"));
		Assert.Equal(total, PlayerPrefs.GetInt("scoreAttack"));
		Play.Do("frames 10");
		Assert.Equal(-0.52f, Play.Find("TimeUp").transform.position.y, 2);
		Assert.True(Active("rank"));
		Play.Do("frames 20");
		Assert.False(Active("rank"));

		// 500 frames after time up (the TimeUp board came 450 frames after it) recording stops and the share dialog asks
		Assert.True(Capturing);
		Assert.Null(DialogManager.Open);
		Play.Do("frames 15");
		Assert.False(Capturing);
		Assert.Equal("Share Movie", DialogManager.Open.Title);
		Play.Do("dialog yes", "frames 2");
		Assert.Contains("PresentLobiPost Pico^2 Sprites:のんびりパズル！|スコアアタックで" + Text("score") + "点ゲット！|" + total + "|scoreAttack",
			LobiRecBridge.Calls);
		NoErrors();
	}

	// A run below the stored best keeps the best and no high score shows; declining the share posts nothing.
	[Fact]
	public void LowerRunKeepsTheBestAndNoSharesNothing()
	{
		Start(best: 100000);
		Play.Do("frames 100");
		PlayOut();
		Assert.True(G.totalDamage < 100000);
		Assert.Equal("", Text("rank"));
		Assert.Equal(100000, PlayerPrefs.GetInt("scoreAttack"));
		Play.Do("frames 45");
		Assert.NotNull(DialogManager.Open);
		Play.Do("dialog no", "frames 2");
		Assert.DoesNotContain(LobiRecBridge.Calls, c => c.StartsWith("PresentLobiPost"));
		NoErrors();
	}

	// In the pause menu ranking opens the leaderboard; retry goes through loading to a new score attack that counts down.
	[Fact]
	public void PauseMenuRankingAndRetry()
	{
		Start();
		Play.Do("frames 120", "tap open", "frames 5");
		Assert.Equal(0, Time.timeScale);
		Play.Do("tap toRanking", "frames 20");
		Assert.Contains("ShowLeaderboardUI", Social.Calls);
		Play.Do("tap toRetry", "frames 20");
		Assert.Equal("loading", Application.loadedLevelName);
		Assert.Equal("scoreAttack", PlayerPrefs.GetString("nextScene"));
		Play.Do("frames 400");
		Assert.Equal("scoreAttack", Application.loadedLevelName);
		Assert.False(Active("readyBase"));
		Assert.Equal("58", Text("secCounter"));
		NoErrors();
	}
}
