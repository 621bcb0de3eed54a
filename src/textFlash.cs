/*
 * Blinks a text label with IMGUI: hidden for flashSpd seconds, drawn for another flashSpd, then
 * the timer resets.
 */
using UnityEngine;

public class textFlash : MonoBehaviour {
	public int depth;
	public string Text = "Draw Text";
	public float flashSpd = 1.0f;
	public float strWidth;
	public float strLeft;
	public float strTop;
	private float time = 0;
	public GUIStyle style;
	// Use this for initializationd
	void Start () {

	}

	void Update () {
		time += Time.deltaTime;
	}

	void OnGUI () {
		GUI.depth = depth;
		if (time > flashSpd) { 
			// Font size and position are percentages of the screen; e.g. strWidth 5 on a
			// 1080-pixel-wide screen gives 54-pixel text.
			style.fontSize = (int) (Screen.width * strWidth / 100);

			GUILayout.BeginArea (new Rect (Screen.width * strLeft/100, Screen.height * strTop/100,style.CalcSize(new GUIContent(Text)).x,style.CalcSize(new GUIContent(Text)).y));
			GUILayout.Label (Text, style);
			GUILayout.EndArea ();
			
			if (time > flashSpd * 2) {
				time = 0;
			}
		}
	}
}
