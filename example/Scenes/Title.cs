// The title scene (title, closeModal, Rewards) and the scene top (loadAsync).
using UnityEngine;

public static partial class Scenes
{
	static void Scene_title()
	{
		MainCamera();
		Add<NendAdBanner>(Obj("NendAdBanner"));
		GameObject go = Obj("title");
		// The title and closeModal scripts share this object, and closeModal gets it back as its
		// title.
		title t = Add<title>(go);
		GameObject alert = Off(Obj("alert"));
		GameObject modal = Obj("modal", alert, 0, 0, "modal");
		modal.transform.localPosition = new Vector3(0, 0, -1);
		Box(modal, 6, 10);
		Set(Add<closeModal>(go), "alert", alert, "title", go);
		GameObject rewards = RewardsBoard(null);
		// RewardsBoard's result must have a child named presentTitle, or Find returns null and
		// this line throws.
		BtKey("yoyakuPresent", rewards.transform.Find("presentTitle").gameObject, 0, -5);
		GameObject credit = Off(Obj("credit_board"));
		BtKey("closeCredit", credit, 2, 3);
		BtKey("web_btn_syrorix", credit, -1, 0);
		BtKey("web_btn_ralvafen", credit, 1, 0);
		GameObject kufuman = BtKey("kufuman", null, -2, 4);
		Anim(kufuman, "kufu_idle", "kufu_anime");
		Button("toGame", null, 0, 0);
		Button("toCharacters", null, 0, -2);
		Set(t, "alert", alert, "Rewards", rewards, "credit", credit, "kufuman", kufuman,
			"yoyakuCode", Off(BtKey("yoyakuCode", null, 2, 4, "yoyaku")), "LoadingBoard", BtArt("LoadingBoard", null),
			"scoreAttackBtn", Button("toAttack", null, 0, -1), "p_0005_close", new Texture("p_0005_close"));
		BtKey("credit", null, -2, -4);
		BtKey("gamecenter", null, 0, -4);
		BtKey("kiyaku_check", null, 2, -4);
		// TitleExtras finds toGame, toCharacters and toAttack by name, so it must run after all
		// three buttons exist. toAttack is made above as scoreAttackBtn.
		TitleExtras();
	}

	static void Scene_top()
	{
		MainCamera();
		Set(Add<loadAsync>(Obj("loadAsync")), "alert", Off(BtArt("alert", null)));
		BtKey("toGame", null, 0, 0);
		BtKey("toList", null, 0, -1.5f);
		BtKey("toCharacters", null, 0, -3);
	}
}
