/*
 * Runs the settings screen. It fades in with buttons locked, and each in-scene switch fades out,
 * changes which of the main, policy and enquiry panels is active, then fades back in. The legal
 * and enquiry buttons open external URLs looked up in ConstantsMaster instead of switching panels.
 * ChangeMode stores the target in changeMode for OnCompleteFadeOut to read. Leaving saves user
 * data, hides the shared pot background and destroys the scene object.
 */
using UnityEngine;

public class SettingScene : AdjustTimeScene
{
	[SerializeField]
	private SettingMain main;

	[SerializeField]
	private SettingUserPolicy userPolicy;

	[UnityEngine.SerializeField]
	private SettingEnquiry enquiry;

	[UnityEngine.SerializeField]
	private GameObject osusumeButton;

	private enum CHANGE_MODE
	{
		MAIN,
		USER_POLICY,
		PRIVACY_POLICY,
		ACT_ON_SETTLEMENT,
		LICENSE,
		ACT_ON_SPECIFIED_COMMERCIAL_TRANSACTIONS,
		ENQUIRY,
	}

	/// <summary>
	/// Target panel chosen by ChangeMode and read back by OnCompleteFadeOut once the screen is
	/// fully faded out.
	/// </summary>
	private CHANGE_MODE changeMode;

	public override void SceneInit()
	{
		base.SceneInit();

		// Buttons stay disabled until the first fade-in completes, so no click can start a
		// transition mid-fade.
		SetEnabledButtons(false);
		UpdateOnce += FadeIn;

		PotBgController.GetInstance().SetActiveBg(true);
	}

	public override void SceneDestroy()
	{
		base.SceneDestroy();
		// User data is written to storage on every exit from this scene.
		SaveDataManager.SaveUser(DataManager.userData);

		PotBgController.GetInstance().SetActiveBg(false);
		Destroy(gameObject);
	}

	[System.NonSerialized]
	public static string prevSceneName;

	public override string GetPrevSceneName()
	{
		return prevSceneName;
	}

	public override void SetPrevSceneName(string name)
	{
		prevSceneName = name;
	}

	public void GotoMain()
	{
		ChangeMode(CHANGE_MODE.MAIN);
	}

	public void GotoUserPolicy()
	{
		Application.OpenURL(ConstantsMaster.GetValue("URL_USER_POLICY"));
	}

	public void GotoPrivacyPolicy()
	{
		Application.OpenURL(ConstantsMaster.GetValue("URL_PRIVACY_POLICY"));
	}

	public void GotoActOnSettlement()
	{
		Application.OpenURL(ConstantsMaster.GetValue("URL_ACT_ON_SETTLEMENT"));
	}

    public void GotoLicense()
    {
        ChangeMode(CHANGE_MODE.LICENSE);
    }

	public void GotoActOnSpecifiedCommercialTransactions()
	{
		Application.OpenURL(ConstantsMaster.GetValue("URL_ACT_ON_SPECIFIED_COMMERCIAL_TRANSACTIONS"));
	}

	/// <summary>
	/// SetViewTop runs before the panel is activated, so the panel's OnEnable scrolls to the
	/// requested section.
	/// </summary>
	private void GotoUserPolicyImpl(SettingUserPolicy.VIEW_TOP viewTop)
	{
		userPolicy.SetViewTop(viewTop);

		main.gameObject.SetActive(false);
		userPolicy.gameObject.SetActive(true);
		enquiry.gameObject.SetActive(false);
	}

	public void GotoEnquiry()
	{
		Application.OpenURL(ConstantsMaster.GetValue("URL_ENQUIRY"));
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
		// Buttons are locked before the fade so a second tap cannot start another transition;
		// GoBack runs only after the fade-out completes.
		SetEnabledButtons(false);

		SoundPlayer.GetInstance().PlaySe(SoundPlayer.SE_BUTTON);

		WipeFader fader = GameObject.Find ("WipeFader").GetComponent<WipeFader> ();
		fader.FadeOut (GoBack);
	}

	private void GoBack()
	{
		SceneController.GetInstance().BackScene();
	}

	private void ChangeMode(CHANGE_MODE mode)
	{
		SetEnabledButtons(false);

		SoundPlayer.GetInstance().PlaySe(SoundPlayer.SE_BUTTON);

		changeMode = mode;
		WipeFader fader = GameObject.Find ("WipeFader").GetComponent<WipeFader> ();
		fader.FadeOut (OnCompleteFadeOut);
	}

	private void OnCompleteFadeOut()
	{

		switch (changeMode)
		{
			case CHANGE_MODE.MAIN:
				main.gameObject.SetActive (true);
				userPolicy.gameObject.SetActive(false);
				enquiry.gameObject.SetActive (false);
				break;
			case CHANGE_MODE.ENQUIRY:
				main.gameObject.SetActive (false);
				userPolicy.gameObject.SetActive(false);
				enquiry.gameObject.SetActive (true);
				break;
			default:
				// Every remaining mode shows the same scrolling policy panel and differs only in
				// which section is scrolled to the top; USER_POLICY is the fallback.
				SettingUserPolicy.VIEW_TOP viewTop = SettingUserPolicy.VIEW_TOP.USER_POLICY;
				if (changeMode == CHANGE_MODE.USER_POLICY) viewTop = SettingUserPolicy.VIEW_TOP.USER_POLICY;
				if (changeMode == CHANGE_MODE.PRIVACY_POLICY) viewTop = SettingUserPolicy.VIEW_TOP.PRIVACY_POLICY;
				if (changeMode == CHANGE_MODE.ACT_ON_SETTLEMENT) viewTop = SettingUserPolicy.VIEW_TOP.ACT_ON_SETTLEMENT;
				if (changeMode == CHANGE_MODE.LICENSE) viewTop = SettingUserPolicy.VIEW_TOP.LICENSE;
				if (changeMode == CHANGE_MODE.ACT_ON_SPECIFIED_COMMERCIAL_TRANSACTIONS) viewTop = SettingUserPolicy.VIEW_TOP.ACT_ON_SPECIFIED_COMMERCIAL_TRANSACTIONS;
				GotoUserPolicyImpl(viewTop);
				break;
		}
			
		// Every branch ends with a fade-in whose completion re-enables the buttons.
		WipeFader fader = GameObject.Find ("WipeFader").GetComponent<WipeFader> ();
		fader.FadeIn (OnCompleteFadeIn);
	}
}
