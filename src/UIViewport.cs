using UnityEngine;

/// <summary>
/// Attaching this script to a camera allows to project an object from one camera onto a different one.
/// This means that if you have a background camera and a 2D GUI camera, and then create a viewport
/// object that will cause the second camera to show what the first one is looking at, as the second
/// camera's orthographic size changes based on this object's scale.
/// </summary>

[RequireComponent(typeof(Camera))]
[ExecuteInEditMode]
[AddComponentMenu("NGUI/UI/Viewport Camera")]
public class UIViewport : MonoBehaviour
{
	public Camera sourceCamera;
	public Transform topLeft;
	public Transform bottomRight;
	public float fullSize = 1f; // The size of the 2D camera when the gameObject's scale is 1

	Camera mCam;

	void Start ()
	{
		mCam = camera;
		if (sourceCamera == null) sourceCamera = Camera.main;
	}

	void LateUpdate ()
	{
		if (topLeft != null && bottomRight != null)
		{
			Vector3 tl = sourceCamera.WorldToScreenPoint(topLeft.position);
			Vector3 br = sourceCamera.WorldToScreenPoint(bottomRight.position);

			// Screen y grows upward, so the bottom-right point gives the bottom edge. On a
			// 1000x1000 screen, tl (100,500) and br (300,200) give rect (0.1, 0.2, 0.2, 0.3).
			Rect rect = new Rect(tl.x / Screen.width, br.y / Screen.height,
				(br.x - tl.x) / Screen.width, (tl.y - br.y) / Screen.height);

			// A rect height of 0.3 gives an orthographic size of 0.3 times fullSize.
			float size = fullSize * rect.height;

			if (rect != mCam.rect) mCam.rect = rect;
			if (mCam.orthographicSize != size) mCam.orthographicSize = size;
		}
	}
}
