/*
 * Floats the object up 0.1 per frame until it is 0.3 above its start, then blinks it and destroys
 * self.
 */
using UnityEngine;

public class damage : MonoBehaviour {

	public GameObject self;
	private Transform sprite;
	private float limitY;
	private int duration;
	private int deleteCount;
	private bool visible = true;

	// Use this for initialization
	void Start () {
		
		Vector3 position = transform.position;
		limitY = position.y + 0.3f;
	}
	
	// Update is called once per frame
	void Update () {
		
		Vector3 position = transform.position;
		if( position.y >= limitY) {
			//毎フレームの処理
			if(duration == 6){
				deleteCount++;
				duration = 0;
				visible = !visible;
				
				gameObject.renderer.enabled = visible;
			}
			duration++;

			if(deleteCount >= 8){
				Destroy(self);
			}
		} else {
			
			position.y += 0.1f;
			transform.position = position;
			
		}
		
		
		
	}
}
