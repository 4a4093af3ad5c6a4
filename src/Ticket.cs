using UnityEngine;

/// <summary>
/// A ticket dropped by a leaf: PotIn flies it to the field's pot, plays its sound there and
/// removes it.
/// </summary>
public class Ticket : MonoBehaviour {

	private const float MOVE_TIME = 0.5f;

	private GameScene gs;
	private Vector3 startPos;
	private float elapsedTime;

	public void PotIn(GameScene gs) {
		this.gs = gs;
		startPos = transform.localPosition;
		elapsedTime = 0f;
	}

	void Update() {
		if (gs == null) {
			return;
		}
		elapsedTime += Time.deltaTime;
		transform.localPosition = Vector3.Lerp(startPos, gs.potPosition.transform.localPosition, elapsedTime / MOVE_TIME);
		if (elapsedTime < MOVE_TIME) {
			return;
		}
		SoundPlayer.GetInstance().PlaySe(GetSe(), false);
		gs = null;
		Destroy(gameObject);
	}

	protected virtual int GetSe() {
		return SoundPlayer.SE_TICKET;
	}
}
