/*
 * Plays the stage list, loading, opening, story and ending scenes through Play commands and checks
 * scene changes, PlayerPrefs and the BGM controller. Bgm looks the controller up again on each
 * use, because scenes change during a test. Pending reads toBattle's non-public async field by
 * reflection to see whether loading has let the next scene activate. The story scenes set
 * shownOpening to 1, 2, 3 and 4 in order: opening, toStage2, toStage3, toBossBattle.
 */
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

// The stage list, loading, opening and the story scenes, played through their scripts.
public class StoryTests
{
	static BgmController Bgm { get { return Play.Find("BGM").GetComponent<BgmController>(); } }

	static AsyncOperation Pending()
	{
		// If the field is renamed, GetField returns null and this line throws, so the name must
		// match toBattle.
		return (AsyncOperation)typeof(toBattle).GetField("async", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(Play.Find("loading").GetComponent<toBattle>());
	}

	// Starts the scene on a data folder that already holds these ints.
	static void StartWith(string scene, params object[] prefs)
	{
		Play.Launch(scene, true, prefs);
	}

	[Fact]
	public void StageListShowsOpenStagesAndATapLoadsTheStage()
	{
		// Progress 1 opens stages 1 and 2; stage 3 stays locked with no sprite.
		StartWith("enemyList", "currentStageNumber", 1, "chara1i0", 1);
		Play.Do("frames 2");
		Assert.Equal("2", Play.Find("stage2").GetComponent<UI2DSprite>().sprite2D.name);
		Assert.Null(Play.Find("stage3").GetComponent<UI2DSprite>().sprite2D);
		Assert.Equal(2, Play.Find("stage1").transform.childCount);
		Assert.Equal(3, Play.Find("stage2").transform.childCount);
		Assert.Null(Play.Find("notice"));
		Assert.True(Bgm.getIsPlaying());
		Assert.Equal("main", Bgm.currentBgmName);
		// Tapping a locked stage stays on the list and saves no stageNumber.
		Play.Do("tap stage3", "frames 2");
		Assert.Equal("enemyList", Application.loadedLevelName);
		Assert.False(PlayerPrefs.HasKey("stageNumber"));
		// stage2 saves stageNumber 1, one below its name, and names game as the scene that follows
		// loading.
		Play.Do("tap stage2", "frames 1");
		Assert.Equal("loading", Application.loadedLevelName);
		Assert.Equal("game", PlayerPrefs.GetString("nextScene"));
		Assert.Equal(1, PlayerPrefs.GetInt("stageNumber"));
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void ResumeNoticeResumesOrDiscardsTheSave()
	{
		// A save for stage 3 exists, so the notice offers resume or discard.
		StartWith("enemyList", "currentStageNumber", 5, "saveDataExist", 1, "saveDataStageNumber", 3);
		Play.Do("frames 2", "tap resume", "frames 1");
		Assert.Equal("loading", Application.loadedLevelName);
		Assert.Equal(3, PlayerPrefs.GetInt("stageNumber"));
		// fresh: false restarts on the same folder, so the prefs written above are still there.
		Play.Start("enemyList", fresh: false);
		// Discard closes the notice without leaving the list, and the next start shows no notice
		// because saveDataExist is now 0.
		Play.Do("frames 2", "tap discard", "frames 1");
		Assert.Null(Play.Find("notice"));
		Assert.Equal("enemyList", Application.loadedLevelName);
		Play.Start("enemyList", fresh: false);
		Play.Do("frames 2");
		Assert.Equal(0, PlayerPrefs.GetInt("saveDataExist"));
		Assert.Null(Play.Find("notice"));
	}

	[Fact]
	public void LoadingShowsATipAndLetsTheSceneInAfter200Frames()
	{
		Play.Start("enemyList");
		// Even with no saved progress, stage1 leads to loading.
		Play.Do("tap stage1", "frames 100");
		Assert.Equal("loading", Application.loadedLevelName);
		Assert.NotEqual("", Play.Find("tips").GetComponent<tk2dTextMesh>().text);
		// At frame 100 the load is held back from activating.
		Assert.False(Pending().allowSceneActivation);
		Assert.Equal("puzzle", Bgm.currentBgmName);
		Assert.Equal(1f, Bgm.getVolume());
		// The operation is kept so that the same object can be checked after the scene changes.
		AsyncOperation load = Pending();
		Play.Do("frames 101");
		// By frame 201 activation has been allowed and the load has finished.
		Assert.True(load.allowSceneActivation && load.isDone);
		Assert.Equal("game", Application.loadedLevelName);
	}

	[Theory]
	[InlineData("stage17", "puzzle")]
	[InlineData("stage18", "lastBattle")]
	public void LoadingPicksTheBattleMusicFromTheStage(string stage, string music)
	{
		StartWith("enemyList", "currentStageNumber", 19);
		// Of the two stages, only stage18 switches loading to the last-battle music; stage17 keeps
		// the puzzle music.
		Play.Do("tap " + stage, "frames 61");
		Assert.Equal(music, Bgm.currentBgmName);
		Assert.Equal(1f, Bgm.getVolume());
	}

	[Fact]
	public void OpeningRunsAndItsButtonLeavesOnceReleased()
	{
		Play.Start("opening");
		Play.Do("frames 850");
		Assert.Contains("bogan", AudioSource.Played);
		Assert.NotNull(Play.Find("chara6"));
		Assert.Equal("puzzle", Bgm.currentBgmName);
		// Press and release do not leave at once; 12 frames later loading starts, with
		// shownOpening 1 and stageNumber 0.
		Play.Do("press toGame", "release toGame");
		Assert.Equal("opening", Application.loadedLevelName);
		Play.Do("frames 12");
		Assert.Equal("loading", Application.loadedLevelName);
		Assert.Equal(1, PlayerPrefs.GetInt("shownOpening"));
		Assert.Equal(0, PlayerPrefs.GetInt("stageNumber"));
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void ToStage2GoesToTheStageListWithTheInterstitial()
	{
		Play.Start("toStage2");
		// By frame 1100 the next button is there, and leaving shows one interstitial and plays the
		// main theme last.
		Play.Do("frames 1100", "tap next", "frames 1");
		Assert.Equal("enemyList", Application.loadedLevelName);
		Assert.Equal(2, PlayerPrefs.GetInt("shownOpening"));
		Assert.Equal(new[] { "Show" }, NendAdInterstitial.Calls);
		Assert.Equal("mainThema", AudioSource.Played.Last());
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void ToStage3ShowsTheUnlockThenItsTitleButtonGoesToTitle()
	{
		Play.Start("toStage3");
		Play.Do("frames 300", "tap next");
		Play.Do("frames 5");
		// Five frames after next, the unlock has grown to full scale and the scene has not
		// changed.
		Assert.Equal(1f, Play.Find("unlock").transform.localScale.x);
		Assert.Equal("toStage3", Application.loadedLevelName);
		Play.Do("tap title", "frames 1");
		Assert.Equal("title", Application.loadedLevelName);
		Assert.Equal(3, PlayerPrefs.GetInt("shownOpening"));
		// Unlike the stage 2 story, this path shows no interstitial.
		Assert.DoesNotContain("Show", NendAdInterstitial.Calls);
	}

	// A press that starts off the button and a release over it, as a finger slides onto it.
	[Theory]
	[InlineData("toStage2", 1100, "enemyList")]
	[InlineData("toStage3", 300, "toStage3")]
	[InlineData("toBossBattle", 700, "loading")]
	public void NextReleasedAfterAPressOffItStillLeadsOn(string scene, int frames, string level)
	{
		Play.Start(scene);
		// The press lands on the camera, not the button, and only the release hits next.
		Play.Do("frames " + frames, "press Main Camera", "release next", "frames 5");
		Assert.Empty(Engine.Errors);
		// For toStage3, staying in the scene is the expected result, because its next shows the
		// unlock rather than leaving.
		Assert.Equal(level, Application.loadedLevelName);
	}

	[Fact]
	public void BossIntroGoesToLoadingWithStage17()
	{
		Play.Start("toBossBattle");
		Play.Do("frames 700");
		Assert.Equal("lastBattle", Bgm.currentBgmName);
		Play.Do("tap next", "frames 1");
		Assert.Equal("loading", Application.loadedLevelName);
		Assert.Equal(4, PlayerPrefs.GetInt("shownOpening"));
		// The boss intro sends loading to stage 17.
		Assert.Equal(17, PlayerPrefs.GetInt("stageNumber"));
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void EndingShowsTheCreditsThenTheRobotThenTitle()
	{
		Play.Start("ending");
		Play.Do("frames 950");
		// By frame 950 nakamiObj has moved below y -3, and the first win object exists.
		Assert.True(Play.Find("nakamiObj").transform.position.y < -3);
		Assert.NotNull(Play.Find("win0"));
		Play.Do("press credit");
		// Pressing credit removes it; the robot press after it leads to title.
		Assert.Null(Play.Find("credit"));
		Assert.Empty(Engine.Errors);
		Play.Do("press robot", "frames 1");
		Assert.Equal("title", Application.loadedLevelName);
	}
}
