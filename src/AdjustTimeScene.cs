using UnityEngine;

/// <summary>
/// A scene that runs on the fetched time. When the time manager fetches the time again (on
/// resume) and fails, the communication error opens, and OK tries again.
/// </summary>
public class AdjustTimeScene : BaseGameScene {

	private bool isOpenTimeErrorDialog;

	protected override void Update() {
		base.Update();

		TimeManager.Result result = gm.timeManager.result;
		if (isOpenTimeErrorDialog || !result.isDone || result.error == null) {
			return;
		}
		isOpenTimeErrorDialog = true;
		OpenDialog(Dialog.TYPE.OK, TextMaster.GetText("TEXT_COMMUNICATION_ERROR"), OnCloseTimeErrorDialog);
	}

	private void OnCloseTimeErrorDialog(Dialog.RESULT result) {
		isOpenTimeErrorDialog = false;
		gm.timeManager.StartGetDateTime();
	}
}
