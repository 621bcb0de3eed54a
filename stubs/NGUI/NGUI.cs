// Stand-in for the NGUI plug-in: widgets that keep their values (UILabel, UI2DSprite), UIRoot, UIScrollView, UIScrollBar.
using UnityEngine;

public class UILabel : MonoBehaviour
{
	public string text = "";
}

public class UI2DSprite : MonoBehaviour
{
	public Color color = Color.white;
	public Sprite sprite2D;
}

public class UIRoot : MonoBehaviour
{
	public enum Scaling { Flexible, Constrained }
	public Scaling scalingStyle = Scaling.Flexible;
	public int manualHeight = 720;
}

public class UIScrollView : MonoBehaviour
{
	public void SetDragAmount(float x, float y, bool updateScrollbars) { }
}

public class UIScrollBar : MonoBehaviour
{
	public float value;
	public float scrollValue { get { return value; } set { this.value = value; } }
}
