/*
 * Hides every child UIWidget whose isAnchored is true during Awake and re-enables those widgets in
 * Start; it also runs an UpdateOnce delegate once, on the next Update. The virtual scene hooks do
 * nothing here and are for subclasses to override.
 */
using UnityEngine;
using System.Collections.Generic;

public class BaseScene : MonoBehaviour {
	
	public delegate void UpdateDelegate();
	
	private List<GameObject> anchoredList;
	
	[System.NonSerialized]
	public UpdateDelegate UpdateOnce = null;
	
	
	protected virtual void Awake()
	{
		this.anchoredList = new List<GameObject>();
		
		foreach( UIWidget widget in this.GetComponentsInChildren<UIWidget>()) {
			
			if( !widget.isAnchored) {
				continue;
			}
			widget.gameObject.SetActive(false);
			
			this.anchoredList.Add(widget.gameObject);
		}
	}

	protected virtual void Start()
	{
		foreach( GameObject obj in this.anchoredList) {
			obj.SetActive(true);
		}
	}
	
	/// <summary>
	/// A subclass that overrides Update must call base.Update, or UpdateOnce never runs.
	/// </summary>
	protected virtual void Update()
	{
		this.RunUpdateOnce();
	}
	
	private void RunUpdateOnce()
	{
		if( this.UpdateOnce == null) {
			return;
		}
		this.UpdateOnce();
		// Clearing after the call means a delegate assigned from inside UpdateOnce is thrown away.
		this.UpdateOnce = null;
	}
	
	public virtual void SceneInit() {}


	public virtual void SceneStart() {}
	
	public virtual void SceneDestroy() {}
	
	public virtual string GetPrevSceneName() { return null; }
	
	public virtual void SetPrevSceneName( string name) {}
}
