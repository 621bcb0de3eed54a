// The puzzle battle scene (game): gem board, characters, monster, pause menu, burst and shop boards, tutorial boards,
// end board with the treasure chest; and the prefabs it loads (bombs, numbers, lights, monsters, sprite sheets).
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;

public static partial class Scenes
{
	// What Battle builds, for the scenes that add to it (skills, shop, tutorial, score attack).
	public class BattleParts
	{
		/// <summary>
		/// The battle script; the fields below are filled by Battle, except chest, which EndBoard
		/// sets.
		/// </summary>
		public game game;
		public GameSettings settings;
		public CharacterStatus status;
		public openBord ui;
		/// <summary>
		/// bord holds the pause, settings, shop and payment boards; burst, tutorial and the skill
		/// boards are separate roots.
		/// </summary>
		public GameObject bord, pause, settingBoard, shopBord, burst, tutorial, skillTutorial, skillGuide, endBord, chest, skillModal;
	}

	static void Scene_game()
	{
		// Battle also sets BoardPrinter, so the board command works once this scene is built.
		Components(Battle());
	}

	// The loose components that the battle scene holds (Loose.cs).
	static partial void Components(BattleParts b);

	// The gems by rows, top first: colour digit, then * burst, - greyed (miss), v falling, ! hint light.
	static string BattleBoard(game g, GameSettings gs)
	{
		StringBuilder s = new StringBuilder();
		// The header is followed by the grid, with row numbers on the left and columns 1 to 7.
		s.AppendLine("gems " + g.panels.Count + "  damage " + g.totalDamage + "  life " + gs.getMonsterLife(g.totalDamage) + (g.burstFlag ? "  BURST" : ""));
		Dictionary<int, string> cells = new Dictionary<int, string>();
		// Starts at 6, so at least six rows are printed even when the board is almost empty.
		int top = 6;
		foreach (ballObject p in g.panels)
		{
			// Rows are counted in 0.9 steps above positionY, so a gem at positionY + 1.8 goes in
			// row 2, and one part way through a move is rounded to the nearest row.
			int row = (int)System.Math.Round((p.getY() - gs.positionY) / 0.9f);
			top = Mathf.Max(top, row);
			// The key row·10 + xLine works only while xLine is below 10; a second gem in the same
			// cell overwrites the first, and burst takes precedence over greyed, then falling,
			// then the hint.
			cells[row * 10 + p.xLine] = p.color.Substring(2) + (p.getBurst() ? "*" : p.touchEnableCnt > 0 ? "-" : p.fall ? "v" : p.isNoticed ? "!" : " ");
		}
		// Rows below 1 are never printed.
		for (int row = top; row >= 1; row--)
		{
			s.Append(row.ToString().PadLeft(2) + " ");
			// Empty cells are shown as ". ".
			for (int x = 1; x <= 7; x++) s.Append(" " + (cells.TryGetValue(row * 10 + x, out string c) ? c : ". "));
			s.AppendLine();
		}
		return s.ToString();
	}

	static void Prefab_Game()
	{
		foreach (string name in new[] { "Prefabs/damageBomb", "Prefabs/bombNew", "Prefabs/megaBomb" })
			Prefab(name, () =>
			{
				// Substring(8) strips the "Prefabs/" prefix, so the object is named damageBomb,
				// bombNew or megaBomb.
				GameObject bomb = Obj(name.Substring(8));
				Sprite(bomb, "bomb");
				// One 0.3 s state with no next state, raising OnAnimationFinish.
				Anim(bomb, "bomb/0.3//OnAnimationFinish");
				Add<bombAnim>(bomb);
				return bomb;
			});
		// Registered without the Prefabs/ prefix.
		Prefab("changeBomb", () =>
		{
			GameObject go = Obj("changeBomb");
			Anim(go, "change/0.3//OnAnimationFinish");
			Add<Explosion>(go);
			return go;
		});
		Prefab("Prefabs/miyaLight", () => { GameObject go = BtArt("miyaLight", null); Add<SelfDestroy>(go); return go; });
		Prefab("Prefabs/burstNumber", () =>
		{
			GameObject go = Obj("burstNumber");
			Add<Rigidbody2D>(go);
			// The plus sign starts switched off.
			Set(Add<burstNumber>(go), "n10", BtArt("n10", go), "n01", BtArt("n01", go), "plus", Off(BtArt("plus", go)));
			return go;
		});
		Prefab("Prefabs/damageNumberController", () => { GameObject go = Obj("damageNumberController"); Add<damageNumberController>(go); return go; });
		Prefab("Prefabs/damageNumberObj", () =>
		{
			GameObject digit = BtArt("damageNumberObj", null);
			Set(Add<damage>(digit), "self", digit);
			return digit;
		});
		Prefab("Prefabs/Score", () => { GameObject go = Obj("Score"); Text(go); return go; });
		for (int i = 0; i <= 20; i++)
		{
			// Twenty-one monster prefabs, Prefabs/GameGraphics/000 to 020.
			string n = i.ToString("d3");
			Prefab("Prefabs/GameGraphics/" + n, () =>
			{
				GameObject m = Obj("monster" + n, null, 0, 0, "boss");
				// The 2.4 × 2 box is raised by 1, so it spans from the pivot up to 2.
				Box(m, 2.4f, 2).offset = new Vector2(0, 1);
				Sprite(m, "monster" + n);
				Anim(m, "move", "damage");
				return m;
			});
		}
		// Ten sprites, NumL2_0 to NumL2_9, plus NumL2_00 at index 10, replacing the sheet that
		// Sheet stored under the same path.
		Resources.sheets["Prefabs/NumL2"] = Sheet("Prefabs/NumL2", "NumL2_", 10).Append(Blank("NumL2_00")).ToArray();
		// Sixty blank sprites, item_image0 to item_image59.
		Sheet("Prefabs/tresuares", "item_image", 60);
	}

	// The battle: what game.cs, openBord and the boards find by name, get through fields, tag and collide with.
	static BattleParts Battle(bool scoreAttack = false)
	{
		BattleParts b = new BattleParts();
		// The main camera is orthographic with a size of 5.68.
		GameObject cam = MainCamera(5.68f).gameObject;
		GameObject settings = Obj("GameSettings");
		b.settings = Add<GameSettings>(settings);
		b.status = Add<CharacterStatus>(settings);
		// The ground, tagged jimen, is 6.4 wide at y −4.6.
		GameObject ground = Obj("bottomObj", null, 0, -4.6f, "jimen");
		Box(ground, 6.4f, 0.3f);
		GameObject se = Obj("se");
		Add<AudioSource>(se);
		// bakuhaSE finds two AudioSources on its object; BtClips fills its clip fields.
		Add<AudioSource>(se);
		BtClips(Add<bakuhaSE>(se));
		// The gem templates sit far from the board, at x −20 and −30, y 20.
		Gem("ball_2", -20);
		Gem("ball_miya", -30);

		GameObject go = Obj("GameObject");

		// characters, their gauges, effects and skill cut-ins
		string[] names = { "pink_idle_01", "blue_idle_01", "yellow_idle01", "green_idle_01" };
		float[] xs = { -2.6f, -1.6f, 1.6f, 2.6f };
		// each character's skill states and the animation events that drive its skill (CharacterAnim)
		string[][] skillStates = {
			new[] { "chara_attack_charge/0.2/chara_attack_wait", "chara_attack_in/0.5/chara_attack_action", "chara_attack_action/1/upper", "upper/0.5/chara_attack_out" },
			new[] { "chara_attack_in/0.5/chara_attack_out/zumiSkillSE,zumiSkillStar" },
			new[] { "chara_attack_in/0.5/chara_attack_wait/miyaSkillThunder,miyaSkillStart", "chara_attack_action_charge/1/chara_attack_action/miyaHasha",
				"chara_attack_action/0.5/chara_attack_out/miyaSkillEnd" },
			new[] { "chara_attack_in/0.5/chara_attack_wait", "chara_attack_action/0.3/chara_attack_wait" } };
		GameObject[] chars = new GameObject[4], bars = new GameObject[4], colors = new GameObject[4], maxes = new GameObject[4],
			gages = new GameObject[4], effects = new GameObject[5], wins = new GameObject[4], cutins = new GameObject[4], panelEffects = new GameObject[4], skills = new GameObject[4];
		for (int i = 0; i < 4; i++)
		{
			// xs places the characters at −2.6, −1.6, 1.6 and 2.6, two on each side.
			chars[i] = Obj(names[i], null, xs[i], 2.4f, "character");
			Sprite(chars[i], names[i]);
			Anim(chars[i], "chara_idle", "chara_punch/1.7/attack_to_idle", "attack_to_idle/0.2/chara_idle", "chara_attack_wait", "chara_attack_out/0.3/chara_idle");
			// The skill states of skillStates[i] are added to the same animator after the shared
			// states.
			Anim(chars[i], skillStates[i]);
			Add<CharacterAnim>(chars[i]);
			gages[i] = Obj("skillGage" + i, null, xs[i], 1.95f);
			bars[i] = BtArt("bar" + i, gages[i]);
			// The bar starts at x scale 0, so the gauge begins empty.
			bars[i].transform.localScale = new Vector3(0, 1, 1);
			colors[i] = Off(BtArt("color" + i, gages[i]));
			maxes[i] = Off(BtArt("max" + i, gages[i]));
			// Four effects sit at the characters; the fifth, effect4, is made at the origin after
			// the loop.
			Anim(effects[i] = Obj("effect" + i, null, xs[i], 2.4f), "blank");
			wins[i] = Off(BtArt("win" + i, null));
			Anim(panelEffects[i] = Off(Obj("panelEffect" + i, null, xs[i], 2.4f)), "blank", "panel_eff_in/0.5/blank");
			skills[i] = Off(Obj("skill" + i));
			Anim(cutins[i] = BtArt("cutin" + i, skills[i]), "skillCharaAnim/1/skillCharaAnimIdle", "skillCharaAnimIdle");
		}
		Anim(effects[4] = Obj("effect4"), "blank");
		// Some fields get Lists and others arrays; each value has to match its field's type, or
		// SetValue throws.
		Set(b.status, "characters", chars.ToList(), "barObjects", bars.ToList(), "colorObjects", colors.ToList(), "maxImages", maxes.ToList(),
			"skillGages", gages.ToList(), "effects", effects.ToList(), "charactersWin", wins, "skillAnims", cutins,
			"panelEffectCharacter", panelEffects, "gages", gages);

		// the monster's gauge and damage marks, the burst gauge and button
		GameObject monsterGage = Obj("monsterGage", null, 0, 4.8f);
		GameObject mator = BtArt("monsterDamageMator", monsterGage);
		Anim(Obj("monsterDamage", null, 0, 3.2f), "damage_empty", "damage02/0.5/damage_empty");
		Text(Obj("yuuAtk", null, 0, 1.5f));
		GameObject memori = BtArt("memori", null, 0, -5.1f);
		// The burst gauge starts at zero width like the skill bars.
		memori.transform.localScale = new Vector3(0, 1, 1);
		// The burst button is tagged burst, and its first state, button_none, is the one entered.
		GameObject burstButton = BtKey("burst_button", null, 2.5f, -5.1f, "burst");
		Anim(burstButton, "button_none", "button_off", "button_on", "more_off", "more_on");
		GameObject burstGage = Off(BtArt("burstGage", null, 0, -5.1f));
		GameObject burstItems = Off(BtArt("burstItems", null)), puzzleBg = BtArt("puzzleBg", null);
		GameObject[] bgs = { BtArt("bg0", null), Off(BtArt("bg1", null)) };
		BtArt("panelModal", null);
		GameObject pikapika = Off(BtArt("pikapika", null, 0, 3.2f));
		GameObject defeat = Off(Obj("defeatEffect"));
		GameObject[] defeatBombs = new GameObject[3];
		// Each bomb object holds an animated child named "b".
		for (int i = 0; i < 3; i++) Anim(BtArt("b", defeatBombs[i] = Obj("bomb" + i, defeat)), "idle", "miniBombAnim/0.5/idle");
		Set(Add<defeatEffect>(defeat), "bombs", defeatBombs);
		b.skillModal = Off(BtArt("skillModal", null));
		GameObject gems = Obj("gems", null, 1.5f, 5.4f);
		GameObject gemNumber = Obj("gemNumber", gems);
		Text(gemNumber);

		b.game = Set(Add<game>(go), "bgs", bgs, "burstItems", burstItems, "puzzleBg", puzzleBg, "skillModal", b.skillModal,
			"MemoriObject", memori, "CameraObj", cam, "monsterGage", monsterGage, "monsterDamageMator", mator, "burstGage", burstGage,
			"gems", gems, "gemNumberObject", gemNumber, "pikapika", pikapika, "skillObjects", skills, "defeatEffect", defeat, "scoreAttackFlg", scoreAttack);
		// EndBoard has to run before FbController is wired, because that wiring reads b.chest.
		Set(b.game, "endBord", b.endBord = EndBoard(b));

		// the top bar and the menu, settings, shop and burst boards
		Button("open", null, -2.6f, 5.4f);
		Button("tutorial", null, -1.4f, 5.4f);
		Button("shop", null, 2.6f, 5.4f);
		Set(Add<TapjoyController>(Button("tapjoyNgen", null, 0, 5.4f)), "gameObj", go);
		GameObject twObj = Obj("TWObj");
		Add<TwController>(twObj);
		GameObject fbObj = Obj("FBObj");
		b.bord = Off(Obj("bord"));
		// bord sits at z −2, in front of the battle.
		b.bord.transform.localPosition = new Vector3(0, 0, -2);
		b.pause = Off(Obj("pause", b.bord));
		Button("resume", b.pause, 0, 1.5f);
		Button("settings", b.pause, 0, 0.5f);
		Button("title", b.pause, 0, -0.5f);
		Button("facebook", b.pause, 0, -1.5f);
		b.settingBoard = Off(Obj("settingBoard", b.bord));
		GameObject bgmOn = BtArt("bgmOn", b.settingBoard, 1, 1), bgmOff = Off(BtArt("bgmOff", b.settingBoard, 1, 1));
		GameObject soundOn = BtArt("soundOn", b.settingBoard, 1, 0), soundOff = Off(BtArt("soundOff", b.settingBoard, 1, 0));
		BtKey("bgmToggle", b.settingBoard, -1, 1);
		BtKey("soundToggle", b.settingBoard, -1, 0);
		GameObject objectId = BtKey("objectId", b.settingBoard, 0, -1);
		Text(objectId);
		BtKey("close", b.settingBoard, 2, 2.5f);
		b.shopBord = Off(Obj("shopBord", b.bord));
		BtKey("close", b.shopBord, 2, 2.5f);
		for (int i = 1; i <= 5; i++) BtKey("buy" + i, b.shopBord, 0, 2 - i);
		Button("tapjoy", b.shopBord, 0, -4);
		GameObject gemNumber2 = Obj("gemNumber2", b.shopBord, 0, 2.5f);
		Text(gemNumber2);
		GameObject kakinDame = Off(Obj("kakinDame", b.bord));
		BtKey("close", kakinDame, 2, 2.5f);
		GameObject loadingBoard = Off(BtArt("loadingBoard", b.bord));
		b.burst = Off(Obj("burst"));
		b.burst.transform.localPosition = new Vector3(0, 0, -2);
		GameObject burstGems = Obj("burstGems", b.burst, 0, 2);
		Text(burstGems);
		GameObject needMore = Off(BtArt("needMore", b.burst, 0, 1));
		// Both burst buttons carry the tag tap45 and are told apart by name.
		GameObject tap10 = Button("tap10", b.burst, 0, 0, "tap45"), tap35 = Button("tap35", b.burst, 0, -1, "tap45");
		BtKey("closeBurst", b.burst, 2, 2.5f);

		// the tutorial, the skill tutorial and the skill tips of the first stage
		b.tutorial = Obj("Tutorial");
		b.tutorial.transform.localPosition = new Vector3(0, 0, -3);
		// Thirty-one inactive messages, message0 to message30, all tagged tutorial.
		GameObject[] messages = Enumerable.Range(0, 31).Select(i => Off(Button("message" + i, b.tutorial, 0, 3, "tutorial"))).ToArray();
		Button("tutorialNext", b.tutorial, 1, -5);
		Button("skip", b.tutorial, -2, -4.6f);
		Set(Add<TutorialController>(b.tutorial), "gameObj", go, "messages", messages);
		b.skillTutorial = Obj("SkillTutorial");
		GameObject tapObj = Off(BtKey("tapObj", b.skillTutorial, 0, 0, "tutorialSkill"));
		tapObj.transform.localPosition = new Vector3(0, 0, -3);
		Set(Add<SkillTutorial>(b.skillTutorial), "go", go, "settings", settings, "wipe", Off(BtArt("wipe", b.skillTutorial)), "tapObj", tapObj,
			"texts", Enumerable.Range(0, 4).Select(i => Off(BtArt("skillText" + i, b.skillTutorial))).ToArray());
		b.skillGuide = Obj("SkillGuide");
		GameObject panels = Off(Obj("panels", b.skillGuide, 0, 0));
		panels.transform.localPosition = new Vector3(0, 0, -3);
		Button("skillNext", panels, 0, -2);
		Add<SkillTips>(b.skillGuide);

		GameObject ui = Obj("bordController");
		// Most of these references are the same ones openBord gets, without the shop, payment,
		// social and object id ones.
		Set(Add<tutorialBoard>(b.tutorial), "bord", b.bord, "pause", b.pause, "burst", b.burst, "gameObj", go, "needMore", needMore,
			"burstItems", burstItems, "puzzleBg", puzzleBg, "burstButton", burstButton, "tap10", tap10, "tap35", tap35,
			"loadingBoard", loadingBoard, "settingBoard", b.settingBoard, "bgmOn", bgmOn, "soundOn", soundOn, "bgmOff", bgmOff,
			"soundOff", soundOff, "tutorialMessage", b.tutorial, "gemNumberObject", burstGems, "gemNumberObject2", gemNumber2,
			"SkillTutorial", b.skillTutorial, "SkillGuide", b.skillGuide);
		b.ui = Set(Add<openBord>(ui), "bord", b.bord, "pause", b.pause, "burst", b.burst, "gameObj", go, "needMore", needMore,
			"burstItems", burstItems, "puzzleBg", puzzleBg, "shopBord", b.shopBord, "kakinDame", kakinDame, "burstButton", burstButton,
			"tap10", tap10, "tap35", tap35, "loadingBoard", loadingBoard, "settingBoard", b.settingBoard, "bgmOn", bgmOn,
			"soundOn", soundOn, "bgmOff", bgmOff, "soundOff", soundOff, "FBObj", fbObj, "TWObj", twObj, "ObjectIdObj", objectId,
			"gemNumberObject", burstGems, "gemNumberObject2", gemNumber2, "Tutorial", b.tutorial, "SkillTutorial", b.skillTutorial,
			"SkillGuide", b.skillGuide);
		// pointString is found under the chest because EndBoard moved it there.
		Set(Add<FbController>(fbObj), "gameData", settings, "pointString", b.chest.transform.Find("pointString").gameObject,
			"Rewards", RewardsBoard(b.bord));
		game g = b.game;
		GameSettings gs = b.settings;
		// g and gs are captured, so the printer falls back to the message once g tests false.
		BoardPrinter = () => g ? BattleBoard(g, gs) : "no board in this scene\n";
		return b;
	}

	// The end board: win background, share button, rewards message and the treasure chest with its three boxes.
	static GameObject EndBoard(BattleParts b)
	{
		GameObject end = Off(Obj("endBord"));
		// The end board sits at z −1.
		end.transform.localPosition = new Vector3(0, 0, -1);
		GameObject winBg = Off(BtArt("winBg", end));
		Button("twitter", end, -2, -4.3f);
		GameObject rewards = RewardsBoard(end);

		GameObject chest = b.chest = Obj("takarabakoBord", end, 0, 6);
		GameObject[] boxes = new GameObject[3], opened = new GameObject[3], closed = new GameObject[3], hanabis = new GameObject[3];
		for (int i = 0; i < 3; i++)
		{
			// All three boxes are named takarabako and are told apart by their tags takara00 to
			// takara02, at x −1.6, 0 and 1.6.
			boxes[i] = BtKey("takarabako", chest, -1.6f + 1.6f * i, 0.8f, "takara0" + i);
			opened[i] = Off(BtArt("opened" + i, chest, -1.6f + 1.6f * i, 0.8f));
			closed[i] = Off(BtArt("closed" + i, chest, -1.6f + 1.6f * i, 0.8f));
			// The fireworks are spaced wider than the boxes, at x −2, 0 and 2, y 3.5.
			Anim(hanabis[i] = BtArt("hanabi" + i, chest, -2 + 2 * i, 3.5f), "idle", "hanabi/1/idle");
		}
		GameObject forcus = Off(Obj("forcus", chest));
		Anim(BtArt("forcusSprite", forcus), "idle", "focusAnim/0.5/forcusStop", "forcusStop");
		GameObject fukidashi = Off(BtArt("fukidashi", chest, 0, -1));
		GameObject getItem = Off(Obj("getItem", chest, 0, -0.5f));
		GameObject content = Obj("itemContent", getItem);
		GameObject prize = BtArt("prize", content, 0, 0.6f);
		Box(prize, 0.5f, 0.5f);
		// The small trigger under the prize carries damageNumBound, with a ground tagged
		// damageNumGround just below.
		Add<damageNumBound>(Box(Obj("Pile", prize, 0, -0.3f), 0.3f, 0.3f, true).gameObject);
		BtArt("shadow", content, 0, -0.2f);
		Box(Obj("prizeGround", content, 0, -0.3f, "damageNumGround"), 1.5f, 0.2f);
		for (int i = 0; i < 3; i++) Anim(BtArt("b", Obj("bomb0" + i, content, -1 + i, 0)), "idle", "miniBombAnim/0.5/idle");
		GameObject itemName = Obj("itemName", getItem, 0, -1, "itemName");
		Box(itemName, 2, 0.1f, true);
		Text(itemName);
		// The texts are at y −1.5, −2, −2.5 and −3 under getItem.
		GameObject[] texts = new[] { "description", "atkLv", "skillLv", "pointString" }.Select((n, i) => Obj(n, getItem, 0, -1.5f - 0.5f * i)).ToArray();
		foreach (GameObject t in texts) Text(t);
		// SetParent with false keeps the local position, so pointString ends up at (0, −3)
		// relative to the chest.
		texts[3].transform.SetParent(chest.transform, false);
		Set(Add<checkTakarabako>(chest), "Rewards", rewards, "hakos", boxes, "agemasen", Off(BtArt("agemasen", fukidashi)),
			"agemasu", Off(BtArt("agemasu", fukidashi)), "nextBtn", Off(Button("nextBtn", chest, 0, -2.6f, "toGame")),
			"prize", prize, "title", Off(BtArt("resultTitle", chest, 0, 2.5f)), "itemName", itemName, "description", texts[0],
			"fukidashi", fukidashi, "getItem", getItem, "hanabis", hanabis, "winBg", winBg, "forcus", forcus, "opendImage", opened,
			"closedImage", closed, "atkLvObj", texts[1], "skillLvObj", texts[2], "pointString", texts[3],
			"winCharacters", Enumerable.Range(0, 4).Select(i => Off(BtArt("winChara" + i, chest, -1.5f + i, -2))).ToArray());
		return end;
	}

	// A reward message board (first clear, sharing, the title's daily bonus and present) with its close button.
	static GameObject RewardsBoard(GameObject parent)
	{
		GameObject rewards = Off(Obj("Rewards", parent));
		// The rewards board sits at z −1, in front of its parent.
		rewards.transform.localPosition = new Vector3(0, 0, -1);
		Set(Add<Rewards>(rewards), "rewardTitle", BtArt("rewardTitle", rewards, 0, 2), "presentTitle", Off(BtArt("presentTitle", rewards, 0, 2)));
		Text(Obj("rewardMessage", rewards));
		BtKey("close", rewards, 2, 2.5f);
		return rewards;
	}

	// A gem template: its box (tag gem), 14 colour images, the bound animator, the hint light and four Pile triggers
	// (Ignore Raycast layer) that reach the gem above, below, left and right; the bottom one is tagged pileBottom.
	static void Gem(string name, float x)
	{
		GameObject gem = Obj(name, null, x, 20, "gem");
		Box(gem, 0.8f, 0.8f);
		Add<Rigidbody2D>(gem).isKinematic = true;
		// Fourteen keys: 001 to 005, g001 to g005, then 001s to 004s.
		string[] keys = Enumerable.Range(1, 5).Select(i => "00" + i).Concat(Enumerable.Range(1, 5).Select(i => "g00" + i))
			.Concat(Enumerable.Range(1, 4).Select(i => "00" + i + "s")).ToArray();
		GameObject[] images = keys.Select(k => BtArt(k, gem)).ToArray();
		// All colour images start hidden.
		foreach (GameObject i in images) i.GetComponent<SpriteRenderer>().enabled = false;
		// "empty" plus one 0.3 s flash state per key not starting with g: nine flashes, f001 to
		// f005 and f001s to f004s, each back to empty.
		Anim(Obj("bound", gem), new[] { "empty" }.Concat(keys.Where(k => k[0] != 'g').Select(k => "f" + k + "/0.3/empty")).ToArray());
		ballObject ball = Set(Add<ballObject>(gem), "ball", gem, "images", images, "noticeLight", Off(BtArt("noticeLight", gem)));
		foreach (Vector2 d in new[] { Vector2.up, -Vector2.up, Vector2.right, -Vector2.right })
		{
			// The offsets of 0.9 match the row spacing that BattleBoard divides by; only the
			// downward trigger gets a tag.
			GameObject pile = Obj("Pile", gem, d.x * 0.9f, d.y * 0.9f, d.y < 0 ? "pileBottom" : null);
			pile.layer = 2;
			Box(pile, 0.3f, 0.3f, true);
			Set(Add<Pile>(pile), "owner", ball);
		}
	}

	// Every clip field gets a clip named after it; every clip array gets eight.
	static void BtClips(Component c)
	{
		// GetFields() without flags returns only public instance fields.
		foreach (FieldInfo f in c.GetType().GetFields())
		{
			// Arrays are named after the field plus 0 to 7.
			if (f.FieldType == typeof(AudioClip)) f.SetValue(c, Clip(f.Name));
			else if (f.FieldType == typeof(AudioClip[])) f.SetValue(c, Enumerable.Range(0, 8).Select(i => Clip(f.Name + i)).ToArray());
		}
	}
}
