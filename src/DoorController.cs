/*
 * Slides two door halves toward or away from the screen centre and calls back when done. Open or
 * Close goes through Move, which resets the timer, shows both halves and plays the door sound.
 * Each Update then eases an offset and mirrors it onto the halves, and at the end only a closed
 * door stays shown.
 */
using UnityEngine;

/// <summary>
/// The shop's door over the whole screen: Close shuts it, Open opens it, each over the given time.
/// </summary>
public class DoorController : MonoBehaviour {

	public delegate void OnComplete();

	[SerializeField] private GameObject left;
	[SerializeField] private GameObject right;

	private OnComplete callback;
	private float time;
	private float elapsedTime;
	private bool isClose;
	private bool isMoving;

	public void Open(float time, OnComplete callback) {
		Move(false, time, callback);
	}

	public void Close(float time, OnComplete callback) {
		Move(true, time, callback);
	}

	private void Move(bool close, float time, OnComplete callback) {
		isClose = close;
		this.time = time;
		this.callback = callback;
		elapsedTime = 0f;
		isMoving = true;
		left.SetActive(true);
		right.SetActive(true);
		SoundPlayer.GetInstance().PlaySe(SoundPlayer.SE_DOOR);
	}

	private void Update() {
		if (!isMoving) {
			return;
		}
		elapsedTime += Time.deltaTime;
		float rate = Mathf.Clamp01(elapsedTime / time);
		// Closing eases x from BASE_WIDTH/2 to 0. At rate 0.5, easeOutQuad gives W/8, so the
		// halves are already three quarters shut.
		float x = Easing.easeOutQuad(rate, isClose ? Main.BASE_WIDTH / 2 : 0f, isClose ? -Main.BASE_WIDTH / 2 : Main.BASE_WIDTH / 2, 1f);
		left.transform.localPosition = new Vector3(-x, 0f, 0f);
		right.transform.localPosition = new Vector3(x, 0f, 0f);
		if (rate < 1f) {
			return;
		}
		isMoving = false;
		left.SetActive(isClose);
		right.SetActive(isClose);
		if (callback != null) {
			callback();
		}
	}
}
