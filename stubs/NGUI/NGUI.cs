// Stand-in for the NGUI plug-in: widgets that keep their values (UILabel, UI2DSprite), UIRoot, UIScrollView, UIScrollBar.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	public Color color = Color.white;
}

public class UILabel : UIWidget
{
	public string text = "";
}

public class UI2DSprite : UIWidget
{
	public Sprite sprite2D;
}

public class UIRoot : MonoBehaviour
{
	public enum Scaling { Flexible, Constrained, ConstrainedOnMobiles, PixelPerfect, FixedSize, FixedSizeOnMobiles }
	public Scaling scalingStyle = Scaling.Flexible;
	public int manualHeight = 720;
	public int minimumHeight = 320;
	public int maximumHeight = 1536;
}

public class UIScrollView : MonoBehaviour
{
	public Vector2 dragAmount;
	public void SetDragAmount(float x, float y, bool updateScrollbars) { dragAmount = new Vector2(x, y); }
	public void ResetPosition() { dragAmount = new Vector2(0, 0); }
}

public class UIScrollBar : MonoBehaviour
{
	public float value;
	public float scrollValue { get { return value; } set { this.value = value; } }
}
