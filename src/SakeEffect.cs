using UnityEngine;

// SKELETON: to be made to work (items issue)
public class SakeEffect : MonoBehaviour {
	public void Setup(int id) {}
	public void DestroyEffect() {}
}
