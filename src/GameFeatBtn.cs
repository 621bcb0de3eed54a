/*
 * Makes a button react to press and release. Each frame it reads mouse-down, or mouse-up only when
 * there was no down. It then hit-tests the point, and on an object tagged gameFeat it plays the
 * press sound on down. On release it ends the button animation and sends loadGF to the object
 * named PNS.
 */
using UnityEngine;

public class GameFeatBtn : MonoBehaviour {

	private GameObject PNS;
	private LongButtonAnim buttonAnim;
	private Collider2D collition2d;
	private bool down,up;

  // Use this for initialization
  void Start(){
		buttonAnim = this.gameObject.GetComponent<LongButtonAnim>();
		PNS = GameObject.Find("PNS");
  }

	void Update () {
		down=false;up=false;
		down = Input.GetMouseButtonDown(0);
		if(!down)
		up = Input.GetMouseButtonUp(0);
		if (down || up) {
			Vector2 sp = (Vector2)Camera.main.ScreenToWorldPoint(Input.mousePosition);
			collition2d = Physics2D.OverlapPoint(sp);
			if (collition2d) {
				RaycastHit2D hit2d = Physics2D.Raycast (sp, -Vector2.up);
				if (hit2d) {
					GameObject gameObj = hit2d.collider.gameObject;
					string tag = gameObj.tag;
					if (tag == "gameFeat") {
						if (down) {
							buttonAnim.clickSound(this.gameObject.tag);
						} else {
							buttonAnim.endAction();
							PNS.SendMessage("loadGF");
						}
					}
				}
			}
		}
	}
}
