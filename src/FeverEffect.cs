using UnityEngine;

// SKELETON: to be made to work (field issue)
public class FeverEffect : MonoBehaviour {
	public delegate void Callback();
	public Callback onComplete, onPot, onStart, onEnd, onMessage;
	public void Setup() {}
	public void StopFever() {}
	public void DestroyEffect() {}
}
