// Stand-in for NGUI's tweens and sprite animation, written from the game's calls: a tween advances
// every frame after its delay, applies its value, and at the end calls its finished callbacks;
// UISpriteAnimation steps through the atlas's sprites that start with its prefix.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
	public enum Style { Once, Loop, PingPong }

	public Style style = Style.Once;
	public float delay;
	public float duration = 1f;
	public List<EventDelegate> onFinished = new List<EventDelegate>();
	private float elapsed;
	private bool forward = true;

	public float tweenFactor { get { return Mathf.Clamp01(this.elapsed / Mathf.Max(this.duration, 0.0001f)); } }

	public void SetOnFinished(EventDelegate.Callback callback) { this.SetOnFinished(new EventDelegate(callback)); }

	public void SetOnFinished(EventDelegate del)
	{
		this.onFinished.Clear();
		this.onFinished.Add(del);
	}

	public void AddOnFinished(EventDelegate.Callback callback) { this.onFinished.Add(new EventDelegate(callback)); }

	public void ResetToBeginning()
	{
		this.elapsed = -this.delay;
		this.forward = true;
		this.Sample(0f);
	}

	public void PlayForward()
	{
		this.enabled = true;
	}

	protected static T Begin<T>(GameObject go, float duration) where T : UITweener
	{
		T tween = go.GetComponent<T>() ?? go.AddComponent<T>();
		tween.style = Style.Once;
		tween.delay = 0f;
		tween.duration = duration;
		tween.elapsed = 0f;
		tween.forward = true;
		tween.onFinished.Clear();
		tween.enabled = true;
		return tween;
	}

	private void OnEnable()
	{
		if (this.elapsed >= this.duration && this.style == Style.Once) this.elapsed = 0f;
	}

	protected virtual void Update()
	{
		if (this.elapsed == 0f && this.delay > 0f) this.elapsed = -this.delay;
		this.elapsed += Time.deltaTime;
		if (this.elapsed < 0f) return;
		float factor = this.tweenFactor;
		this.Sample(this.forward ? factor : 1f - factor);
		if (this.elapsed < this.duration) return;
		if (this.style == Style.Once)
		{
			this.enabled = false;
			EventDelegate.Execute(this.onFinished);
			return;
		}
		this.elapsed = 0f;
		if (this.style == Style.PingPong) this.forward = !this.forward;
	}

	protected abstract void Sample(float factor);
}

public class TweenAlpha : UITweener
{
	public float from = 1f;
	public float to = 1f;

	public float value
	{
		get { UIWidget w = this.GetComponent<UIWidget>(); return w != null ? w.alpha : 1f; }
		set { UIWidget w = this.GetComponent<UIWidget>(); if (w != null) w.alpha = value; }
	}

	public static TweenAlpha Begin(GameObject go, float duration, float alpha)
	{
		TweenAlpha tween = Begin<TweenAlpha>(go, duration);
		tween.from = tween.value;
		tween.to = alpha;
		return tween;
	}

	protected override void Sample(float factor) { this.value = Mathf.Lerp(this.from, this.to, factor); }
}

public class TweenColor : UITweener
{
	public Color from = Color.white;
	public Color to = Color.white;

	public Color value
	{
		get { UIWidget w = this.GetComponent<UIWidget>(); return w != null ? w.color : Color.white; }
		set { UIWidget w = this.GetComponent<UIWidget>(); if (w != null) w.color = value; }
	}

	public static TweenColor Begin(GameObject go, float duration, Color color)
	{
		TweenColor tween = Begin<TweenColor>(go, duration);
		tween.from = tween.value;
		tween.to = color;
		return tween;
	}

	protected override void Sample(float factor) { this.value = Color.Lerp(this.from, this.to, factor); }
}

public class TweenPosition : UITweener
{
	public Vector3 from;
	public Vector3 to;

	public Vector3 value { get { return this.transform.localPosition; } set { this.transform.localPosition = value; } }

	public static TweenPosition Begin(GameObject go, float duration, Vector3 pos)
	{
		TweenPosition tween = Begin<TweenPosition>(go, duration);
		tween.from = tween.value;
		tween.to = pos;
		return tween;
	}

	protected override void Sample(float factor) { this.value = Vector3.Lerp(this.from, this.to, factor); }
}

public class TweenScale : UITweener
{
	public Vector3 from = Vector3.one;
	public Vector3 to = Vector3.one;

	public Vector3 value { get { return this.transform.localScale; } set { this.transform.localScale = value; } }

	public static TweenScale Begin(GameObject go, float duration, Vector3 scale)
	{
		TweenScale tween = Begin<TweenScale>(go, duration);
		tween.from = tween.value;
		tween.to = scale;
		return tween;
	}

	protected override void Sample(float factor) { this.value = Vector3.Lerp(this.from, this.to, factor); }
}

public class UISpriteAnimation : MonoBehaviour
{
	protected int mFPS = 30;
	protected string mPrefix = "";
	protected bool mLoop = true;
	protected bool mSnap = true;
	protected UISprite mSprite;
	protected float mDelta;
	protected int mIndex;
	protected bool mActive = true;
	protected List<string> mSpriteNames = new List<string>();

	public bool isPlaying { get { return this.enabled && this.mActive; } }

	public bool loop { get { return this.mLoop; } set { this.mLoop = value; } }

	protected virtual void Start() { this.RebuildSpriteList(); }

	protected virtual void Update()
	{
		if (!this.mActive || this.mSpriteNames.Count < 2 || this.mFPS <= 0) return;
		this.mDelta += Time.deltaTime;
		float rate = 1f / this.mFPS;
		while (this.mActive && this.mDelta >= rate)
		{
			this.mDelta -= rate;
			if (++this.mIndex >= this.mSpriteNames.Count)
			{
				this.mIndex = 0;
				this.mActive = this.mLoop;
			}
			if (this.mActive) this.mSprite.spriteName = this.mSpriteNames[this.mIndex];
		}
	}

	public void RebuildSpriteList()
	{
		if (this.mSprite == null) this.mSprite = this.GetComponent<UISprite>();
		this.mSpriteNames.Clear();
		if (this.mSprite != null && this.mSprite.atlas != null)
		{
			this.mSpriteNames.AddRange(this.mSprite.atlas.spriteNames.Where(n => n.StartsWith(this.mPrefix)).OrderBy(n => n));
		}
	}

	public void Play()
	{
		this.mActive = true;
		this.enabled = true;
	}

	public void Pause() { this.mActive = false; }

	public void ResetToBeginning()
	{
		this.mActive = true;
		this.mIndex = 0;
		if (this.mSprite != null && this.mSpriteNames.Count > 0) this.mSprite.spriteName = this.mSpriteNames[0];
	}
}
