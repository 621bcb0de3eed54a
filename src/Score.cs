using UnityEngine;
using Parse;

/// <summary>
/// Holds no state and does nothing at start.
/// </summary>
public class Score : MonoBehaviour {

	// Use this for initialization
	void Start () {
	}
}
