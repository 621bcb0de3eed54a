// The prefabs that the scripts load by name and that every scene shares.
using System.Linq;
using UnityEngine;

public static partial class Scenes
{
	static void Prefab_Shared()
	{
		Prefab("Prefabs/SoundController", () =>
		{
			GameObject root = Obj("SoundController");
			GameObject se = Obj("SE", root);
			Add<AudioSource>(se);
			GameObject bgm = Obj("BGM", root);
			Add<AudioSource>(bgm);
			Set(Add<BgmController>(bgm), "mainThema", Clip("mainThema"), "puzzle", Clip("puzzle"), "lastBattle", Clip("lastBattle"), "winBgm", Clip("winBgm"));
			Set(Add<SoundController>(root), "SEObj", se, "BGMObj", bgm, "tapClip", Clip("tapClip"), "clickClip", Clip("clickClip"));
			return root;
		});
		Prefab("PNS", () =>
		{
			GameObject pns = Obj("PNS");
			Add<PikoNotification>(pns);
			return pns;
		});
		Prefab("PurchaseObject", () =>
		{
			GameObject purchase = Obj("PurchaseObject");
			Add<GoogleIABEventListener>(purchase);
			Set(Add<PuzzleIABUIManager>(purchase), "GUI", purchase);
			return purchase;
		});
		Prefab("Prefabs/iPadChecker", () => Obj("iPadChecker"));
		// the digits and the item images that the battle and the characters screen share
		Sheet("Prefabs/NumS", "NumS_", 10);
		Resources.sheets["items/tresures"] = Sheet("items/tresures", "item", 60).Append(Blank("noitem")).ToArray();
	}

	// A scene started directly gets the kept objects that title makes on the way in.
	public static void Boot()
	{
		Engine.Build(() =>
		{
			Keep("Prefabs/SoundController", "SoundController");
			Keep("PNS", "PNS");
		});
	}

	static void Keep(string path, string name)
	{
		GameObject go = (GameObject)Object.Instantiate(Resources.Load(path));
		go.name = name;
		Object.DontDestroyOnLoad(go);
	}
}
