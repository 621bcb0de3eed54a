/*
 * On each mouse press, finds the collider under the pointer. If it is tagged "modal", clears
 * isLoading and LoadFailed on the title object's title component and hides the alert.
 */
using UnityEngine;

public class closeModal : MonoBehaviour {

	public GameObject alert;
	public GameObject title;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		if (Input.GetMouseButtonDown (0)) {
			Vector2 hitPoint = Camera.main.ScreenToWorldPoint (Input.mousePosition);
			Collider2D col = Physics2D.OverlapPoint (hitPoint);
			if (col) {
				RaycastHit2D hit = Physics2D.Raycast(hitPoint, -Vector2.up);
				
				if (hit) {
					
					GameObject hitObject = hit.collider.gameObject;
					if(hitObject != null && hitObject.tag == "modal"){
						title t = title.GetComponent<title>();
						t.isLoading = false;
						t.LoadFailed = string.Empty;
						alert.SetActive(false);
					}
				}
			}
		}
	}
}
