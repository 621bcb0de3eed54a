/*
 * Sets the orthographic size to half the visible height so the screen spans 6.4 world units
 * across, or 8.4 on iPad; a 640×1136 screen gives 5.68.
 */
using UnityEngine;

public class fitScreen : MonoBehaviour {
	
	private float FixedWidth = 6.4f;
	// Use this for initialization
	void Start () {		
		bool isIpad = SystemInfo.deviceModel.Contains("iPad");
		if(isIpad){
			Camera.main.orthographicSize = (FixedWidth+2)*Screen.height/Screen.width / 2;
		}else{
			Camera.main.orthographicSize = FixedWidth*Screen.height/Screen.width / 2;
		}
	}
}
