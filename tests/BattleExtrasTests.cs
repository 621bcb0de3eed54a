/*
 * Drives the battle scene end to end through Play: each test launches "game" with player prefs,
 * feeds text commands such as "tap <name>", "tapat x y" and "frames n" to Play.Do, and asserts on
 * scene objects, prefs, Time.timeScale and the calls that the plug-in stubs record. Helpers look
 * components up by object name on every use and read private game fields by reflection, so a
 * relaunch inside a test needs no extra setup. Board moves go through Group and Clear, which
 * rebuild same-coloured groups from each gem's neighbors list and tap the largest. The tests cover
 * the burst gauge, the four skills, the shop, sharing rewards and the tutorial.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Prime31;
using UnityEngine;
using Xunit;

public class BattleExtrasTests
{
	// The battle on fresh data with these prefs ("key", value, ...); tutorials done unless set to 0.
	static void Battle(params object[] prefs) { Begin(prefs); Play.Do("frames 60"); }

	/// <summary>
	/// Seeds totorialFlg and skillTutorialls0 to skillTutorialls3 at 1, then appends the caller's
	/// pairs after them, which is how a test's own 0 for one of these keys is meant to win.
	/// </summary>
	static void Begin(params object[] prefs)
	{
		Play.Launch("game", true, new object[] { "totorialFlg", 1 }.Concat(Enumerable.Range(0, 4).SelectMany(i => new object[] { "skillTutorialls" + i, 1 })).Concat(prefs).ToArray());
	}

	static game G => Play.Find("GameObject").GetComponent<game>();
	static CharacterStatus Status => Play.Find("GameSettings").GetComponent<CharacterStatus>();
	static bool Active(string name) => Play.Find(name) != null;
	static int Pref(string key) => PlayerPrefs.GetInt(key);
	static string State(string name) => Play.Find(name).GetComponent<Animator>().currentState;
	static string Text(string name) => Play.Find(name).GetComponent<tk2dTextMesh>().text;
	static int Damage(GameObject bomb) => Field<int>(bomb.GetComponent<bombAnim>(), "damage");
	/// <summary>
	/// The newest damageBomb clone in Engine.Objects; Last throws when there is none, so use it
	/// only after a clear has made one.
	/// </summary>
	static int LastBomb => Damage(Engine.Objects.Last(o => o.name == "damageBomb(Clone)"));
	/// <summary>
	/// Inverts y = −4.6 + 0.9 × row: a gem at y = −1.9 gives 2.7 / 0.9 = 3, so row 3.
	/// </summary>
	static int Row(ballObject b) => (int)System.Math.Round((b.getY() + 4.6f) / 0.9f);

	static void Tap(ballObject b) { Vector3 p = b.getMyPosition(); Play.Do(System.FormattableString.Invariant($"tapat {p.x} {p.y}")); }

	/// <summary>
	/// Grows the list while walking it, so each newly added gem's neighbours are visited in turn;
	/// the Contains check and Distinct keep every gem in it once, with b first.
	/// </summary>
	static List<ballObject> Group(ballObject b)
	{
		List<ballObject> g = new List<ballObject> { b };
		for (int i = 0; i < g.Count; i++)
			g.AddRange(g[i].neighbors.Where(n => n.color == b.color && !g.Contains(n)).Distinct());
		return g;
	}

	// Taps the biggest settled group (of the colour) and runs frames.
	static void Clear(string color = null, int frames = 30)
	{
		// Falling gems are left out, and First throws if none is settled; when no group reaches
		// three, the biggest small group is tapped anyway.
		Tap(G.panels.Where(b => !b.fall && (color == null || b.color == color)).Select(Group).OrderByDescending(x => x.Count).First()[0]);
		Play.Do("frames " + frames);
	}

	/// <summary>
	/// Stops after 900 single frames even if the condition never holds, so the assertion that
	/// follows is what reports a hang.
	/// </summary>
	static void Until(System.Func<bool> done) { for (int i = 0; i < 900 && !done(); i++) Play.Do("frames 1"); }

	/// <summary>
	/// Only non-public instance fields are found; with a wrong name GetField returns null and the
	/// GetValue call then throws.
	/// </summary>
	static T Field<T>(object o, string name) => (T)o.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(o);

	[Fact]
	public void FullGaugeBurstsFreeDoublesCombosAndSellsMore()
	{
		// The gauge starts at 0.99, so one clear of the "005" group is expected to fill it.
		Battle("currentStageNumber", 2, "saveDataExist", 1, "saveBurstMemori", 0.99f, "gem", 20);
		Clear("005", 10);
		Assert.True(G.fullCharge && State("burst_button") == "button_off" && Status.attackDuration.All(d => d >= 290));
		Play.Do("tap burst_button");
		Assert.True(G.burstFlag && Field<int>(G, "burstCount") == 10 && !G.panels.Any(b => b.color == "005"));
		Clear(null, 0);
		// Burst doubles the plain 10 per gem: a group of 4 gives 2 × 10 × 4 = 80.
		Assert.Equal(2 * 10 * G.removeList.Count, LastBomb);
		// Seven more clears on top of the one above; the test expects each clear to use one burst,
		// so 10 − 8 = 2.
		for (int i = 1; i < 8; i++) Clear(null, 15);
		Assert.Equal(2, Field<int>(G, "burstCount"));
		Assert.DoesNotContain(G.panels, b => !b.fall && !b.getBurst());
		Play.Do("tap burst_button");
		Assert.True(Active("tap35") && !Active("tap10"));
		Play.Do("tap tap35");
		// 37 is the 2 left plus the 35 bought, and the gems fall from 20 to 5, a price of 15.
		Assert.True(Field<int>(G, "burstCount") == 37 && Pref("gem") == 5 && Time.timeScale == 1);
	}

	[Fact]
	public void TooFewGemsTakeNothingAndBurstEndsAtZero()
	{
		// Resumed in a burst with 1 left and 14 gems, one short of the 15 that tap35 took in the
		// test above.
		Battle("currentStageNumber", 2, "saveDataExist", 1, "saveBustFlag", 1, "saveBurstCount", 1, "gem", 14);
		Play.Do("tap burst_button", "tap tap35");
		Assert.True(Active("needMore") && Pref("gem") == 14);
		// the burst button, pressed after tap35, lets go of its press again
		Play.Do("tap closeBurst", "tap burst_button");
		Assert.Equal("more_off", State("burst_button"));
		Play.Do("tap closeBurst");
		// This clear spends the last burst, taking the count to 0 and ending the burst.
		Clear(null, 1);
		Assert.True(!G.burstFlag && !G.fullCharge && State("burst_button") == "button_none" && Active("puzzleBg"));
		Assert.Equal(0, Play.Find("memori").transform.localScale.x);
	}

	static readonly object[] FullBars = new object[] { "currentStageNumber", 2, "saveDataExist", 1 }
		.Concat(Enumerable.Range(0, 4).SelectMany(i => new object[] { "saveCharaSkillGauge" + i, 1f })).ToArray();

	[Fact]
	public void EachSkillRunsToItsEnd()
	{
		Battle(FullBars);
		// green: boss taps hit harder; it ends 7 s later
		Play.Do("tap green_idle_01");
		Assert.True(Status.skills[3] && Active("skill3"));
		Play.Do("frames 95", "tap monster001(Clone)", "tap monster001(Clone)");
		Assert.True(!Active("skill3") && Text("yuuAtk") == "ATK:20");
		// blue: the star event doubles bombs until used up
		Play.Do("tap blue_idle_01", "frames 95");
		Assert.Equal(11, Field<int>(G, "blueSkillTime"));
		Clear(null, 0);
		Assert.Equal(2 * 10 * G.removeList.Count, LastBomb);
		for (int i = 0; i < 20 && Status.skills[1]; i++) Clear(null, 20);
		Assert.False(Status.skills[1]);
		// yellow: the board hides, rings build up, a tap removes them, miyaHasha hits
		List<ballObject> board = G.panels.ToList();
		Play.Do("frames 20", "tap yellow_idle01");
		Until(() => Field<int>(G, "miyaPanelState") == 2);
		Assert.DoesNotContain(board, b => b.gameObject.activeSelf);
		int damage = G.totalDamage;
		Tap(G.panels.First(b => Row(b) == 3 && b.xLine == 4));
		// Exactly 20 × 10 = 200 is expected here, and once the skill ends the total damage has
		// grown by that same 200.
		Assert.True(board.SequenceEqual(G.panels) && Field<int>(G, "miyaDamage") == 20 * 10);
		Play.Do("frames 200");
		Assert.True(!Status.skills[2] && G.totalDamage == damage + 200);
		Play.Do("frames 150");
		Assert.False(Status.skills[3]);
		// pink: six hits charge it, cut-in, bombs, the upper big bomb of their sum
		Until(() => State("pink_idle_01") == "chara_idle");
		Play.Do("tap pink_idle_01");
		Assert.Equal("chara_attack_wait", State("pink_idle_01"));
		for (int i = 0; i < 10 && !Active("skill0"); i++) Clear(null, 25);
		Until(() => State("pink_idle_01") == "upper");
		Play.Do("frames 1");
		// Single picks the one damageBomb at scale 2.5 and throws if there are none or several;
		// its damage must equal the stored sum of the pink hits.
		Assert.Equal(Field<int>(G, "pinkSumDamage"), Damage(Engine.Objects.Single(o => o.name == "damageBomb(Clone)" && o.transform.localScale.x == 2.5f)));
		Play.Do("frames 60");
		Assert.True(!Status.skills[0] && State("pink_idle_01") == "chara_idle" && Status.getSkillBarScale(0).x == 0);
	}

	[Fact]
	public void GreenSkillEndsSevenSecondsOnWithoutABossTap()
	{
		Battle(FullBars);
		Play.Do("tap green_idle_01", "frames 425");
		Assert.True(!Status.skills[3] && !Active("yuuAtk"));
	}

	[Fact]
	public void YellowTapBeforeAnyRingIsAMiss()
	{
		Battle(FullBars);
		List<ballObject> board = G.panels.ToList();
		Play.Do("tap yellow_idle01");
		Until(() => G.touchEnable && G.panels.Count == 42);
		Assert.Equal(0, Field<int>(G, "miyaPanelState"));
		int damage = G.totalDamage;
		Tap(G.panels[0]);
		Assert.True(board.SequenceEqual(G.panels) && State("yellow_idle01") == "chara_attack_action");
		Until(() => !Status.skills[2]);
		Assert.Equal(damage, G.totalDamage);
	}

	[Fact]
	public void ShopBuysGemsOrShowsKakinDame()
	{
		Battle();
		Play.Do("tap shop");
		Assert.True(Active("shopBord") && Time.timeScale == 0 && Text("gemNumber2") == "0");
		Play.Do("tap buy1");
		Assert.True(Active("loadingBoard") && GoogleIAB.Calls.Contains("purchaseProduct jp.co.robot.puzzle8bit.000001"));
		Play.Do("frames 1");
		Assert.True(!Active("loadingBoard") && Pref("gem") == 0);
		// With this flag set, buy2 is expected to add 12 gems where buy1 added none.
		GoogleIAB.testPurchasePays = true;
		Play.Do("tap buy2", "frames 1");
		Assert.True(Pref("gem") == 12 && Text("gemNumber2") == "12");
		Play.Do("tap close");
		Assert.True(!Active("bord") && Time.timeScale == 1);

		// Relaunches without running frames, so the flag below is set before the new battle's
		// first frame.
		Begin();
		GoogleIAB.testBillingSupported = false;
		Play.Do("frames 60", "tap shop");
		Assert.True(Active("kakinDame") && !Active("shopBord"));
	}

	[Fact]
	public void SkillTipsFillBarsAndSkillTutorialRunsEach()
	{
		Battle("saveDataExist", 1, "saveMonsterLife", 290, "skillTutorialls0", 0, "skillTutorialls1", 0);
		Clear();
		Assert.True(Active("panels") && Time.timeScale == 0);
		Play.Do("tap skillNext", "frames 15");
		Assert.True(!Active("SkillGuide") && Status.getSkillBarScale(1).x == 1);
		// both bars full: it stops the game for one, then the other
		int i = Enumerable.Range(0, 2).Single(k => Active("skillText" + k));
		Assert.True(Active("wipe") && Time.timeScale == 0);
		Play.Do("tap tapObj");
		Assert.True(Status.skills[i]);
		Assert.True(Pref("skillTutorialls" + i) == 1 && Active("skillText" + (1 - i)) && Time.timeScale == 0);
		Play.Do("tap tapObj");
		Assert.True(Status.skills[1 - i] && Time.timeScale == 1 && !Active("wipe"));
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void SharingRewardsOncePerStageAndAdsResume()
	{
		// one clear wins the last stage
		Battle("stageNumber", 19, "currentStageNumber", 19, "saveDataExist", 1, "saveDataStageNumber", 19, "saveMonsterLife", 130000000 - 5);
		Play.Do("tap open", "tap facebook", "frames 15");
		Assert.Contains(FacebookAndroid.Calls, c => c.StartsWith("showDialog"));
		Assert.True(Pref("gem") == 5 && Pref("stage19") == 1 && Text("rewardMessage") == "Facebook に とうこう");
		// A second post on the same stage adds nothing, so the gems stay at 5.
		Play.Do("tap facebook", "frames 15", "tap close");
		Assert.Equal(5, Pref("gem"));
		Play.Do("tap tapjoyNgen");
		Assert.True(TapjoyPlugin.Calls.Contains("ShowFullScreenAd") && Time.timeScale == 0);
		Play.Do("frames 1");
		Assert.Equal(1, Time.timeScale);
		Play.Do("tap shop", "tap tapjoy");
		Assert.Contains("ShowOffers", TapjoyPlugin.Calls);
		Play.Do("tap close");
		Clear(null, 260);
		Play.Do("tap twitter", "frames 15");
		Assert.Contains(Application.OpenedUrls, u => u.Contains("/tweet?text=Piko%5E2%20Sprite%20stage%2019"));
	}

	/// <summary>
	/// Waits 30 frames, then taps message from up to to − 1; for example, Pages(1, 4) taps
	/// message1, message2 and message3.
	/// </summary>
	static void Pages(int from, int to) { Play.Do("frames 30"); for (int i = from; i < to; i++) Play.Do("tap message" + i); }

	[Fact]
	public void TutorialStepsGemsBurstsAndBuysToItsLastPageOrSkips()
	{
		Battle("totorialFlg", 0, "gem", 5);
		Play.Do("tap message0");
		Assert.Equal(0, G.tutorialState);
		Tap(G.panels.First(b => Row(b) == 5 && b.xLine == 1));
		Pages(1, 4);
		Tap(G.panels.First(b => Row(b) == 6 && b.xLine == 7));
		Pages(5, 8);
		Play.Do("tap burst_button");
		Assert.True(G.tutorialState == 9 && Active("tap10") && Time.timeScale == 0);
		Play.Do("tap closeBurst", "tap message9");
		Tap(G.panels.First(b => !b.fall));
		Pages(11, 15);
		Play.Do("tap burst_button", "tap tap10");
		// tap10 costs the 5 gems given at launch, leaving 0.
		Assert.True(G.tutorialState == 17 && G.burstFlag && Pref("gem") == 0 && Time.timeScale == 1);
		// Pages 17 to 29 bring the state to 30; page 30 then ends the tutorial.
		Pages(17, 30);
		Assert.Equal(30, G.tutorialState);
		Pages(30, 31);
		Assert.True(Pref("totorialFlg") == 1 && !Active("Tutorial"));
		// then play is normal; the menu opens the pages paused
		Tap(G.panels.First(b => !b.fall && Group(b).Count < 3));
		Assert.Contains(G.panels, b => b.touchEnableCnt > 90);
		Play.Do("tap tutorial");
		Assert.True(Active("message0") && Time.timeScale == 0);
		Play.Do("tap tutorialNext", "frames 15");
		Assert.True(Active("message1"));
		Assert.Empty(Engine.Errors);
		// skip ends it at any step
		Battle("totorialFlg", 0);
		Play.Do("tap skip", "frames 20");
		Assert.True(Pref("totorialFlg") == 1 && !Active("Tutorial"));
	}
}
