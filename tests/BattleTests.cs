/*
 * Tests the core battle loop through Play.Battle, which starts the scene fresh or from saved
 * prefs, and Play.Do, which taps, steps frames, pauses, resumes and presses keys. Each test reads
 * state straight from the scene: the game and CharacterStatus components found by name,
 * PlayerPrefs, Time.timeScale and the records kept by the engine and plug-in stubs. Group and
 * Biggest rebuild same-coloured groups from the neighbour links the game sets. Win sets up a
 * winning last-stage battle, and the chest, prize and first-clear tests build on it.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using Xunit;

public class BattleTests
{
	// Starts the battle with the tutorial done and the given prefs ("key", value, ...); fresh data unless resumed.
	static void Battle(bool fresh, params object[] prefs)
	{
		Play.Battle(fresh, 60, prefs);
	}

	static game G { get { return Play.Find("GameObject").GetComponent<game>(); } }
	static CharacterStatus Status { get { return Play.Find("GameSettings").GetComponent<CharacterStatus>(); } }
	static bool Active(string name) { return Play.Find(name) != null; }
	static int Pref(string key) { return PlayerPrefs.GetInt(key); }

	static void Tap(ballObject b)
	{
		Vector3 p = b.getMyPosition();
		Play.Do(string.Format(CultureInfo.InvariantCulture, "tapat {0} {1}", p.x, p.y));
	}

	// The same-coloured group a gem belongs to, through the neighbours the game linked.
	static List<ballObject> Group(ballObject b)
	{
		List<ballObject> g = new List<ballObject> { b };
		for (int i = 0; i < g.Count; i++)
			g.AddRange(g[i].neighbors.Where(n => n.color == b.color && !g.Contains(n)).Distinct());
		return g;
	}

	/// <summary>
	/// Unlike Clear in BattleExtrasTests, this counts falling gems too; OrderByDescending is
	/// stable, so among equal sizes the group met first in G.panels wins, and First throws on an
	/// empty board.
	/// </summary>
	static List<ballObject> Biggest { get { return G.panels.Select(Group).OrderByDescending(g => g.Count).First(); } }

	// The last stage (index 19, its monster does not sink) resumed a few points from defeat; a tap on the biggest group
	// wins it and the chest shows.
	static void Win(params object[] prefs)
	{
		// 130000000 − 5 leaves 5 life, so any tapped group of three or more (at least 30 damage)
		// wins; the caller's pairs come last, which the tests rely on to change keys such as
		// currentStageNumber.
		Battle(true, new object[] { "stageNumber", 19, "currentStageNumber", 19, "saveDataExist", 1, "saveDataStageNumber", 19,
			"saveMonsterLife", 130000000 - 5 }.Concat(prefs).ToArray());
		Tap(Biggest[0]);
		Play.Do("frames 260");
		Assert.True(Active("fukidashi"));
	}

	[Fact]
	public void BoardLinksSideNeighboursRemovesAGroupAndRefills()
	{
		Battle(true);
		List<ballObject> all = G.panels.ToList();
		Assert.Equal(42, all.Count);
		// Rounds half up: y = −4.6 is row 0 and y = −3.7 is row 1.
		int Row(ballObject b) { return Mathf.FloorToInt((b.getY() + 4.6f) / 0.9f + 0.5f); }
		foreach (ballObject b in all)
		{
			Assert.False(b.fall);
			// Cells at grid distance 1: the gem directly left, right, above or below, never a
			// diagonal.
			var sides = all.Where(o => System.Math.Abs(o.xLine - b.xLine) + System.Math.Abs(Row(o) - Row(b)) == 1);
			Assert.Equal(sides.OrderBy(o => o.id), b.neighbors.OrderBy(o => o.id));
		}
		List<ballObject> group = Biggest;
		Assert.True(group.Count >= 3);
		Tap(group[0]);
		// The gems are removed on the tap itself, before any frame runs.
		Assert.All(group, b => Assert.DoesNotContain(b, G.panels));
		Play.Do("frames 40");
		// 10 damage per gem: a group of 5 deals 50.
		Assert.Equal(10 * group.Count, G.totalDamage);
		Assert.Equal(42, G.panels.Count(b => !b.fall));
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void SmallGroupIsAMissAndStaysThenAHintLightsAGroup()
	{
		Battle(true);
		ballObject lone = G.panels.First(b => Group(b).Count < 3);
		Tap(lone);
		Assert.Contains(lone, G.panels);
		Assert.InRange(lone.touchEnableCnt, 98, 100);
		// Indices from 5 on pick a second sprite per colour: colour "003" sits at index 2, so
		// images[7] must be enabled.
		Assert.True(lone.images[System.Array.IndexOf(new[] { "g001", "g002", "g003", "g004", "g005" }, "g" + lone.color) + 5].GetComponent<SpriteRenderer>().enabled);
		Play.Do("frames 101");
		Assert.Equal(0, lone.touchEnableCnt);
		Assert.Equal(0, G.totalDamage);
		Assert.Contains(G.panels, b => b.isNoticed);
	}

	// Colours by column + 2 × row (mod 5) leave no group; 10 frames later one gem's two neighbours take its colour.
	[Fact]
	public void BoardWithNoGroupGetsOneRecoloured()
	{
		Battle(true);
		foreach (ballObject b in G.panels)
		{
			// Side neighbours differ by 1 across and by 2 up or down, never by 0 mod 5; column 3,
			// row 4 gives (3 + 8) % 5 + 1 = 2, so "002".
			b.color = "00" + ((b.xLine + 2 * (int)System.Math.Round((b.getY() + 4.6f) / 0.9f)) % 5 + 1);
			b.setColor(b.color);
		}
		Assert.DoesNotContain(G.panels, b => Group(b).Count >= 3);
		Play.Do("frames 15");
		Assert.Equal(2, Engine.Objects.Count(o => o.name == "changeBomb(Clone)"));
		// Each group is named by its lowest-id gem, so Distinct counts it once however many
		// members it has.
		Assert.Single(G.panels.Select(Group).Where(g => g.Count >= 3).Select(g => g.OrderBy(b => b.id).First()).Distinct());
	}

	[Fact]
	public void CharactersAttackInTurnAndTapsFillTheirColourBar()
	{
		// a full burst gauge brings every attack timer close to its turn
		Battle(true, "currentStageNumber", 2, "saveDataExist", 1, "saveBurstMemori", 1f, "saveCharaSkillGauge3", 0.95f, "skillTutorialls3", 1);
		Assert.Contains("attackSounds0", AudioSource.Played);
		List<ballObject> group = G.panels.Select(Group).Where(g => g[0].color == "004" && g.Count >= 5).First();
		Tap(group[0]);
		// Bar 3 starts at 0.95, and the tapped group of five or more takes it to exactly 1.
		Assert.Equal(1f, Status.getSkillBarScale(3).x);
		Assert.True(Status.maxImages[3].activeSelf);
		Play.Do("frames 160");
		Assert.Contains("attackSounds1", AudioSource.Played);
		// 20 more than the group's 10 per gem.
		Assert.Equal(10 * group.Count + 20, G.totalDamage);
		Assert.Equal(0.001f, Status.getSkillBarScale(1).x, 4);
	}

	[Fact]
	public void VictoryOpensAChestPrizeAndFirstClearLeadsOn()
	{
		Win();
		Assert.True(Active("win3"));
		Play.Do("tap takarabako", "frames 60");
		Assert.Equal(1, Pref("chara1i14"));
		Assert.Equal("item57", Play.Find("itemName").GetComponent<tk2dTextMesh>().text);
		Assert.Equal(20, Pref("currentStageNumber"));
		Assert.Equal(5, Pref("gem"));
		Play.Do("tap nextBtn");
		Assert.Equal("ステージ２０を はじめてクリア", Play.Find("rewardMessage").GetComponent<tk2dTextMesh>().text);
		Play.Do("tap nextBtn", "frames 20");
		Assert.Equal("ending", Application.loadedLevelName);
	}

	[Fact]
	public void EarlierStageIsNoFirstClearAndAllPrizesOwnedGivesNothing()
	{
		// Stage 20 is already reached, so this win is no first clear and gives no gems.
		Win("currentStageNumber", 20);
		Play.Do("tap takarabako", "frames 60");
		Assert.Equal(1, Pref("chara1i14"));
		Assert.Equal(20, Pref("currentStageNumber"));
		Assert.Equal(0, Pref("gem"));

		Win("chara1i14", 1, "chara2i14", 1, "chara3i14", 1);
		Assert.True(Active("agemasen") && Active("nextBtn"));
		Play.Do("tap takarabako", "frames 60");
		Assert.False(Active("forcus"));
		Assert.Equal(19, Pref("currentStageNumber"));
	}

	[Fact]
	public void AnOwnedBoxTapChangesNothingAndAnotherBoxStillLeadsOn()
	{
		Win("currentStageNumber", 20, "chara1i14", 1);
		Play.Do("tap takarabako", "frames 60");
		Assert.False(Active("nextBtn"));
		Vector3 p = Engine.Objects.First(g => g.tag == "takara02").transform.position;
		// the owned box tapped again while the other one opens
		Play.Do(string.Format(CultureInfo.InvariantCulture, "tapat {0} {1}", p.x, p.y), "tap takarabako", "frames 60", "tap nextBtn", "frames 20");
		Assert.Equal("ending", Application.loadedLevelName);
	}

	[Fact]
	public void PauseMenuResumesSetsSoundCopiesTheIdAndLeavesToTitle()
	{
		Battle(true);
		PlayerPrefs.SetString("userObjectId", "abc123");
		Play.Do("tap open");
		Assert.Equal(0, Time.timeScale);
		Assert.True(Active("pause"));
		Play.Do("tap resume");
		Assert.Equal(1, Time.timeScale);
		Assert.False(Active("bord"));
		Play.Do("tap open", "tap settings", "frames 15");
		Assert.Equal("abc123", Play.Find("objectId").GetComponent<tk2dTextMesh>().text);
		Play.Do("tap bgmToggle", "tap soundToggle");
		Assert.Equal(1, Pref("BGMMute"));
		Assert.False(Play.Find("BGM").GetComponent<AudioSource>().isPlaying);
		Assert.Equal(1, Play.Find("se").GetComponent<bakuhaSE>().mute);
		Assert.True(Active("bgmOff") && Active("soundOff"));
		Play.Do("tap objectId");
		Assert.Contains(AndroidJavaObject.Calls, c => c.Contains("setPrimaryClip"));
		Assert.Equal("コピー完了！", DialogManager.Open.Message);
		Play.Do("dialog yes", "tap close", "tap open", "tap title", "frames 15");
		Assert.Equal("title", Application.loadedLevelName);
		Assert.Equal(1, Pref("saveDataExist"));
	}

	[Fact]
	public void SavedBattleResumesOnItsStageAndBigHitsAreStored()
	{
		// Pairs for chara0i0 to chara3i14: i % 4 picks the character and i / 4 the item, so i = 57
		// gives chara1i14.
		object[] items = Enumerable.Range(0, 60).SelectMany(i => new object[] { "chara" + i % 4 + "i" + i / 4, 1 }).ToArray();
		Battle(true, items.Concat(new object[] { "currentStageNumber", 1 }).ToArray());
		List<ballObject> group = G.panels.Select(Group).Where(g => g[0].color != "005" && g.Count >= 4).First();
		Tap(group[0]);
		Play.Do("frames 30", "pause");
		// With every item owned, a gem deals 160 instead of 10; a group of 4 makes 640, past the
		// 500 that sets attack500.
		int damage = 160 * group.Count;
		Assert.Equal(damage, Pref("saveMonsterLife"));
		Assert.Equal(damage, Pref("maxDamage"));
		Assert.Equal(1, Pref("attack500"));
		Assert.Equal(1, Pref("saveDataExist"));
		Battle(false);
		Assert.Equal(damage, G.totalDamage);
		// A stage number other than the saved one starts without the stored damage.
		Battle(false, "stageNumber", 2);
		Assert.Equal(0, G.totalDamage);
	}

	[Fact]
	public void AwayTimeTurnsGemsToBurstAndBackKeyGoesToTitle()
	{
		Battle(true);
		Play.Do("pause");
		int id = Pref("notifAndroid");
		Assert.True(EtceteraAndroid.Scheduled.ContainsKey(id));
		// Moves the save time 3600 back, as if the game had been away that long.
		PlayerPrefs.SetInt("lastSaveTime", Pref("lastSaveTime") - 3600);
		Play.Do("resume");
		Assert.Equal(6, G.panels.Count(b => b.getBurst()));
		Assert.False(EtceteraAndroid.Scheduled.ContainsKey(id));
		Play.Do("key Escape", "frames 2");
		Assert.Equal("title", Application.loadedLevelName);
		Assert.Equal(1, Pref("saveDataExist"));
		Assert.Contains(AndroidJavaObject.Calls, c => c.Contains("loadPopupAd"));
		// A back key held for several frames asks for the popup once.
		int popups = AndroidJavaObject.Calls.Count(c => c.Contains("loadPopupAd"));
		// Holds Escape across three frames; clearing the set releases it, so nothing after this
		// sees the key held.
		Input.keys.Add(KeyCode.Escape);
		Play.Do("frames 3");
		Input.keys.Clear();
		Assert.Equal(popups + 1, AndroidJavaObject.Calls.Count(c => c.Contains("loadPopupAd")));
	}

	[Fact]
	public void BackKeyWithThePauseMenuOpenLetsTimeRunAgain()
	{
		Battle(true);
		Play.Do("tap open", "key Escape", "frames 2");
		Assert.Equal("title", Application.loadedLevelName);
		// The pause menu had set timeScale to 0; leaving by the back key must restore 1.
		Assert.Equal(1, Time.timeScale);
	}
}
