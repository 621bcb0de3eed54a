/*
 * Caches the Animator on its own object when it starts.
 */
using UnityEngine;

public class dummyAnime : MonoBehaviour {

	public GameObject anim;
	public string animName;
	
	private Animator animator;
	// Use this for initialization
	void Start () {
		animator = GetComponent(typeof(Animator)) as Animator;
	}
}
