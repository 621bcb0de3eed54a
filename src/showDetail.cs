/*
 * A character list button that plays a tap sound and asks Characters to open the detail panel for
 * its number, or to close it when the object is named closeBtn. Open requests are ignored unless
 * the object is tagged "true".
 */
using UnityEngine;

public class showDetail : MonoBehaviour {
	public int number;
	private GameObject detailPanel;
	private Characters c;
	private bool mode = true;
	private SoundController bakuha;

	// Use this for initialization
	void Start () {
		GameObject seObject = GameObject.Find ("SoundController");
		bakuha = seObject.GetComponent<SoundController> (); 
		GameObject obj = this.transform.gameObject;
		if(obj.name == "closeBtn"){
			mode = false;
		}
		GameObject chara = GameObject.Find ("CharactersScript");
		c = chara.GetComponent<Characters>();
	}
	
	void OnClick(){
		bakuha.playSe("tap");
		GameObject obj = this.transform.gameObject;
		if(obj.tag == "true" || !mode){
			c.changeDetailPanel (mode, number);
		}
	}
}
