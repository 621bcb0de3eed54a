using UnityEngine;

/// <summary>
/// Hides itself once the animator leaves the "skillCharaAnim" state, so the object lasts one
/// playthrough of that clip.
/// </summary>
public class skillAnimController : MonoBehaviour {

	public GameObject self;
	public GameObject animObj;
	private Animator anim;

	// Use this for initialization
	void Start () {
		anim = animObj.GetComponent<Animator>();
	}
	
	// Update is called once per frame
	void Update () {
		if(!anim.GetCurrentAnimatorStateInfo(0).IsName("skillCharaAnim")){
			self.SetActive(false);
		}
	}
}
