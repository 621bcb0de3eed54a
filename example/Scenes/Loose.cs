// The loose components in the scenes that hold them: the battle's screen fit and the
// old treasure choice; the title's extras and GameFeat button; the characters scene's viewport camera.
using UnityEngine;

public static partial class Scenes
{
	static partial void Components(BattleParts b)
	{
		Add<fitScreen>(b.game.CameraObj);

		// The treasure choice of the end board: three boxes of GameSettings' prizes and the button on to the next battle.
		GameObject hako = Obj("hakoBord", b.endBord, 0, -5.2f);
		GameObject getItem = Off(Obj("hakoItem", hako, 0, 1));
		GameObject next = Off(BtKey("hakoNext", hako, 2.4f, 0));
		Set(Add<toNextBattle>(next), "prise", BtArt("hakoPrize", getItem), "nextBtn", next);
		for (int i = 0; i < 3; i++)
		{
			GameObject box = BtKey("hako" + i, hako, -1.2f + 1.2f * i, 0);
			Set(Add<chooseHako>(box), "num", i, "getItem", getItem, "opendImage", Off(BtArt("hakoOpened" + i, box)), "nextBtn", next);
		}
	}

	// Title: a UICamera for the title buttons' OnPress, blinking text, the font log, the close button, a flowing
	// background and the GameFeat button (PNS shows GameFeat).
	static void TitleExtras()
	{
		Add<UICamera>(GameObject.Find("Main Camera"));
		foreach (string n in new[] { "toGame", "toCharacters", "toAttack" }) Add<TitleButtons>(GameObject.Find(n));
		Set(Add<textFlash>(Obj("textFlash")), "strWidth", 5f, "strLeft", 30f, "strTop", 80f, "style", new GUIStyle());
		Set(Add<fontGen>(Obj("fontGen")), "font", new Font("font"));
		Set(Add<ButtonGUI>(Obj("ButtonGUI")), "p_0005_close", new Texture("p_0005_close"));
		GameObject flow = Obj("flow", null, 0, 3);
		Sprite(flow, "flow");
		Anim(flow, "idle", "flow");
		Set(Add<flowAnim>(Obj("flowAnim")), "name", "flow", "obj", flow);
		Add<GameFeatBtn>(Button("gameFeat", null, 2, -2));
	}

	// Characters: a viewport camera that shows the collection list's area, seen by the UI camera, as it slides.
	static void CharactersViewport(GameObject uiCam, GameObject scrollView)
	{
		GameObject view = Obj("ViewportCamera", null);
		Add<Camera>(view).depth = 1;
		Set(Add<UIViewport>(view), "sourceCamera", uiCam.GetComponent<Camera>(), "topLeft", Obj("topLeft", scrollView, -1.6f, 2.5f).transform,
			"bottomRight", Obj("bottomRight", scrollView, 1.6f, -2.5f).transform, "fullSize", 5f);
	}
}
