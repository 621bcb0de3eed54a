// The title scene (title, closeModal, Rewards) and the scene top (loadAsync).
using UnityEngine;

public static partial class Scenes
{
	static void Scene_title()
	{
		MainCamera();
		Add<NendAdBanner>(Obj("NendAdBanner"));
		GameObject go = Obj("title");
		title t = Add<title>(go);
		GameObject alert = Off(Obj("alert"));
		GameObject modal = Obj("modal", alert, 0, 0, "modal");
		modal.transform.localPosition = new Vector3(0, 0, -1);
		Box(modal, 6, 10);
		Set(Add<closeModal>(go), "alert", alert, "title", go);
		GameObject rewards = Off(Obj("Rewards"));
		GameObject present = Off(TitleArt("presentTitle", rewards));
		Set(Add<Rewards>(rewards), "rewardTitle", TitleArt("rewardTitle", rewards), "presentTitle", present);
		Text(Obj("rewardMessage", rewards));
		TitleKey("close", rewards, 2, 3);
		TitleKey("yoyakuPresent", present, 0, -3);
		GameObject credit = Off(Obj("credit_board"));
		TitleKey("closeCredit", credit, 2, 3);
		TitleKey("web_btn_syrorix", credit, -1, 0);
		TitleKey("web_btn_ralvafen", credit, 1, 0);
		GameObject kufuman = TitleKey("kufuman", null, -2, 4);
		Anim(kufuman, "kufu_idle", "kufu_anime");
		Button("toGame", null, 0, 0);
		Button("toCharacters", null, 0, -2);
		Set(t, "alert", alert, "Rewards", rewards, "credit", credit, "kufuman", kufuman,
			"yoyakuCode", Off(TitleKey("yoyakuCode", null, 2, 4, "yoyaku")), "LoadingBoard", TitleArt("LoadingBoard", null),
			"scoreAttackBtn", Button("toAttack", null, 0, -1), "p_0005_close", new Texture("p_0005_close"));
		TitleKey("credit", null, -2, -4);
		TitleKey("gamecenter", null, 0, -4);
		TitleKey("kiyaku_check", null, 2, -4);
		TitleExtras();
	}

	// A tappable art: a box and a blank sprite; the tag defaults to the name.
	static GameObject TitleKey(string name, GameObject parent, float x, float y, string tag = null)
	{
		GameObject go = Obj(name, parent, x, y, tag ?? name);
		Box(go);
		Sprite(go, name);
		return go;
	}

	static GameObject TitleArt(string name, GameObject parent) { return Sprite(Obj(name, parent), name).gameObject; }

	static void Scene_top()
	{
		MainCamera();
		Set(Add<loadAsync>(Obj("loadAsync")), "alert", Off(TitleArt("alert", null)));
		TitleKey("toGame", null, 0, 0);
		TitleKey("toList", null, 0, -1.5f);
		TitleKey("toCharacters", null, 0, -3);
	}
}
