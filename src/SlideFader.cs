using UnityEngine;

/// <summary>
/// A WipeFader whose mask slides in from the side.
/// </summary>
public class SlideFader : WipeFader {

	protected override void Apply(float cover) {
		mask.transform.localPosition = new Vector3((1f - cover) * Main.BASE_WIDTH, 0f, 0f);
	}
}
