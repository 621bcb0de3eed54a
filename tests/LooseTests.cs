/*
 * Exercises components where their scenes hold them. Some tests launch the battle, title or
 * characters scene through Play; others build bare GameObjects on a fresh engine and step frames
 * by hand. Battle saves the given prefs on a fresh folder with the tutorial flag set and runs two
 * frames. Logged captures standard output for one action, and Make instantiates a Resources prefab
 * at a world point.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

// The loose components where their scenes hold them: screen fit, effects, title extras, the treasure choice, GameFeat.
public class LooseTests
{
	// The battle on saved prefs ("key", value, ...), the tutorial done.
	static game Battle(params object[] prefs)
	{
		return Play.Battle(true, 2, prefs);
	}

	// What the game prints (Debug.Log, print) while it does a.
	static string Logged(Action a)
	{
		StringWriter log = new StringWriter();
		TextWriter console = Console.Out;
		// Everything printed during a() goes to log. Restoring in finally keeps later output on
		// the real console even when a throws.
		Console.SetOut(log);
		try { a(); }
		finally { Console.SetOut(console); }
		return log.ToString();
	}

	static GameObject Make(string prefab, float x, float y)
	{
		// The cast assumes the loaded resource is a GameObject prefab; the position is in world
		// units with z 0.
		return (GameObject)UnityEngine.Object.Instantiate(Resources.Load(prefab), new Vector3(x, y, 0), Quaternion.identity);
	}

	[Fact]
	public void CamerasAndUiRootFitTheScreenAndTheViewportFollowsTheList()
	{
		// The model is set before launching, so the scenes read it at start; finally puts back
		// "Android Phone" for everything after.
		SystemInfo.deviceModel = "iPad";
		try
		{
			Battle();
			// 8.4 * 1136 / 640 / 2 is about 7.455 for this tablet model.
			Assert.Equal(8.4f * 1136 / 640 / 2, Camera.main.orthographicSize, 3);
			Play.Start("enemyList");
			UIRoot root = Play.Find("UI Root").GetComponent<UIRoot>();
			Assert.Equal(UIRoot.Scaling.Constrained, root.scalingStyle);
			// 1491 is 840 * 1136 / 640, the same 1136/640 ratio the camera size uses.
			Assert.Equal(1491, root.manualHeight);
		}
		finally { SystemInfo.deviceModel = "Android Phone"; }
		Play.Start("characters");
		Play.Do("frames 2");
		Camera view = Play.Find("ViewportCamera").GetComponent<Camera>();
		// Before the list opens, the viewport rect starts past x 1, which is off the right edge of
		// the screen.
		Assert.True(view.rect.x > 1);
		Play.Do("tap listBtn", "frames 60");
		// After the 60-frame slide the rect is centred horizontally: 0.216 + 0.568 + 0.216 = 1.
		Assert.Equal(0.216f, view.rect.x, 3);
		Assert.Equal(0.25f, view.rect.y, 3);
		Assert.Equal(0.568f, view.rect.width, 3);
		Assert.Equal(2.5f, view.orthographicSize, 3);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void BattleEffectsFloatFlyReplayAndGo()
	{
		game g = Battle();
		// Spawns three effects: a damage digit at y 1, a change bomb at the origin and a burst
		// number at x 1.
		GameObject digit = Make("Prefabs/damageNumberObj", 0, 1), change = Make("changeBomb", 0, 0), burst = Make("Prefabs/burstNumber", 1, 0);
		// number is set before any frame runs, so the burst's first update sees 120.
		burst.GetComponent<burstNumber>().number = 120;
		g.defeatEffect.SetActive(true);
		Play.Do("frames 5");
		// Within five frames the digit has risen 0.3 from its start at y 1.
		Assert.Equal(1.3f, digit.transform.position.y, 3);
		Assert.True(burst.transform.Find("plus").gameObject.activeSelf);
		Assert.Equal("NumL2_9", burst.transform.Find("n10").GetComponent<SpriteRenderer>().sprite.name);
		Play.Do("frames 10");
		// By frame 15 the burst has moved left of its start at x 1 and stays above y 0.
		Assert.True(burst.transform.position.x < 1 && burst.transform.position.y > 0);
		Assert.NotNull(digit);
		Play.Do("frames 50");
		// Destroyed Unity objects compare equal to null, so both the digit and the change bomb are
		// gone by frame 65.
		Assert.True(digit == null && change == null);
		Transform bomb = g.defeatEffect.GetComponent<defeatEffect>().bombs[0].transform;
		Assert.True(bomb.Find("b").GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("miniBombAnim"));
		// The first bomb of the defeat effect plays its mini bomb state and sits between y 2.9 and
		// 4.1.
		Assert.InRange(bomb.position.y, 2.9f, 4.1f);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void TitleBlinksLogsDrawsAndSendsGameFeatToPns()
	{
		// Output from the title's start and its first 30 frames is kept for the mesh line checked
		// below.
		string log = Logged(() => { Play.Start("title"); Play.Do("frames 30"); });
		// The label is not drawn at frame 30 but is by frame 70, while the close button is already
		// drawn at frame 30.
		Assert.DoesNotContain("label Draw Text", GUI.Drawn);
		Assert.Contains(GUI.Drawn, d => d.StartsWith("button p_0005_close"));
		Play.Do("frames 40");
		Assert.Contains("label Draw Text", GUI.Drawn);
		Assert.True(Play.Find("flow").GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("flow"));
		Assert.Contains("I generated: 52 verts!", log);
		// Tapping toGame and then the GameFeat button prints the click flag as False and calls
		// show on the Android controller.
		Assert.Contains("click:False", Logged(() => Play.Do("tap toGame", "tap gameFeat")));
		Assert.Contains(AndroidJavaObject.Calls, c => c.Contains("GameFeatAppController.Call show"));
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void AnOwnedBoxIgnoresClicksAndAnotherRecordsItsPrizeThenGoesOn()
	{
		// Stage 1's prizes are items 3, 4 and 5, and item 5 is chara1i1 (slot 1 * 4 + character
		// 1), which is already owned here.
		game g = Battle("stageNumber", 1, "chara1i1", 1);
		// The end board is switched on directly to reach the box choice without playing the
		// battle.
		g.endBord.SetActive(true);
		// Box 2 shows as opened but offers no next button and grants nothing.
		Play.Do("frames 2", "tap hako2");
		Assert.NotNull(Play.Find("hakoOpened2"));
		Assert.Null(Play.Find("hakoNext"));
		Assert.Equal(0, PlayerPrefs.GetInt("chara1i2"));
		Play.Do("tap hako0");
		// Box 0's item 3 is saved as chara3i0, and only that key is set.
		Assert.Equal(1, PlayerPrefs.GetInt("chara3i0"));
		Assert.Equal(0, PlayerPrefs.GetInt("chara3i1"));
		GameObject next = Play.Find("hakoNext");
		Assert.Equal("item_image3", Play.Find("hakoPrize").GetComponent<SpriteRenderer>().sprite.name);
		Play.Do("tap hakoNext", "frames 1");
		// The next button is destroyed and the game scene is loaded again.
		Assert.True(next == null);
		Assert.Equal("game", Application.loadedLevelName);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void AFallingPrizeCountsGroundAndNameHitsApart()
	{
		Play.Fresh();
		GameObject prize = new GameObject("prize"), pile = new GameObject("Pile"), shadow = new GameObject("shadow");
		prize.AddComponent<BoxCollider2D>();
		Rigidbody2D body = prize.AddComponent<Rigidbody2D>();
		// Gravity is off, so only the moved triggers decide what the pile touches.
		body.gravityScale = 0;
		pile.transform.parent = prize.transform;
		pile.AddComponent<BoxCollider2D>().isTrigger = true;
		// The shadow is handed over before any contact, so the test can check afterwards that it
		// survives.
		pile.AddComponent<damageNumBound>().setShadow(shadow);
		GameObject ground = new GameObject("ground") { tag = "damageNumGround" }, name = new GameObject("itemName") { tag = "itemName" };
		ground.AddComponent<BoxCollider2D>().isTrigger = true;
		name.AddComponent<BoxCollider2D>().isTrigger = true;
		// the pile touches the ground, then the name, then the ground again
		foreach (float x in new[] { 0f, 3f, 0f })
		{
			ground.transform.position = new Vector3(x, 0, 0);
			// The name sits at 3 - x, so at each step the pile at the origin overlaps only one of
			// the two: ground, then name, then ground.
			name.transform.position = new Vector3(3 - x, 0, 0);
			Engine.Step();
		}
		// After ground, name and ground contacts, the rigidbody is gone while the shadow is kept.
		Assert.True(shadow != null && body == null);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void TouchPanelRemovesATappedGemRankingStopsItsMusicAndACutInHidesAfterItsClip()
	{
		Play.Fresh();
		new GameObject("Main Camera") { tag = "MainCamera" }.AddComponent<Camera>();
		GameObject gem = new GameObject("gem") { tag = "gem" }, rock = new GameObject("rock");
		gem.AddComponent<BoxCollider2D>();
		rock.AddComponent<BoxCollider2D>();
		rock.transform.position = new Vector3(2, 0, 0);
		new GameObject("TouchPanel").AddComponent<TouchPanel>();
		GameObject bgm = new GameObject("BGM");
		AudioSource music = bgm.AddComponent<AudioSource>();
		music.clip = new AudioClip("mainThema");
		// The music is playing before the ranking is enabled, so enabling the ranking is what
		// stops it.
		music.Play();
		GameObject go = new GameObject("ranking");
		// While the object is inactive, the component does not wake, which lets BGM be assigned
		// first.
		go.SetActive(false);
		go.AddComponent<ranking>().BGM = bgm;
		go.SetActive(true);
		Assert.False(music.isPlaying);
		// Complete is invoked by message name and prints the completion line.
		Assert.Contains("Lobi Complete!!!", Logged(() => go.SendMessage("Complete")));
		foreach (Vector3 p in new[] { new Vector3(0, -2, 0), new Vector3(2, 0, 0), Vector3.zero })
		{
			// Each world point is turned into a screen position through the main camera; press and
			// release run in separate frames.
			Input.mousePosition = Camera.main.WorldToScreenPoint(p);
			Input.mouseDown = true;
			Engine.Step();
			Input.mouseDown = false;
			Engine.Step();
			// Only the third tap, on the gem-tagged object at the origin, removes anything; the
			// empty spot and the untagged rock at x 2 leave the gem in place.
			Assert.Equal(p == Vector3.zero, gem == null);
		}
		Assert.True(gem == null);
		Assert.True(rock != null);
		GameObject cut = new GameObject("skill");
		// The cut-in's clip lasts 0.5 s and then moves to the idle state.
		cut.AddComponent<Animator>().AddState("skillCharaAnim", 0.5f, "skillCharaAnimIdle");
		skillAnimController cutIn = cut.AddComponent<skillAnimController>();
		cutIn.self = cutIn.animObj = cut;
		// After 20 steps the cut-in is still shown; by 40 steps it has hidden itself.
		for (int i = 0; i < 20; i++) Engine.Step();
		Assert.True(cut.activeSelf);
		for (int i = 0; i < 20; i++) Engine.Step();
		Assert.False(cut.activeSelf);
		Assert.Empty(Engine.Errors);
	}
}
