// Stand-in for NGUI's widgets, written from the game's calls: a widget keeps its color, alpha and
// size; sprites their sprite name and atlas (a blank placeholder holding only sprite names); labels
// their text. Nothing is drawn.
using System.Collections.Generic;
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	[SerializeField] protected Color mColor = Color.white;
	public int width = 100;
	public int height = 100;
	public int depth;
	/// <summary>Whether the widget is anchored to another; BaseScene hides anchored widgets until Start.</summary>
	public bool isAnchored;

	public Color color { get { return this.mColor; } set { this.mColor = value; } }

	public float alpha
	{
		get { return this.mColor.a; }
		set { this.mColor.a = value; }
	}

	public virtual void MakePixelPerfect() {}
}

public class UIAtlas : ScriptableObject
{
	public List<string> spriteNames = new List<string>();
}

public class UISprite : UIWidget
{
	public UIAtlas atlas;
	public string spriteName;
}

public class UI2DSprite : UIWidget
{
	public Sprite sprite2D;
}

public class UITexture : UIWidget
{
	public Texture mainTexture;
}

public class UILabel : UIWidget
{
	public string text = "";

	public void ResizeCollider() {}
}

public class UIPanel : MonoBehaviour
{
	public int depth;
	public float alpha = 1f;
}

/// <summary>Lays out its children; here only the request to do it is kept.</summary>
public class UIGrid : MonoBehaviour
{
	public bool repositionNow;

	public void Reposition() { this.repositionNow = false; }

	private void Update()
	{
		if (this.repositionNow) this.Reposition();
	}
}

public class UIScrollView : MonoBehaviour
{
	public Vector2 dragAmount;

	public void SetDragAmount(float x, float y, bool updateScrollbars) { this.dragAmount = new Vector2(x, y); }

	public void ResetPosition() { this.dragAmount = Vector2.zero; }
}
