using UnityEngine;

/// <summary>
/// Picture book to field: the top buttons and the place fade in, then the callback.
/// </summary>
public class GameFromPictureBookFader : MonoBehaviour {

	private const float TIME = 0.3f;

	public void StartFade(GameObject topButtons, GameObject placeObjects, BaseFader.OnComplete callback) {
		topButtons.GetComponent<UIWidget>().alpha = 0f;
		placeObjects.GetComponent<UIWidget>().alpha = 0f;
		TweenAlpha.Begin(topButtons, TIME, 1f);
		TweenAlpha.Begin(placeObjects, TIME, 1f).SetOnFinished(new EventDelegate.Callback(callback));
	}
}
