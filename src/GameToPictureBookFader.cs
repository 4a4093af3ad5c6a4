using UnityEngine;

/// <summary>
/// Field to picture book: the top buttons and the place fade out, then the callback.
/// </summary>
public class GameToPictureBookFader : MonoBehaviour {

	private const float TIME = 0.3f;

	public void StartFade(GameObject topButtons, GameObject placeObjects, BaseFader.OnComplete callback) {
		TweenAlpha.Begin(topButtons, TIME, 0f);
		TweenAlpha.Begin(placeObjects, TIME, 0f).SetOnFinished(new EventDelegate.Callback(callback));
	}
}
