/*
 * Plays the Animator state named by name on obj once, when this starts.
 */
using UnityEngine;

public class flowAnim : MonoBehaviour {
	
	public string name;
	
	public GameObject obj;
	
	// Use this for initialization
	void Start () {
		Animator anim = obj.GetComponent<Animator>();
		anim.Play(name);
	}	
}
