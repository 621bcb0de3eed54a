// The stage list, loading, opening and the story scenes between stages (toStage2, toStage3, toBossBattle, ending).
using System.Linq;
using UnityEngine;

public static partial class Scenes
{
	/// <summary>
	/// Builds the stage list on an NGUI root: twenty stage objects in a four-column grid under the
	/// camera, a notice panel with three buttons, and the enemyList script that holds both.
	/// </summary>
	static void Scene_enemyList()
	{
		GameObject root = Obj("UI Root");
		Add<UIRoot>(root);
		Add<fitScreenNGUI>(root);
		GameObject cam = Obj("Camera", root);
		Add<Camera>(cam).orthographicSize = 1;
		Add<UICamera>(cam);
		// Twenty blank images named "1" to "20", as many as the stage objects below, replace
		// whatever the monsters sheet held.
		Resources.sheets["monsters"] = Enumerable.Range(1, 20).Select(i => Blank(i.ToString())).ToArray();
		BtArt("star", cam, 5, 5);
		GameObject[] monsters = new GameObject[20];
		for (int i = 0; i < 20; i++)
		{
			// Column i % 4 and row i / 4: x runs -0.39, -0.13, 0.13, 0.39, and y drops 0.3 a row
			// from 0.7. So stage6 (i = 5) sits at (-0.13, 0.4) and stage20 (i = 19) at (0.39,
			// -0.5).
			monsters[i] = Obj("stage" + (i + 1), cam, -0.39f + 0.26f * (i % 4), 0.7f - 0.3f * (i / 4));
			Box(monsters[i], 0.2f, 0.2f);
			Add<UI2DSprite>(monsters[i]);
			Add<monsterClick>(monsters[i]);
		}
		GameObject notice = Off(Obj("notice", cam));
		foreach (string[] b in new[] { new[] { "resume", "true" }, new[] { "discard", "false" }, new[] { "toTitle", "title" } })
		{
			// resume sits at y 0.2, discard at 0 and toTitle at -0.2. Each button's second string
			// ("true", "false" or "title") goes to Obj as its fifth argument.
			GameObject go = Obj(b[0], notice, 0, b[0] == "resume" ? 0.2f : b[0] == "discard" ? 0 : -0.2f, b[1]);
			Box(go, 0.4f, 0.15f);
			Add<returnTop>(go);
		}
		Set(Add<enemyList>(Obj("enemyList")), "monsters", monsters, "notice", notice);
	}

	static void Scene_loading()
	{
		MainCamera();
		GameObject tips = Obj("tips");
		Text(tips);
		Set(Add<toBattle>(Obj("loading")), "tips", tips);
	}

	// Opning drops Prefabs/bombNew, registered with the game's prefabs.
	static void Scene_opening()
	{
		Camera cam = MainCamera();
		// Only stage0 starts on, and stage1 to stage3 go through Off.
		GameObject[] stage = Enumerable.Range(0, 4).Select(i => i == 0 ? Obj("stage0") : Off(Obj("stage" + i))).ToArray();
		GameObject[] chars = new GameObject[8];
		for (int i = 0; i < 2; i++) Anim(chars[i] = Chara("chara" + i, stage[0], -1 + 2 * i), "idle", "bikkuri", "what");
		// chara2 and chara3 stand on stage1 at x -4 and -3.5.
		for (int i = 2; i < 4; i++) Anim(chars[i] = Chara("chara" + i, stage[1], -5 + 0.5f * i), "walk", "stop", "ok", "run", "musu");
		// chara4 and chara5 are holders at x -5.3 and -4.5, each with an animated "chara" sprite
		// inside. The array keeps the holder, not the sprite.
		for (int i = 4; i < 6; i++) Anim(Chara("chara", chars[i] = Obj("chara" + i, stage[2], -8.5f + 0.8f * i, -2), 0, 0), "walk");
		// chara6 and chara7, at x -2.7 and -1.9, start hidden.
		for (int i = 6; i < 8; i++) chars[i] = Off(Chara("chara" + i, stage[2], -7.5f + 0.8f * i));
		Button("toGame", stage[3], 0, -3.5f);
		Set(Add<Opning>(Obj("opening")), "cam", cam.gameObject, "characters", chars, "seObject", Se("bogan"), "stage", stage);
	}

	static void Scene_toStage2()
	{
		Camera cam = MainCamera();
		GameObject[] chars = new GameObject[5];
		for (int i = 0; i < 5; i++)
		{
			// x = -1.5 + 0.75 * (i % 4) gives -1.5, -0.75, 0 and 0.75, and party4 wraps back to
			// -1.5. Only party0 and party1 start on.
			chars[i] = Obj("party" + i, null, -1.5f + 0.75f * (i % 4), -2);
			Anim(Chara("chara", chars[i], 0, 0), "idle", "bikkuri", "what");
			if (i > 1) Off(chars[i]);
		}
		GameObject monster = Chara("monster", null, 0, 0.5f);
		Anim(monster, "idle", "damage");
		GameObject miyaIdle = Off(Obj("MiyaIdle", null, 1.2f, -2));
		Anim(Chara("yellow_idle01", miyaIdle, 0, 0), "idle", "chara_punch/0.5/idle");
		GameObject miyaAttack = Obj("MiyaAttack", null, 0, 1);
		Anim(miyaAttack, "none", "scope_in/1/none");
		GameObject damage = Obj("monsterDamage", null, 0, 2);
		Anim(damage, "none", "damage02/0.5/none");
		// The se object holds bogan, the five attack sounds and win. Miya, nakama and the next
		// button start hidden.
		Set(Add<ToStage2>(Obj("toStage2")), "characters", chars, "cam", cam.gameObject, "seObject", Se("bogan", "attackSounds", "win"),
			"monster", monster, "shadow", Chara("shadow", null, 0, -0.5f), "Miya", Off(Chara("Miya", null, 3, -2)), "MiyaIdle", miyaIdle,
			"MiyaAttack", miyaAttack, "nakama", Off(Chara("nakama", null, 0, 3)), "nextButton", Off(Button("next", null, 0, -3.5f, "toGame")),
			"monsterDamage", damage);
	}

	static void Scene_toStage3()
	{
		MainCamera();
		GameObject[] chars = new GameObject[8];
		for (int i = 0; i < 8; i++)
		{
			// party7 stands apart at x 3, and the others use the same four-place row as toStage2.
			chars[i] = Obj("party" + i, null, i == 7 ? 3 : -1.5f + 0.75f * (i % 4), -2);
			Anim(Chara("chara", chars[i], 0, 0), "idle");
			// Only party0 to party2 and party7 start on.
			if (i > 2 && i != 7) Off(chars[i]);
		}
		GameObject unlock = BtArt("unlock", null, 0, 1);
		// A zero x and y scale keeps the unlock board and its title button invisible until
		// something changes the scale.
		unlock.transform.localScale = new Vector3(0, 0, 1);
		Button("title", unlock, 0, -1);
		Set(Add<ToStage3>(Obj("toStage3")), "characters", chars, "unlock", unlock, "seObject", Se("win", "dispTresure"),
			"nakama", Off(Chara("nakama", null, 0, 3)), "nextButton", Off(Button("next", null, 0, -3.5f, "toGame")));
	}

	static void Scene_toBossBattle()
	{
		Camera cam = MainCamera();
		GameObject[] chars = new GameObject[4], win = new GameObject[4];
		for (int i = 0; i < 4; i++)
		{
			// Each fighter and its winning pose share an x of -1.5, -0.5, 0.5 or 1.5, and both
			// sets start on.
			Anim(chars[i] = Chara("chara" + i, null, -1.5f + i), "idle", "fight");
			Anim(win[i] = Chara("win" + i, null, -1.5f + i), "win");
		}
		GameObject monster = Chara("monster", null, 0, 0);
		// bg0 starts on and bg1 starts hidden.
		Set(Add<toBossBattle>(Obj("toBossBattle")), "characters", chars, "charactersWin", win, "cam", cam.gameObject, "seObject", Se("bogan"),
			"monster", monster, "nextBtn", Off(Button("next", null, 0, -3.5f, "toGame")), "bg", new[] { Chara("bg0", null, 0, 0), Off(Chara("bg1", null, 0, 0)) });
	}

	static void Scene_ending()
	{
		MainCamera();
		// The white cover starts hidden.
		GameObject white = Off(Chara("white", null, 0, 0));
		Anim(white, "white", "endingWhiteFadeOut/1.5/whiteNone", "whiteNone");
		GameObject[] chars = new GameObject[4], win = new GameObject[4];
		for (int i = 0; i < 4; i++)
		{
			Anim(chars[i] = Chara("chara" + i, null, -1.5f + i), "idle", "fight");
			Anim(win[i] = Chara("win" + i, null, -1.5f + i), "win");
		}
		GameObject monster = Chara("monster", null, 0, 1);
		Anim(monster, "020_idle", "020_clear", "020_none");
		GameObject nakamiObj = Obj("nakamiObj", null, 0, 1);
		GameObject nakami = Chara("nakami", nakamiObj, 0, 0);
		Anim(nakami, "020_none", "020_clear", "020_nakami_chakuchi/0.5/020_nakami_stop", "020_nakami_stop",
			"020_nakami_kyorokyoro/2/020_nakami_byebye", "020_nakami_byebye/1.5/020_nakami_jump", "020_nakami_jump");
		// credit and robot get the same 5 by 8 box and differ only by tag, "credit" or "title".
		// Both start hidden.
		GameObject credit = Off(Chara("credit", null, 0, 0));
		Box(credit, 5, 8);
		credit.tag = "credit";
		GameObject robot = Off(Chara("robot", null, 0, 0));
		Box(robot, 5, 8);
		robot.tag = "title";
		Set(Add<Ending>(Obj("ending")), "white", white, "characters", chars, "charactersWin", win, "monster", monster, "nakami", nakami,
			"nakamiObj", nakamiObj, "ase", Off(Chara("ase", nakamiObj, 0.5f, 0.5f)), "credit", credit, "robot", robot);
	}

	// A character: a sprite at (x, y) under parent, on the ground line unless y says otherwise.
	static GameObject Chara(string name, GameObject parent, float x, float y = -2) { return BtArt(name, parent, x, y); }

	// The se object: bakuhaSE with the clips the scene plays (attackSounds: five of them).
	static GameObject Se(params string[] clips)
	{
		GameObject se = Obj("se");
		Add<AudioSource>(se);
		bakuhaSE b = Add<bakuhaSE>(se);
		// The name attackSounds fills that field with the clips attackSound0 to attackSound4. Any
		// other name sets the single clip of that name on the field of the same name.
		foreach (string c in clips)
			if (c == "attackSounds") Set(b, c, Enumerable.Range(0, 5).Select(i => Clip("attackSound" + i)).ToArray());
			else Set(b, c, Clip(c));
		return se;
	}
}
