/*
 * Puts the NGUI root into constrained scaling with a manual height for a 640-wide layout, or 840
 * on iPad. The int math truncates: a 768×1024 iPad gives 1120.
 */
using UnityEngine;

public class fitScreenNGUI : MonoBehaviour {
	
	private int FixedWidth = 640;
	void Awake () {
		UIRoot uiroot = GetComponent<UIRoot>();
		uiroot.scalingStyle = UIRoot.Scaling.Constrained;
		
		bool isIpad = SystemInfo.deviceModel.Contains("iPad");
		if(isIpad){
			uiroot.manualHeight =  Mathf.FloorToInt(Screen.height * (FixedWidth+200)/Screen.width);
		}
		else{
			uiroot.manualHeight =  Mathf.FloorToInt(Screen.height * FixedWidth/Screen.width);
		}
	}
}
