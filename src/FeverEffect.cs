using UnityEngine;

/// <summary>
/// The fever sequence on the field: after Setup the message (onMessage), the pot goes (onPot) and
/// the fever starts (onStart); StopFever ends it (onEnd) and a moment later it is over
/// (onComplete) and the effect removes itself.
/// </summary>
public class FeverEffect : MonoBehaviour {

	private const float MESSAGE_TIME = 1f;
	private const float POT_TIME = 1.5f;
	private const float START_TIME = 2f;
	private const float END_TIME = 1f;

	public delegate void Callback();
	public Callback onComplete, onPot, onStart, onEnd, onMessage;

	private float elapsedTime;
	private bool isStarted;
	private bool isStopped;

	public void Setup() {
		elapsedTime = 0f;
		isStarted = false;
		isStopped = false;
	}

	public void StopFever() {
		isStopped = true;
		elapsedTime = 0f;
		Call(onEnd);
	}

	public void DestroyEffect() {
		Destroy(this);
	}

	void Update() {
		float prevTime = elapsedTime;
		elapsedTime += Time.deltaTime;

		if (isStopped) {
			if (elapsedTime >= END_TIME) {
				isStopped = false;
				Call(onComplete);
				DestroyEffect();
			}
			return;
		}
		if (isStarted) {
			return;
		}
		if (prevTime < MESSAGE_TIME && elapsedTime >= MESSAGE_TIME) {
			Call(onMessage);
		}
		if (prevTime < POT_TIME && elapsedTime >= POT_TIME) {
			Call(onPot);
		}
		if (elapsedTime >= START_TIME) {
			isStarted = true;
			SoundPlayer.GetInstance().PlaySe(SoundPlayer.SE_TSUCHINOKO_GATHER, false);
			Call(onStart);
		}
	}

	private void Call(Callback callback) {
		if (callback != null) {
			callback();
		}
	}
}
