using UnityEngine;

/// <summary>
/// Covers the screen with its mask (FadeOut) and uncovers it (FadeIn), then calls back.
/// </summary>
public class WipeFader : BaseFader {

	private const float TIME = 0.5f;

	[SerializeField] protected UIWidget mask;

	private float elapsedTime;

	public override void FadeOut(OnComplete callback = null) {
		Begin(STATE.FADEOUT, callback);
	}

	public override void FadeIn(OnComplete callback = null) {
		Begin(STATE.FADEIN, callback);
	}

	public override void SetActive(bool b) {
		mask.gameObject.SetActive(b);
	}

	private void Begin(STATE state, OnComplete callback) {
		this.state = state;
		this.callback = callback;
		elapsedTime = 0f;
		SetActive(true);
		Apply(state == STATE.FADEOUT ? 0f : 1f);
	}

	private void Update() {
		if (state != STATE.FADEIN && state != STATE.FADEOUT) {
			return;
		}
		elapsedTime += Time.deltaTime;
		float rate = Mathf.Clamp01(elapsedTime / TIME);
		Apply(state == STATE.FADEOUT ? rate : 1f - rate);
		if (rate < 1f) {
			return;
		}
		// Faded in, the mask goes; faded out, it stays over the screen until the next scene fades in.
		SetActive(state == STATE.FADEOUT);
		state = STATE.END;
		if (callback != null) {
			callback();
		}
	}

	/// <summary>
	/// Shows how much of the screen is covered, from 0 to 1.
	/// </summary>
	protected virtual void Apply(float cover) {
		mask.alpha = cover;
	}
}
