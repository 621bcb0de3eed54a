using UnityEngine;

public class TitleButtons : MonoBehaviour {

	void Awake () {
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	/// <summary>
	/// Only the release (isDown false) does anything, and it only logs.
	/// </summary>
	void OnPress (bool isDown)
	{
		if (isDown == true)
		{
		}
		else
		{
			print("click:"+isDown);
		}
	}
	
}
