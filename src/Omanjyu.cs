using UnityEngine;

// SKELETON: to be made to work (field issue)
public class Omanjyu : MonoBehaviour {
	public void PotIn(GameScene gs) {}
}
