using UnityEngine;

/// <summary>
/// Fade base class: FadeIn, FadeOut and SetActive do nothing unless a subclass overrides them.
/// </summary>
public class BaseFader : MonoBehaviour {

	public delegate void OnComplete();
	
	protected enum STATE {
		IDLE,
		FADEIN,
		FADEOUT,
		END,
	}
	
	protected OnComplete callback;
	
	protected STATE state;
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	public virtual void FadeOut(OnComplete callback = null) {}
	
	public virtual void FadeIn(OnComplete callback = null) {}
	
	public virtual void SetActive(bool b) {}
}
