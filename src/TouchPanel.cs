using UnityEngine;

public class TouchPanel : MonoBehaviour {
	
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		if (Input.GetMouseButtonDown(0)) {
			// Casting to Vector2 drops the camera's z depth.
			Vector2 touchPos = (Vector2)Camera.main.ScreenToWorldPoint(Input.mousePosition);
			
			// Only the first collider hit is checked, so a non-gem under the tap blocks removal.
			RaycastHit2D hit = Physics2D.Raycast(touchPos, Vector2.zero);
			
			if (hit) {
				GameObject hitObj = hit.collider.gameObject;
				
				if (hitObj.tag == "gem") {
					Destroy(hitObj);
				}
			}
		}
	}
}
