/*
 * Lives on a child of a falling object and counts trigger hits by tag. The second
 * "damageNumGround" hit removes the parent's Rigidbody2D and BoxCollider2D so it stops falling;
 * the second "itemName" hit destroys the shadow passed in through setShadow.
 */
using UnityEngine;

public class damageNumBound : MonoBehaviour {
	
	private GameObject parent;
	private Rigidbody2D r;
	private BoxCollider2D b;
	private GameObject shadow;
	
	private int cnt;
	private int nameCnt;
	
	// Use this for initialization
	void Start () {
		parent = transform.parent.gameObject;
		r = parent.GetComponent<Rigidbody2D>();
		b = parent.GetComponent<BoxCollider2D>();
	}
	
	
	void OnTriggerEnter2D(Collider2D other) {
		//当たったオブジェクトのタグが"damageNumGround"であれば実行
		if(other.CompareTag("damageNumGround")) {
			cnt++;
			if(cnt == 2){
			Destroy(r);
			Destroy(b);
			}
		}else if(other.CompareTag("itemName")) {
			nameCnt++;
			if(nameCnt == 2){
				Destroy(shadow);
			}
		}
	}
	public void setShadow(GameObject s){
		shadow = s;
	}
}
