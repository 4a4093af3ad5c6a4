/*
 * Click handlers for the top menu buttons. Each one plays the button sound effect and then goes
 * back, switches to a named scene through the scene controller, or opens the GFManager view.
 */
using UnityEngine;

public class TopButtons : MonoBehaviour {
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}

	public void OnBackClick()
	{
		SoundPlayer.GetInstance().PlaySe(SoundPlayer.SE_BUTTON, false);
		SceneController.GetInstance().BackScene(false);
	}

	public void OnPictureBookClick()
	{
		SoundPlayer.GetInstance().PlaySe(SoundPlayer.SE_BUTTON, false);
		SceneController.GetInstance().ChangeScene("PictureBookScene", false, false);
	}

	public void OnMapClick()
	{
		SoundPlayer.GetInstance().PlaySe(SoundPlayer.SE_BUTTON, false);
		SceneController.GetInstance().ChangeScene("MapScene", false, false);
	}

	public void OnItemClick()
	{
		// During the tutorial the guide arrow is reset before leaving for the item scene.
		if(TutorialController.GetInstance().IsRunning()) {
			TutorialController.GetInstance().ResetArrow();
		}
		SoundPlayer.GetInstance().PlaySe(SoundPlayer.SE_BUTTON, false);
		SceneController.GetInstance().ChangeScene("ItemScene", false, false);
	}

	public void OnMenuClick()
	{
		SoundPlayer.GetInstance().PlaySe(SoundPlayer.SE_BUTTON, false);
		SceneController.GetInstance().ChangeScene("MenuScene", false, false);
	}

	public void OnHowToClick()
	{
		SoundPlayer.GetInstance().PlaySe(SoundPlayer.SE_BUTTON, false);
		SceneController.GetInstance().ChangeScene("HowToScene", false, false);
	}

	public void OnSettingClick()
	{
		SoundPlayer.GetInstance().PlaySe(SoundPlayer.SE_BUTTON, false);
		SceneController.GetInstance().ChangeScene("SettingScene", false, false);
	}

	public void OnOsusumeClick()
	{
		SoundPlayer.GetInstance().PlaySe(SoundPlayer.SE_BUTTON, false);
		Debug.Log("GameFeat.Show()");
		// No scene change happens here; only GFManager.Show is called.
		GFManager.Show();
	}
}
