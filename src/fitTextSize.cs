using UnityEngine;

public class fitTextSize : MonoBehaviour {
	
	private GUIStyle style;
	
	// Use this for initialization
	void Start () {
		// The style is built but not used here.
		style = new GUIStyle();
		style.fontSize = 30;
	}
	
	
	// Update is called once per frame
	void Update () {
		
	}
}
