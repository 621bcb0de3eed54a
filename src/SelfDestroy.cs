/*
 * Destroys its GameObject when complete() is called and stops that object's iTween animations as
 * it goes.
 */
using UnityEngine;

public class SelfDestroy : MonoBehaviour {

	public void complete() {
		Object.Destroy(gameObject);
	}

	void OnDestroy() {
		iTween.Stop(gameObject);
	}
}
