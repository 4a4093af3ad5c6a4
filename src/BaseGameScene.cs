using UnityEngine;

/// <summary>
/// Base of the game's scenes: the managers and player data they use, the dialogs under UI Root,
/// button locking and the exit question.
/// </summary>
public class BaseGameScene : BaseScene {

	public GameManager gm;
	public UserData user;
	public TutorialController tc;
	public bool isTutorial;
	protected bool isOpenExitDialog;

	public override void SceneInit() {
		base.SceneInit();

		// Scenes live under the NGUI root, as the door does, so transform.root reaches the dialogs.
		GameObject uiRoot = GameObject.Find("UI Root");
		transform.parent = uiRoot.transform;
		transform.localScale = Vector3.one;

		gm = GameObject.Find("Main").GetComponent<GameManager>();
		user = DataManager.userData;
		tc = TutorialController.GetInstance();
		isTutorial = tc != null && tc.IsRunning();
	}

	protected PrefectureInfo GetCurrentPrefectureInfo() {
		return UserData.GetCurrentPrefectureInfo();
	}

	/// <summary>
	/// Turns every button of the scene on or off.
	/// </summary>
	public void SetEnabledButtons(bool b) {
		foreach (UIButton button in GetComponentsInChildren<UIButton>()) {
			button.isEnabled = b;
		}
	}

	private Dialog GetDialog(string name) {
		return transform.root.Find("Dialog/" + name).GetComponent<Dialog>();
	}

	public Dialog OpenDialog(Dialog.TYPE type, string message, Dialog.OnClose callback = null, GameObject contents = null) {
		Dialog dialog = GetDialog("DialogS");
		dialog.Open(type, message, callback, contents);
		return dialog;
	}

	public Dialog OpenDialog(string message, Dialog.OnClose callback, GameObject contents = null) {
		Dialog dialog = GetDialog("DialogS");
		dialog.Open(message, callback, contents);
		return dialog;
	}

	public Dialog OpenDialogM(GameObject contents, Dialog.OnClose callback) {
		Dialog dialog = GetDialog("DialogM");
		dialog.Open(Dialog.TYPE.CLOSE, null, callback, contents);
		return dialog;
	}

	public Dialog OpenDialogL(GameObject contents, Dialog.OnClose callback) {
		Dialog dialog = GetDialog("DialogL");
		dialog.Open(Dialog.TYPE.CLOSE, null, callback, contents);
		return dialog;
	}

	/// <summary>
	/// Asks whether to quit; yes shows the interstitial and quits.
	/// </summary>
	protected void ExitApp() {
		isOpenExitDialog = true;
		OpenDialog(Dialog.TYPE.YESNO, TextMaster.GetText("TEXT_EXIT_DIALOG"), OnCloseExitDialog);
	}

	private void OnCloseExitDialog(Dialog.RESULT result) {
		isOpenExitDialog = false;
		if (result != Dialog.RESULT.YES) {
			return;
		}
		GameObject.Find("AdMobManager").GetComponent<AdMobManager>().ShowInterstitial(true);
		Application.Quit();
	}
}
