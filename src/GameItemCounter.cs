using UnityEngine;

// SKELETON: to be made to work (items issue)
public class GameItemCounter : MonoBehaviour {
	public void Setup(int id, System.DateTime startTime) {}
}
