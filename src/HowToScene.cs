using UnityEngine;

/// <summary>
/// How to play, opened from the menu or the top buttons; it wipes in, and back wipes out and
/// returns to the scene it came from.
/// </summary>
public class HowToScene : AdjustTimeScene
{
	/// <summary>
	/// Static, so the previous scene name outlives this scene object, which SceneDestroy destroys.
	/// </summary>
	[System.NonSerialized]
	public static string prevSceneName;

	public override void SceneInit()
	{
		base.SceneInit();

		// Buttons stay disabled until the wipe-in finishes.
		SetEnabledButtons(false);
		UpdateOnce += FadeIn;
	}

	public override void SceneDestroy()
	{
		base.SceneDestroy();
		Destroy(gameObject);
	}

	public override string GetPrevSceneName()
	{
		return prevSceneName;
	}

	public override void SetPrevSceneName(string name)
	{
		prevSceneName = name;
	}

	private void FadeIn()
	{
		WipeFader fader = GameObject.Find("WipeFader").GetComponent<WipeFader>();
		fader.FadeIn(OnCompleteFadeIn);
	}

	private void OnCompleteFadeIn()
	{
		SetEnabledButtons(true);
	}

	public void OnBackClick()
	{
		SetEnabledButtons(false);

		SoundPlayer.GetInstance().PlaySe(SoundPlayer.SE_BUTTON);

		WipeFader fader = GameObject.Find("WipeFader").GetComponent<WipeFader>();
		fader.FadeOut(GoBack);
	}

	private void GoBack()
	{
		SceneController.GetInstance().BackScene();
	}
}
