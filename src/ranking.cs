/*
 * Stops the BGM object's audio source as soon as the ranking scene loads; Complete only logs.
 */
using UnityEngine;

public class ranking : MonoBehaviour
{
	public GameObject BGM;
	private AudioSource audio;
	
	void Awake(){
		this.audio = this.BGM.GetComponent<AudioSource> ();
		this.audio.Stop();
	}
	void Start() {
	}
	
	void Update() {
	}

	// Lobi Complete Callback Test
	void Complete ()
	{
		print ("Lobi Complete!!!");
	}
}
