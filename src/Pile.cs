/*
 * A trigger collider set as a child of a ball. While it touches another gem, it registers that gem
 * as a neighbor of its owner; a pile tagged "pileBottom" also stores the gem as the owner's
 * bottomBall. Touching "jimen" sets the owner's isGround.
 */
using UnityEngine;

public class Pile : MonoBehaviour {

	public ballObject owner;       // 持ち主
	GameObject parent;             // 持ち主のゲームオブジェクト
	ballObject ownerComponent;     // 持ち主のballObject
	
	
	void Awake () {
		parent = gameObject.transform.parent.gameObject;
		ownerComponent = owner.GetComponent<ballObject>();
	}
	
	// 当たってたらownerに隣接コマ登録
	void OnTriggerEnter2D(Collider2D other) {
		// Skips the collider of the object this pile is attached under.
		if(other.CompareTag("gem") && other.gameObject != parent){
			ballObject component = other.GetComponent<ballObject>();
			
			if(component!=null) {
				owner.addNeighbor(component);
				if(this.tag == "pileBottom") {
					ownerComponent.bottomBall = component;
				}
			}
		}else if(other.CompareTag("jimen")){
			ballObject ballObject = owner.GetComponent<ballObject>();
			ballObject.isGround = true;
		}
	}
	
	// 離れたら隣接リストから登録削除
	void OnTriggerExit2D(Collider2D other) {
		
		if(other.CompareTag("gem") && other.gameObject != parent){

			ballObject component = other.GetComponent<ballObject>();
			owner.removeNeighbor(component);

			if(this.tag == "pileBottom") {
				ownerComponent.bottomBall = null;
			}
		}
	}
}
