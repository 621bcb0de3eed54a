/*
 * Drives the characters scene on a fresh data folder whose prefs mark owned items with 1 and set
 * currentStageNumber. It taps objects by name and checks the Characters component, sprites, tags
 * and PlayerPrefs. Start waits two frames before it reads the component, so the scene's start-up
 * code has already run. Owned keys follow chara{character}i{slot}, and each maps to item table
 * entry slot * 4 + character: chara1i3 is item 13 and chara0i2 is item 8. Most facts end by
 * asserting that Engine.Errors is empty; the world theory, the empty-tap test and the achievement
 * test do not.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

// The characters scene: choosing a character, its profile, item detail and the collection list.
public class CharactersTests
{
	// Starts the scene on saved data: the cleared world and the owned items ("chara1i3 ...").
	static Characters Start(int world, params string[] owned)
	{
		// SelectMany turns each key into the pair (key, 1) and appends the stage pair, matching
		// the alternating key/value layout that Play.Launch reads two at a time. Fresh is true, so
		// no earlier test's prefs carry over.
		Play.Launch("characters", true, owned.SelectMany(key => new object[] { key, 1 }).Concat(new object[] { "currentStageNumber", world }).ToArray());
		Play.Do("frames 2");
		return Play.Find("CharactersScript").GetComponent<Characters>();
	}

	/// <summary>
	/// Reads the name of the sprite that a named UI2DSprite currently shows.
	/// </summary>
	static string Sprite(string name) { return Play.Find(name).GetComponent<UI2DSprite>().sprite2D.name; }

	[Fact]
	public void TappingAnIconChoosesThatCharacterAndShowsItsLevelsAndItems()
	{
		// Owning chara1i0 and chara1i3 gives zumi slots 0 and 3, while rima stays the starting
		// selection.
		Characters c = Start(0, "chara1i0", "chara1i3");
		Assert.Equal("rima", c.selected);
		Play.Do("tap zumi");
		Assert.Equal("zumi", c.selected);
		Assert.NotNull(Play.Find("zumiAnim"));
		Assert.Null(Play.Find("rimaAnim"));
		Assert.False(c.beforeIcon.activeSelf);
		Assert.NotNull(Play.Find("rima").GetComponent<characterEvent>());
		Assert.False(c.fukidashi.activeSelf);
		Assert.Equal(new Color(0.2f, 0.8f, 1f, 1f), Play.Find("collectionBase").GetComponent<UI2DSprite>().color);
		// A slot's tag reads "true" only when its key is owned, here slots 0 and 3.
		Assert.Equal(new[] { "true", "false", "false", "true" }, Enumerable.Range(0, 4).Select(i => Play.Find("item" + i).tag));
		Assert.Equal("c004_item", Sprite("item3"));
		// Selecting a character saves its owned item count under its name: two items give 2.
		Assert.Equal(2, PlayerPrefs.GetInt("zumi"));
		Assert.True(Play.Find("n01").transform.Find("n2").gameObject.activeSelf);
		GameSettings s = c.GetComponent<GameSettings>();
		// The level shown is 1 plus the attack levels of table items 1 and 13 (slots 0 and 3 of
		// character 1), so the expected sprite name is built from GameSettings the same way.
		Assert.Equal("NumS_" + (1 + s.getItemAtkLv(1) + s.getItemAtkLv(13)), Sprite("LV10"));
		// The speech bubble hidden on selection comes back within 100 frames.
		Play.Do("frames 100");
		Assert.True(c.fukidashi.activeSelf);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void TheProfileShowsTheChosenCharactersTextAndCloses()
	{
		Characters c = Start(0);
		Play.Do("tap profileBtn");
		// Only the first character text is active, because rima is still the selection.
		Assert.True(Play.Find("profileBord") != null && c.characterText[0].activeSelf && !c.characterText[1].activeSelf);
		Play.Do("tap profileClose");
		Assert.Null(Play.Find("profileBord"));
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void AnOwnedItemShowsItsDetailFromTheItemTable()
	{
		// chara0i2 maps to table item 8 (slot 2 * 4 + character 0), so the detail must show item
		// 8's image, name, description and skill level.
		Characters c = Start(0, "chara0i2");
		Play.Do("tap item2");
		GameSettings s = c.GetComponent<GameSettings>();
		Assert.Equal("item8", Sprite("itemImageNGUI"));
		Assert.Equal(s.getItemName(8), Play.Find("title").GetComponent<UILabel>().text);
		Assert.Equal(s.getItemDesc(8), Play.Find("description").GetComponent<UILabel>().text);
		Assert.Equal(s.getItemSkillLv(8).ToString(), Play.Find("skillLv").GetComponent<UILabel>().text);
		Play.Do("tap closeBtn");
		// Closing hides detailPanel rather than destroying it.
		Assert.False(c.detailPanel.activeSelf);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void TheListSlidesTheCollectionInAndTheHideButtonBack()
	{
		Start(0);
		string[] moved = { "collection", "ScrollView", "barPanel", "bg" };
		// from is the collection's resting x, and to is the x of the positionX marker that the
		// list slides to.
		float from = Play.Find("collection").transform.position.x, to = Play.Find("positionX").transform.position.x;
		Play.Do("tap listBtn", "frames 60");
		// Sixty frames are enough for all four moved parts to reach the marker, compared to three
		// decimals.
		Assert.All(moved, n => Assert.Equal(to, Play.Find(n).transform.position.x, 3));
		Assert.Null(Play.Find("selectMenu"));
		// The scroll is set halfway first, so the check below shows that hiding resets it to 0.
		Play.Find("scrollBar").GetComponent<UIScrollBar>().scrollValue = 0.5f;
		Play.Do("tap hideBtn", "frames 60");
		Assert.All(moved, n => Assert.Equal(from, Play.Find(n).transform.position.x, 3));
		Assert.NotNull(Play.Find("selectMenu"));
		Assert.Equal(0, Play.Find("scrollBar").GetComponent<UIScrollBar>().scrollValue);
		Assert.Empty(Engine.Errors);
	}

	/// <summary>
	/// currentStageNumber gates the later characters: miya appears from 1 and yuu from 2.
	/// </summary>
	[Theory]
	[InlineData(0, false, false)]
	[InlineData(1, true, false)]
	[InlineData(2, true, true)]
	public void MiyaAndYuuAppearAfterWorldsOneAndTwo(int world, bool miya, bool yuu)
	{
		Start(world);
		Assert.Equal(miya, Play.Find("miya") != null);
		Assert.Equal(yuu, Play.Find("yuu") != null);
	}

	[Fact]
	public void AnEmptyItemAndIconTapsUnderTheOpenProfileDoNothing()
	{
		Characters c = Start(0, "chara0i2");
		// Rima's slot 1 is not owned, so tapping it leaves the detail panel closed.
		Play.Do("tap item1");
		Assert.False(c.detailPanel.activeSelf);
		// While the profile board is open, the icon tap is ignored; after closing it, the same tap
		// selects zumi.
		Play.Do("tap profileBtn", "tap zumi");
		Assert.Equal("rima", c.selected);
		Play.Do("tap profileClose", "tap zumi");
		Assert.Equal("zumi", c.selected);
	}

	[Fact]
	public void AllItemAchievementsAreReportedAtFifteenAndSixty()
	{
		// Sixty keys chara{i % 4}i{i / 4} cover 15 items for each of the four characters. Dropping
		// i = 56, which is chara0i14, leaves rima with 14.
		string[] owned = Enumerable.Range(0, 60).Select(i => "chara" + i % 4 + "i" + i / 4).Where(k => k != "chara0i14").ToArray();
		Start(2, owned);
		Play.Do("tap zumi", "tap miya", "tap yuu");
		// An achievement counts as reported when the social log holds ReportProgress at 100 for
		// that number.
		Func<int, bool> reported = n => Social.Calls.Contains("ReportProgress ACHIEVEMENT_ID_PLACEHOLDER_" + n + " 100");
		// Numbers 2 to 4 follow the three full characters, while 1 (rima's fifteen) and 5 (all
		// sixty) still wait on the missing item.
		Assert.True(!reported(1) && reported(2) && reported(3) && reported(4) && !reported(5));
		// The last item is saved directly, and re-selecting rima recounts her items to 15 and the
		// total to 60.
		PlayerPrefs.SetInt("chara0i14", 1);
		Play.Do("tap rima");
		Assert.True(reported(1) && reported(5));
		// The per-character counts saved on selection add up to the full 60.
		Assert.Equal(60, new[] { "rima", "zumi", "miya", "yuu" }.Sum(PlayerPrefs.GetInt));
	}
}
