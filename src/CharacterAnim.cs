/*
 * Finds sound, game and status components by scene object name at Start. Its parameterless methods
 * then play named states on effect animators, show a panel effect and call into g. playSE skips
 * sound when no "se" object was found; the other methods use the looked-up references directly.
 */
using UnityEngine;

public class CharacterAnim : MonoBehaviour {
 
	bakuhaSE bakuha; 
	game g;
	CharacterStatus status;
	void Start () {
		GameObject se1 = GameObject.Find("se");
		if(se1 != null){
			this.bakuha = se1.GetComponent<bakuhaSE>();		
		}

		GameObject se2 = GameObject.Find("GameObject");
		if(se2 != null){
			this.g = se2.GetComponent<game>();		
		}

		GameObject se3 = GameObject.Find("GameSettings");
		if(se3 != null){
			this.status = se3.GetComponent<CharacterStatus>();		
		}


	}

	void playSE(string seName){
		if(bakuha != null){
			bakuha.play(seName);
		}
	}

	void zumiSkillSE(){
		playSE("skillSound1");
	}
	
	void zumiSkillStar(){
		// Effect animators are addressed by fixed slots, 1 and 2 here, so CharacterStatus.effects
		// must hold at least three entries.
		status.effectAnims[1].Play("star");
		g.setMonsterDefeat(true);
		g.setBlueSkillFlg();
	}

	void miyaSkillStart(){
		g.touchEnable = true;
		status.effectAnims[2].Play("robo_beam_idle");
	}

	void miyaSkillThunder() {
		status.playPanelEffect(2);
	}

	void miyaHasha() {
		status.effectAnims[2].Play("hassha");
		g.miyaHasha();
		bakuha.stop();
		bakuha.play ("bogan");
	}

	void miyaSkillEnd(){
		status.effectAnims[2].Play("blank");
		g.skillEnd(2);
	}

}
