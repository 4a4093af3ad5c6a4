using UnityEngine;

// SKELETON: to be made to work (field issue)
public class Pot : MonoBehaviour {
	public void Setup(bool b, int n = -1) {}
	public void startShake() {}
}
