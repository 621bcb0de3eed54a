// The characters scene: choosing a character, its levels and collected items, the profile, item detail and the collection list.
using System.Linq;
using UnityEngine;

public static partial class Scenes
{
	/// <summary>
	/// Run by RegisterAll because of its Prefab_ prefix; the "collections" sheet holds two blank
	/// sprites, at index 0 and 1.
	/// </summary>
	static void Prefab_Characters()
	{
		Prefab("items/itemImageNGUI", () => { GameObject go = Obj("itemImageNGUI"); Add<UI2DSprite>(go); return go; });
		Resources.sheets["collections"] = new Object[] { Blank("c003_noItem"), Blank("c004_item") };
	}

	/// <summary>
	/// Registered by RegisterAll as the scene "characters".
	/// </summary>
	static void Scene_characters()
	{
		// NGUI: a sprite widget, a clickable one (the UICamera finds its collider), a label.
		GameObject Ui(string name, GameObject parent, float x = 0, float y = 0, string art = null)
		{
			GameObject go = Obj(name, parent, x, y);
			// The sprite takes the object's name unless art is given.
			Add<UI2DSprite>(go).sprite2D = Blank(art ?? name);
			return go;
		}
		GameObject Btn(string name, GameObject parent, float x, float y) { GameObject go = Ui(name, parent, x, y); Box(go); return go; }
		void Label(string name, GameObject parent, float y) { Add<UILabel>(Obj(name, parent, 0, y)); }
		// Ten children n0 to n9, all at the parent's origin, with sprites NumS_0 to NumS_9.
		void Digits(GameObject parent) { for (int d = 0; d < 10; d++) Ui("n" + d, parent, 0, 0, "NumS_" + d); }

		GameObject root = Obj("UI Root");
		// Put under UI Root so that Host.Press, which looks for a camera with the same root, aims
		// through it.
		GameObject cam = Obj("Camera", root);
		Add<Camera>(cam);
		Add<UICamera>(cam);
		string[] names = { "rima", "zumi", "miya", "yuu" };
		// Icons sit at y −4 with x = −2.1 + 1.4·i, that is −2.1, −0.7, 0.7 and 2.1.
		GameObject[] icons = names.Select((n, i) => Btn(n, root, -2.1f + 1.4f * i, -4)).ToArray();
		GameObject script = Obj("CharactersScript", root);
		Add<GameSettings>(script);
		Characters chars = Add<Characters>(script);
		GameObject nameAnim = Obj("nameAnim", root, 0, 4.3f);
		// One state per character name; "rima", the first, is entered when the animator is
		// enabled.
		Anim(nameAnim, names);
		Ui("baseShadow", root, 0, -0.5f);
		GameObject set = Obj("charaImageSet", root);
		GameObject fukidashi = Ui("fukidashi", root, 1.5f, 2);
		GameObject profile = Obj("profileBord", root);
		Set(Add<closeProfile>(Btn("profileClose", profile, 2, 3)), "profileBord", profile);

		// The collection slides in from the right by positionX - collection x.
		Obj("positionX", root);
		GameObject bg = Ui("bg", root, 6, 0);
		GameObject collection = Obj("collection", root, 6, 0);
		Ui("collectionBase", collection);
		Ui("collectionBase2", collection, 0, 3.5f);
		Ui("colorBar", collection, 0, 2.8f);
		Ui("n10", collection, -0.3f, 2.8f);
		Digits(Obj("n01", collection, 0.3f, 2.8f));
		GameObject scrollView = Obj("ScrollView", root, 6, 0);
		Add<UIScrollView>(scrollView);
		// A three-column grid: x = i % 3 − 1 and y = 2 − i / 3, so item7 lands at (0, 0) and
		// item14 at (1, −2); each gets its index as number.
		for (int i = 0; i < 15; i++) Set(Add<showDetail>(Btn("item" + i, scrollView, i % 3 - 1, 2 - i / 3)), "number", i);
		CharactersViewport(cam, scrollView);
		Add<UIScrollBar>(Obj("scrollBar", Obj("barPanel", root, 6, 0), 1.6f, 0));
		GameObject menu = Obj("selectMenu", root);
		Set(Add<showProfile>(Btn("profileBtn", menu, -2, 4.3f)), "charactersObj", script, "profileBord", profile);
		// One script serves both buttons, and the name picks the mode: hideBtn hides, listBtn
		// shows.
		foreach (GameObject b in new[] { Btn("listBtn", menu, 2, 4.3f), Btn("hideBtn", collection, 0, 4.2f) })
			Set(Add<ShowCollectionList>(b), "collection", collection, "selectMenu", menu, "scrollView", scrollView, "bg", bg, "mode", b.name == "hideBtn" ? "hide" : "show");

		// All four arrays are indexed in the order of names.
		GameObject[] images = new GameObject[4], texts = new GameObject[4], labels = new GameObject[4], labels2 = new GameObject[4];
		for (int i = 0; i < 4; i++)
		{
			string n = names[i];
			// These images share their names with the icons, but the icons were created first and
			// are the ones Find returns for a name such as "rima".
			images[i] = Off(Ui(n, set, 0, 0.5f));
			texts[i] = Off(Ui("profile_" + n, profile));
			labels[i] = Off(Ui("name_" + n, root, -1.5f, 3.6f));
			labels2[i] = Off(Ui("name2_" + n, collection, -1.5f, 3.5f));
			// The animator object sits above its icon at y 3; "fall" lasts 0.5 s and returns to
			// "stand".
			GameObject anim = Off(Ui(n + "Anim", root, icons[i].transform.position.x, 3));
			Anim(anim, "stand", "fall/0.5/stand");
			Set(Add<characterEvent>(icons[i]), "self", icons[i], "animObject", nameAnim, "character", anim, "ControllerObject", script, "Image", images[i], "profileBord", profile);
		}
		GameObject detail = Obj("detailPanel", root);
		Ui("itemImageNGUI", detail, 0, 1.5f);
		Label("title", detail, 0.5f);
		Label("description", detail, -0.5f);
		Label("atkLv", detail, -1.5f);
		Label("skillLv", detail, -2);
		// This showDetail gets no number, so it keeps the field's default.
		Add<showDetail>(Btn("closeBtn", detail, 0, -3));
		string[] levels = { "LV10", "LV01", "SKILL10", "SKILL01", "nn10" };
		// Placed at x = −2 + 0.4·j, from −2 to −0.4.
		for (int j = 0; j < 5; j++) Ui(levels[j], root, -2 + 0.4f * j, -2.4f);
		Digits(Obj("nn01", root, 0, -2.4f));
		// Set throws ArgumentException if Characters lacks any of these fields, so a renamed field
		// stops the scene from building.
		Set(chars, "self", script, "characterImages", images, "characterText", texts, "nameLabels", labels, "nameLabels2", labels2, "fukidashi", fukidashi,
			"detailPanel", detail, "name10Obj", Ui("name10", root, -2.4f, 3.6f), "name01Obj", Ui("name01", root, -2.1f, 3.6f), "miya", icons[2], "yuu", icons[3]);
		// The profile board is switched off only after everything under it has been built and
		// handed to scripts.
		Off(profile);
	}
}
