using UnityEngine;

/// <summary>
/// Start and Update are empty, so this behaviour has no logic of its own.
/// </summary>
public class FbObj : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
