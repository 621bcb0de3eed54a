using UnityEngine;


using Parse;

/// <summary>
/// Start, Update and OnClick are all empty, so attaching this changes nothing.
/// </summary>
public class Test : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	void OnClick(){

	}
}
