/*
 * Destroys its own GameObject whenever OnAnimationFinish is called on it.
 */
using UnityEngine;

public class Explosion : MonoBehaviour
{
	void OnAnimationFinish()
	{
		Destroy(gameObject);
	}
}
