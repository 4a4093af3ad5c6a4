using UnityEngine;

// SKELETON: to be made to work (field issue)
public class GameFromPictureBookFader : MonoBehaviour {
	public void StartFade(GameObject topButtons, GameObject placeObjects, BaseFader.OnComplete callback) {}
}
