/*
 * Keeps per-character scene references for up to four slots and, in Awake, builds the lookup lists
 * other code indexes by slot: animators, skill bar renderers and transforms, colour renderers,
 * skill animators, panel-effect animators and gauge transforms. The Check methods compare an
 * animator's current base-layer state with hashes cached in Awake, and the setters resize skill
 * bars or start panel effects. Awake must run before any of these are used.
 */
using UnityEngine;
using System.Collections.Generic;

public class CharacterStatus : MonoBehaviour {
	public List<int> attackDuration = new List<int>();
	public List<GameObject> characters = new List<GameObject>();
	public List<Animator> anims = new List<Animator>();
	public List<GameObject> barObjects = new List<GameObject>();
	public List<SpriteRenderer> bars = new List<SpriteRenderer>();
	private Transform[] barsTransform = new Transform[4];
	public float[] skillBarPositions = new float[4];
	public List<GameObject> colorObjects =  new List<GameObject>();
	public List<SpriteRenderer> colors = new List<SpriteRenderer>();


	public List<GameObject> maxImages = new List<GameObject> ();
	public List<GameObject> skillGages = new List<GameObject>();
	public List<GameObject> effects =  new List<GameObject>();
	public List<Animator> effectAnims =  new List<Animator>();
	public Transform[] skillGagesTransforms = new Transform[4];
	private Animator[] panelEffectCharacterAnim = new Animator[4];
	public Animator[] skillAnimators = new Animator[4];

	private SpriteRenderer[] renderer;
	public List<bool> skills = new List<bool>();
	private bool[] colorFlgs = new bool[4];
	public GameObject[] charactersWin;
	public GameObject[] skillAnims;
	public GameObject[] panelEffectCharacter;
	public GameObject[] gages;
	public int[] attackLvs;

	void Awake () {
		renderer = new SpriteRenderer[4];

		// characters.Count must not exceed 4, because renderer, colorFlgs and the other fixed
		// arrays have length 4. Every parallel inspector array (barObjects, colorObjects,
		// skillAnims, panelEffectCharacter, skillGages) needs at least characters.Count entries.
		for (int i = 0; i < characters.Count; i++) {
			colorFlgs[i] = false;
			Animator a = characters[i].GetComponent<Animator> ();
			// These lists are appended to, so index i in anims, attackDuration, bars, colors and
			// skills matches characters[i] only if the lists start empty.
			anims.Add (a);
			attackDuration.Add (0);
			characters[i].AddComponent<BoxCollider2D>();
			renderer[i] = characters[i].GetComponent<SpriteRenderer>();
			
			bars.Add (barObjects[i].GetComponent<SpriteRenderer>());
			barsTransform[i] = bars[i].transform;
			Vector3 pos = barsTransform[i].position;
			skillBarPositions[i] = pos.x;
			
			colors.Add (colorObjects[i].GetComponent<SpriteRenderer>());
			skills.Add (false);
			
			
			skillAnimators[i] = skillAnims[i].GetComponent<Animator>();
			panelEffectCharacterAnim[i] = panelEffectCharacter[i].GetComponent<Animator>();
			
			
			skillGagesTransforms[i] = skillGages[i].transform;
		}
		
		// effectAnims follows the length of effects, which is independent of the character count.
		for (int i = 0; i < effects.Count; i++) {
			effectAnims.Add (effects[i].GetComponent<Animator> ());
		}
		
		
		// Hashing the full "Base Layer.<state>" paths once lets the Check methods compare
		// integers; a path that differs from the controller's state never matches.
		CHARA_IDLE = Animator.StringToHash("Base Layer.chara_idle");
		ATTACK_TO_IDLE = Animator.StringToHash("Base Layer.attack_to_idle");
		SKILL_CHARA_ANIM_IDLE = Animator.StringToHash("Base Layer.skillCharaAnimIdle");
		CHARA_ATTACK_IN = Animator.StringToHash("Base Layer.chara_attack_in");
	}
	
	
	
		int CHARA_IDLE;
	
		int ATTACK_TO_IDLE;
	
		int SKILL_CHARA_ANIM_IDLE;
	
		int CHARA_ATTACK_IN;
	
	
	
		public bool CheckCharacterCAIAnimation(int num){
		// Only layer 0 is read, and during a transition the current state is still the source
		// state.
		return anims[num].GetCurrentAnimatorStateInfo(0).nameHash ==  CHARA_ATTACK_IN;
		}
	
		public bool CheckCharacterIDLEAnimation(int num){
		return anims[num].GetCurrentAnimatorStateInfo(0).nameHash ==  CHARA_IDLE;
		}
	
		public bool CheckCharacterATIAnimation(int num){
		return anims[num].GetCurrentAnimatorStateInfo(0).nameHash ==  ATTACK_TO_IDLE;
		}
		
		public bool CheckCharacterANIMIDLEAnimation(int num){
		// Unlike the other checks, this one reads the skill animator rather than the character
		// animator.
		return skillAnimators[num].GetCurrentAnimatorStateInfo(0).nameHash ==  SKILL_CHARA_ANIM_IDLE;
		}

	
	public Vector3 getSkillBarScale(int i){
		return barsTransform [i].localScale;
	}
	
	public void setSkillBarScale(int i, Vector3 localScale){
		barsTransform [i].localScale = localScale;
	}
	
	public void playPanelEffect(int i){
		panelEffectCharacter [i].SetActive (true);
		panelEffectCharacterAnim [i].Play ("panel_eff_in");
	}
		
	/// <summary>
	/// Hides the character and gauge at every index from charaCount upward and leaves lower slots
	/// untouched. For example, a charaCount of 2 with four characters hides slots 2 and 3.
	/// </summary>
	public void setCharacterVisible(int charaCount){
		for (int i = 0; i < characters.Count; i++) {
			if (i >= charaCount) {
				characters [i].SetActive (false);
				skillGages [i].SetActive (false);
			}
		}
	}



}
