// Stand-in for the 2D Toolkit plug-in (tk2d): a text mesh that only keeps its text.
using UnityEngine;

public class tk2dTextMesh : MonoBehaviour
{
	public string text = "";
}
