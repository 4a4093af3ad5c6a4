using UnityEngine;

/// <summary>
/// Main panel of the settings: BGM and SE volume, 0 to UserData.MAX_VOLUME, applied to the sound
/// player at once. SettingScene saves them when the scene is left.
/// </summary>
public class SettingMain : MonoBehaviour
{
	[SerializeField]
	private UILabel bgmLabel;

	[SerializeField]
	private UILabel seLabel;

	private void OnEnable()
	{
		UpdateLabels();
	}

	public void OnBgmUpClick()
	{
		SetBgmVolume(DataManager.userData.bgmVolume + 1);
	}

	public void OnBgmDownClick()
	{
		SetBgmVolume(DataManager.userData.bgmVolume - 1);
	}

	public void OnSeUpClick()
	{
		SetSeVolume(DataManager.userData.seVolume + 1);
	}

	public void OnSeDownClick()
	{
		SetSeVolume(DataManager.userData.seVolume - 1);
	}

	private void SetBgmVolume(int volume)
	{
		UserData user = DataManager.userData;
		user.bgmVolume = Mathf.Clamp(volume, 0, UserData.MAX_VOLUME);
		SoundPlayer.GetInstance().SetBgmVolume((float)user.bgmVolume / UserData.MAX_VOLUME);
		SoundPlayer.GetInstance().PlaySe(SoundPlayer.SE_BUTTON);
		UpdateLabels();
	}

	// The button sound plays after the change, so the new SE volume is heard at once.
	private void SetSeVolume(int volume)
	{
		UserData user = DataManager.userData;
		user.seVolume = Mathf.Clamp(volume, 0, UserData.MAX_VOLUME);
		SoundPlayer.GetInstance().SetSeVolume((float)user.seVolume / UserData.MAX_VOLUME);
		SoundPlayer.GetInstance().PlaySe(SoundPlayer.SE_BUTTON);
		UpdateLabels();
	}

	private void UpdateLabels()
	{
		bgmLabel.text = DataManager.userData.bgmVolume + "/" + UserData.MAX_VOLUME;
		seLabel.text = DataManager.userData.seVolume + "/" + UserData.MAX_VOLUME;
	}
}
