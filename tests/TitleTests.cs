/*
 * Plays the title and top scenes against the in-process ParseServer, PlayerPrefs and the recorded
 * ad, web view, dialog and URL calls. Launch starts the title on fresh or kept data and registers
 * empty scenes for every place the title leads, so a tap changes loadedLevelName without running
 * those scenes. Each Launch(false) is a later app start on the same data. Server work spans
 * starts: the first start signs up, the second makes the power candy record, and later starts
 * reuse it.
 */
using System;
using System.Globalization;
using System.IO;
using GooglePlayGames;
using Parse;
using UnityEngine;
using Xunit;

public class TitleTests
{
	// Starts a scene after saving the given prefs ("key", value, ...), on a fresh data folder or the last one.
	static void Launch(bool fresh, params object[] prefs)
	{
		Play.Launch("title", fresh, prefs);
		// Registration comes after the title has started, but before any frame runs.
		foreach (string s in new[] { "opening", "enemyList", "loading", "characters", "game" }) Engine.RegisterScene(s, () => { });
		Play.Do("frames 10");
	}

	static string Pref(string key) { return PlayerPrefs.GetString(key); }
	static int Gem { get { return PlayerPrefs.GetInt("gem"); } }
	static string Candy { get { return Pref("powerCandyId"); } }
	static title Title { get { return Play.Find("title").GetComponent<title>(); } }
	/// <summary>
	/// Builds the JST date as yyyymmdd from UTC plus nine hours, so 23:30 UTC already counts as the
	/// next day.
	/// </summary>
	static string JstToday { get { DateTime j = DateTime.UtcNow.AddHours(9); return (j.Year * 10000 + j.Month * 100 + j.Day).ToString(); } }

	[Fact]
	public void SignInSignsUpThenMakesThePowerCandiesThenClaimsThem()
	{
		Launch(true);
		string key = Pref("keyObjectId");
		// Both the user name and the password come from keyObjectId.
		Assert.Equal("user:" + key, Pref("userName"));
		Assert.Equal(key, Pref("userPass"));
		// The first server user with that name carries the saved userObjectId.
		Assert.Equal(Pref("userObjectId"), ParseServer.Find(ParseServer.UserClass, "username", "user:" + key)[0]);
		Assert.Equal("", Candy);
		Launch(false);
		Assert.Equal(Pref("userObjectId"), ParseServer.Get("PowerCandies", Candy, "userObjectId"));
		Launch(false);
		// A third start finds the existing record and makes no second one.
		Assert.Single(ParseServer.Find("PowerCandies", null, null));
		Assert.Equal("", Title.LoadFailed);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void GiftIsAddedOnceAndResetAndTheDailyBonusComesOnce()
	{
		Launch(true); Launch(false);
		ParseServer.Set("PowerCandies", Candy, "num", 7);
		// The server's 7 plus the daily bonus of 5 gives 12 gems, and the server count is reset to
		// 0. The tutorial flag is what allows the bonus.
		Launch(false, "totorialFlg", 1);
		Assert.Equal(12, Gem);
		// The server hands the number back as a long.
		Assert.Equal(0L, ParseServer.Get("PowerCandies", Candy, "num"));
		Assert.Equal("デイリーボーナス！", Play.Find("rewardMessage").GetComponent<tk2dTextMesh>().text);
		// A second start on the same day adds neither the gift nor the bonus.
		Launch(false);
		Assert.Equal(12, Gem);
		Assert.Null(Play.Find("Rewards"));
	}

	[Fact]
	public void TermsAreAgreedOnceThenToGameOpensTheOpeningOrTheList()
	{
		Launch(true);
		Play.Do("tap toGame", "frames 2");
		// The first toGame opens the terms page in a web view.
		Assert.EndsWith("/kiyaku.html", WebViewObject.Loaded[0]);
		// gui 70 70 hits the agree control, and its dialog is confirmed; agreeing closes every web
		// view.
		Play.Do("gui 70 70", "dialog yes", "frames 1");
		Assert.Equal(1, PlayerPrefs.GetInt("kiyakuOk"));
		Assert.Empty(Engine.All<WebViewObject>());
		Play.Do("tap toGame");
		// With no opening seen, toGame goes to opening; once shownOpening is 1, it goes to the
		// stage list.
		Assert.Equal("opening", Application.loadedLevelName);
		Launch(false, "shownOpening", 1);
		Play.Do("tap toGame");
		Assert.Equal("enemyList", Application.loadedLevelName);
	}

	[Fact]
	public void ButtonsLinksAndAdsOfTheTitle()
	{
		// kiyakuOk skips the terms, and stage 2 progress shows the score attack button.
		Launch(true, "kiyakuOk", 1, "currentStageNumber", 2);
		Assert.Contains("Show NendAdBanner", NendAdBanner.Calls);
		Assert.Contains("Load YOUR_NEND_API_KEY YOUR_NEND_SPOT_ID", NendAdInterstitial.Calls);
		Play.Do("tap credit", "tap web_btn_syrorix", "tap web_btn_ralvafen", "tap closeCredit", "tap kufuman", "tap gamecenter");
		// The two credit links and the store link open in tap order; closing the credit removes
		// its button.
		Assert.Equal(new[] { "http://sound-artist.example", "http://picture-artist.example/house", "market://details?id=com.example.kufuman" }, Application.OpenedUrls);
		Assert.Null(Play.Find("closeCredit"));
		Assert.Contains("ShowAchievementsUI", PlayGamesPlatform.Calls);
		Play.Do("tap toAttack");
		Assert.Equal("loading", Application.loadedLevelName);
		Assert.Equal("scoreAttack", Pref("nextScene"));
		Launch(false);
		Play.Do("tap toCharacters");
		Assert.Equal("characters", Application.loadedLevelName);
	}

	[Fact]
	public void WrongReservationCodeSaysSoAndLogsTheTryOnOk()
	{
		Launch(true, "totorialFlg", 1);
		// A wrong code shows its dialog, and confirming it and closing logs the try for this user
		// without granting anything.
		Play.Do("tap yoyakuCode", "tap yoyakuPresent", "type 1234");
		Assert.Equal("コードがちがうよ！", DialogManager.Open.Message);
		Play.Do("dialog yes", "tap close");
		Assert.Equal(Pref("userObjectId"), ParseServer.Get("YoyakuLog", ParseServer.Find("YoyakuLog", null, null)[0], "userObjectId"));
		Assert.Null(Play.Find("Rewards"));
		Assert.Equal(0, PlayerPrefs.GetInt("gotYoyaku"));
	}

	[Fact]
	public void TopSignsInNudgesPressedButtonsAndLoadsTheList()
	{
		Play.Start("top");
		Engine.RegisterScene("enemyList", () => { });
		// After 12 held frames, sign-in has finished and the pressed button sits at (0.06, -1.56).
		Play.Do("frames 5", "press toList", "frames 12");
		Assert.Equal(Pref("userObjectId"), ParseServer.Find(ParseServer.UserClass, "username", Pref("userName"))[0]);
		Assert.True(new Vector3(0.06f, -1.56f, 0) == Play.Find("toList").transform.position);
		// Only the release leaves for the list.
		Play.Do("release toList");
		Assert.Equal("enemyList", Application.loadedLevelName);
		Assert.NotNull(Play.Find("SoundController"));
		// A later launch logs in with the saved account and makes no new one.
		Play.Start("top", fresh: false);
		Play.Do("frames 5");
		// The second start logs in with the saved account, so Accounts still holds one entry.
		Assert.Single(ParseServer.Find("Accounts", null, null));
	}

	[Fact]
	public void UnknownSavedUserGivesNetworkErrorUntilTheServerKnowsIt()
	{
		Launch(true);
		// The store is set aside so the saved user is unknown; it is written back below so a retry
		// can succeed.
		string store = File.ReadAllText(ParseServer.FilePath);
		File.Delete(ParseServer.FilePath);
		Launch(false);
		Assert.Equal("Network Error!", DialogManager.Open.Title);
		Play.Do("dialog yes", "frames 2");
		// Retrying while the user is still unknown brings a second error dialog.
		Assert.Equal(2, DialogManager.Shown.Count);
		Title.alert.SetActive(true);
		// Tapping the modal clears LoadFailed and removes the alert.
		Play.Do("tap modal");
		Assert.Equal("", Title.LoadFailed);
		Assert.Null(Play.Find("alert"));
		File.WriteAllText(ParseServer.FilePath, store);
		Play.Do("frames 2", "dialog yes", "frames 5");
		Assert.NotEqual("", Candy);
		// With the store back, the retry finds the user and saves a candy id, after three dialogs
		// in all.
		Assert.Equal(3, DialogManager.Shown.Count);
	}

	[Fact]
	public void NetworkErrorOnAFirstStartRetriesIntoASignUp()
	{
		Play.Fresh();
		// A directory at the store's file path makes the store unusable on a first start; deleting
		// it lets the retry sign up.
		Directory.CreateDirectory(ParseServer.FilePath);
		Launch(false);
		Assert.Equal("Network Error!", DialogManager.Open.Title);
		Directory.Delete(ParseServer.FilePath);
		Play.Do("dialog yes", "frames 10");
		Assert.Equal("user:" + Pref("keyObjectId"), Pref("userName"));
		Assert.Null(Play.Find("LoadingBoard"));
	}

	[Fact]
	public void DailyBonusOnlyAfterTheTutorialAndOncePerJstDay()
	{
		Launch(true); Launch(false); Launch(false);
		Assert.Equal(0, PlayerPrefs.GetInt("dairyRewards"));
		// A bonus already dated today gives no gems.
		Launch(false, "totorialFlg", 1, "dairyRewards", int.Parse(JstToday));
		Assert.Equal(0, Gem);
		// A device whose dates read year first with a 12-hour clock.
		CultureInfo culture = CultureInfo.CurrentCulture;
		// The culture is cloned before its formats change and is restored in finally, so later
		// code sees the original.
		CultureInfo.CurrentCulture = (CultureInfo)culture.Clone();
		CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern = "yyyy/MM/dd";
		CultureInfo.CurrentCulture.DateTimeFormat.LongTimePattern = "h:mm:ss tt";
		// With yesterday saved, a device whose dates read year first on a 12-hour clock still gets
		// 5 gems, and today is saved.
		try { Launch(false, "dairyRewards", int.Parse(JstToday) - 1); }
		finally { CultureInfo.CurrentCulture = culture; }
		Assert.Equal(5, Gem);
		Assert.Equal(JstToday, PlayerPrefs.GetInt("dairyRewards").ToString());
	}

	[Fact]
	public void DeclinedTermsLowStageAndAdOffGateTheTitle()
	{
		// adOff stops the banner, and with no stage progress the score attack and code buttons are
		// absent.
		Launch(true, "adOff", 1);
		Assert.Empty(NendAdBanner.Calls);
		Assert.Null(Play.Find("toAttack"));
		Assert.Null(Play.Find("yoyakuCode"));
		// Declining the terms saves no agreement, so the next toGame loads the terms page again:
		// two pages in all, still on title.
		Play.Do("tap toGame", "frames 2", "gui 70 70", "dialog no", "frames 1");
		Assert.Equal(0, PlayerPrefs.GetInt("kiyakuOk"));
		Assert.Null(Play.Find("LoadingBoard"));
		Play.Do("tap toGame", "frames 2");
		Assert.Equal("title", Application.loadedLevelName);
		Assert.Equal(2, WebViewObject.Loaded.Count);
	}
}
