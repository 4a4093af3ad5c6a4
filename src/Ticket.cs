using UnityEngine;

// SKELETON: to be made to work (field issue)
public class Ticket : MonoBehaviour {
	public void PotIn(GameScene gs) {}
}
