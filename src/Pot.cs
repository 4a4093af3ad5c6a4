using UnityEngine;

/// <summary>
/// The pot the caught creatures drop into. Setup(true) brings it up to its place at the field,
/// Setup(false) puts it away below the screen; n is how long the move takes in milliseconds
/// (-1: at once). startShake shakes it for a moment.
/// </summary>
public class Pot : MonoBehaviour {

	private const float AWAY_Y = -590f;
	private const float SHAKE_TIME = 0.5f;
	private const float SHAKE_WIDTH = 10f;

	private Vector3 fieldPosition;
	private Vector3 startPosition;
	private Vector3 endPosition;
	private float moveTime;
	private float elapsedTime;
	private float shakeTime;

	void Awake() {
		// The pot's place at the field is where the main scene puts it.
		fieldPosition = transform.localPosition;
	}

	public void Setup(bool b, int n = -1) {
		endPosition = fieldPosition;
		if (!b) {
			endPosition.y = AWAY_Y;
		}
		startPosition = n > 0 ? transform.localPosition : endPosition;
		transform.localPosition = startPosition;
		moveTime = n / 1000f;
		elapsedTime = 0f;
		shakeTime = 0f;
	}

	public void startShake() {
		shakeTime = SHAKE_TIME;
		SoundPlayer.GetInstance().PlaySe(SoundPlayer.SE_TSUCHINOKO_POT, false);
	}

	void Update() {
		// Left alone when neither moving nor shaking.
		if (elapsedTime >= moveTime && shakeTime <= 0f) {
			return;
		}
		elapsedTime += Time.deltaTime;
		shakeTime -= Time.deltaTime;
		Vector3 position = Vector3.Lerp(startPosition, endPosition, elapsedTime / moveTime);
		if (shakeTime > 0f) {
			position.x = FieldTsuchinoko.shake(SHAKE_TIME - shakeTime, position.x, SHAKE_WIDTH, SHAKE_TIME);
		}
		transform.localPosition = position;
	}
}
