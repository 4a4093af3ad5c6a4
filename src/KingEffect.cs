using UnityEngine;

// SKELETON: to be made to work (field issue)
public class KingEffect : MonoBehaviour {
	public delegate void Callback();
	public void Setup(Callback onComplete, Callback onWait) {}
	public void Play() {}
	public void DestroyEffect() {}
}
