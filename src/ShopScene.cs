/*
 * Shop scene whose previous-scene name lives in a static field, so it survives when the scene
 * object is destroyed.
 */
using UnityEngine;

public class ShopScene : AdjustTimeScene {
	[System.NonSerialized]
	public static string prevSceneName;
	
	public override void SceneInit() {
		base.SceneInit();
	}
	
	public override void SceneDestroy() {
		base.SceneDestroy();
		Destroy(gameObject);
	}
	
	
	public override string GetPrevSceneName() {
		return prevSceneName;
	}
	
	public override void SetPrevSceneName(string name) {
		prevSceneName = name;
	}
}
