/*
 * On start, lays out a fixed string in the assigned font and logs how many vertices the layout
 * produced.
 */
using UnityEngine;

public class fontGen : MonoBehaviour {

	public Font font;

	// Use this for initialization
	void Start () {


		TextGenerationSettings settings = new TextGenerationSettings();

		settings.anchor = TextAnchor.MiddleCenter;
		settings.color = Color.red;
		settings.extents = new Vector2(0,0);
		settings.pivot = Vector2.zero;
		settings.richText = true;
		settings.font = font;
		settings.size = 32;
		settings.style = FontStyle.Normal;
		settings.wrapMode = default(TextWrapMode);

		TextGenerator generator = new TextGenerator ();
		// Populate fills the generator's vertex data from these settings, so the count logged
		// below reflects this string's layout.
		generator.Populate ("I am a string",settings);

		Debug.Log ("I generated: " + generator.vertexCount + " verts!");
	
	}
	

}
