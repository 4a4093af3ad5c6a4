using UnityEngine;

/// <summary>
/// A sweet (omanjyu) carried by a leaf: PotIn flies it to the field's pot, plays its sound
/// there and removes it.
/// </summary>
public class Omanjyu : MonoBehaviour {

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
		SoundPlayer.GetInstance().PlaySe(SoundPlayer.SE_OMANJYU, false);
		gs = null;
		Destroy(gameObject);
	}
}
