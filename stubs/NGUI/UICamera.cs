// Stand-in for the NGUI plug-in's UICamera: sends OnPress(bool) and OnClick to the 2D collider under the touch.
using UnityEngine;

public class UICamera : MonoBehaviour
{
	// The object pressed now (null when nothing is pressed), shared by all UICameras.
	public static GameObject pressedObject;

	static GameObject Hit()
	{
		foreach (UICamera ui in Engine.All<UICamera>())
		{
			if (!ui.enabled) continue;
			Camera cam = ui.GetComponent<Camera>();
			if (cam == null) cam = Camera.main;
			if (cam == null) continue;
			Collider2D col = Physics2D.OverlapPoint(cam.ScreenToWorldPoint(Input.mousePosition));
			if (col != null) return col.gameObject;
		}
		return null;
	}

	void Update()
	{
		// The first enabled UICamera handles the touch for all of them.
		foreach (UICamera ui in Engine.All<UICamera>())
		{
			if (!ui.enabled) continue;
			if (ui != this) return;
			break;
		}
		if (Input.GetMouseButtonDown(0))
		{
			pressedObject = Hit();
			if (pressedObject != null) pressedObject.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
		}
		if (Input.GetMouseButtonUp(0))
		{
			GameObject pressed = pressedObject;
			pressedObject = null;
			if (pressed == null) return;
			GameObject under = Hit();
			pressed.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
			if (under == pressed && pressed != null) pressed.SendMessage("OnClick", null, SendMessageOptions.DontRequireReceiver);
		}
	}
}
