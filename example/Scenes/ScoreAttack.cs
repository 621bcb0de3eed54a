// The score attack scene (scoreAttack): the battle with the ready/start signs, score and time counters, the pause menu's
// retry and ranking buttons, and the TimeUp board as the end board.
using UnityEngine;

public static partial class Scenes
{
	static void Scene_scoreAttack()
	{
		BattleParts b = Battle(true);
		game g = b.game;
		Button("toRetry", b.pause, 0, -2.5f);
		Button("toRanking", b.pause, 0, -3.5f);

		// the panel that counts down 60 seconds: the display is 60 + floor(timer), so timer starts at 0
		GameObject panel = Obj("ScoreAttack", null, 0, 4.4f);
		GameObject readyBase = BtArt("readyBase", null, 0, 0);
		readyBase.transform.localPosition = new Vector3(0, 0, -2);
		GameObject score = Obj("score", panel, 0.5f, 0), sec = Obj("secCounter", panel, -2, 0), ms = Obj("mCounter", panel, -1.4f, 0);
		Text(score, "0");
		Text(sec, "60");
		Text(ms, "00");
		Set(Add<ScoreAttack>(panel), "gameObj", g.gameObject, "ready", BtArt("ready", readyBase), "start", Off(BtArt("start", readyBase)),
			"readyBase", readyBase, "score", score, "secCounterObj", sec, "mCounterObj", ms, "timer", 0f);

		// the time-up board: it slides down from above when the game shows its end board
		GameObject timeUp = Off(BtArt("TimeUp", null, 0, 10));
		GameObject total = Obj("totalScore", timeUp, 0, 0.5f), rank = Obj("rank", timeUp, 0, -0.5f);
		Text(total);
		Text(rank);
		Text(Obj("NameText", timeUp, 0, -1.5f));
		Set(Add<TimeUp>(timeUp), "scoreObj", total, "rankObj", rank, "gameObj", g.gameObject);
		Set(g, "endBord", timeUp);
	}
}
