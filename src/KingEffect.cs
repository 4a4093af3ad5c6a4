using UnityEngine;

/// <summary>
/// The king's appearance on the field. With an onWait callback the sequence stops halfway, calls
/// it and goes on only when Play is called; at the end it calls onComplete and removes itself.
/// </summary>
public class KingEffect : MonoBehaviour {

	private const float APPEAR_TIME = 2f;
	private const float LEAVE_TIME = 2f;

	public delegate void Callback();

	private Callback onComplete;
	private Callback onWait;
	private float elapsedTime;
	private bool isWaiting;

	public void Setup(Callback onComplete, Callback onWait) {
		this.onComplete = onComplete;
		this.onWait = onWait;
		elapsedTime = 0f;
		SoundPlayer.GetInstance().PlayJingle(SoundPlayer.JINGLE_TSUCHINOKO_GET4);
	}

	public void Play() {
		isWaiting = false;
	}

	public void DestroyEffect() {
		Destroy(this);
	}

	void Update() {
		if (isWaiting) {
			return;
		}
		elapsedTime += Time.deltaTime;
		if (elapsedTime >= APPEAR_TIME && onWait != null) {
			Callback callback = onWait;
			onWait = null;
			isWaiting = true;
			callback();
			return;
		}
		if (elapsedTime >= APPEAR_TIME + LEAVE_TIME) {
			onComplete();
			DestroyEffect();
		}
	}
}
