/*
 * Draws a 40-by-40 texture button at (20, 20) on every immediate-mode GUI pass; a click runs an
 * empty block.
 */
using UnityEngine;

public class ButtonGUI : MonoBehaviour {

	public Texture p_0005_close;

	void OnGUI()
	{
		if (GUI.Button(new Rect(20, 20, 40, 40), p_0005_close))
		{
		}
	}
}
