/*
 * Plays the opening movie clip on the overlay stage, then shows the title. On a tap it makes sure
 * the server time is known, offers the tutorial and wipes to the chosen scene. Frame changes in
 * the clip, checked each Update, drive the sound effects, the logo tween and the switch from the
 * OPENING state to TITLE. Taps arrive through UICamera.fallThrough, which is set while this object
 * is enabled.
 */
using UnityEngine;
using pumpkin.display;

public class TitleScene : BaseGameScene {
	private const int STAGE_WIDTH = 640;
	private const int STAGE_HEIGHT = 960;
	private const float TITLE_Y = 280; 

	public enum STATE {
		OPENING,
		TITLE
	}

	[SerializeField] private UISprite titleLogo;
	[SerializeField] private UISprite start;
	[SerializeField] private UISprite copyright;

	private STATE	state;
	private string	nextScene;

	public override void SceneInit() {
		base.SceneInit();
		nextScene = "GameScene";
		start.gameObject.SetActive(false);
		copyright.gameObject.SetActive(false);
		SoundPlayer.GetInstance().PlayBgm(SoundPlayer.BGM_TITLE);

		StartOpening();

		string prevScene = SceneController.GetInstance().GetPrevSceneName();
		// Unless the previous scene is CiScene, the opening jumps straight to the title frames.
		if (prevScene != "CiScene") {
			GotoTitle();
		}

	}
	
	public override void SceneDestroy() {
		base.SceneDestroy();
		SoundPlayer.GetInstance().StopBgm();

		DestroyOpening();	

		Destroy(gameObject);
	}

	protected override void Update() {
		UpdateOpening();
	}

	private void OnEnable() {
		UICamera.fallThrough = gameObject;
	}

	private void OnDisable() {
		UICamera.fallThrough = null;
	}

	// 画面タップしたとき
	private void OnClick() {
		// During the opening, a tap skips ahead only for returning users; in the title state it
		// starts the time and tutorial checks.
		if (user.isNotFirst == true && state == STATE.OPENING) {
			GotoTitle();
		}else if (state == STATE.TITLE) {
			SoundPlayer.GetInstance().PlaySe(SoundPlayer.SE_BUTTON, false);
			CheckTime();
		}
	}

	// 次の画面へ
	private void GotoNext() {
		titleLogo.gameObject.SetActive(false);
		start.gameObject.SetActive(false);
		copyright.gameObject.SetActive(false);
		UICamera.fallThrough = null;
		SceneController.GetInstance().ChangeScene(nextScene);
	}

	// チュートリアルプレイするか確認
	private void CheckTutorial() {
		// 初回のときはあいさつを出す
		bool result = !(user.isNotFirst == true && user.tutorialStep == TutorialController.STEP_FINISHED);
		// The result is computed before this update: a first-time user, or one whose step is not
		// STEP_FINISHED, is asked about the tutorial. A first-time user is then saved as seen,
		// with step 0.
		if (user.isNotFirst == false) {
			user.isNotFirst = true;
			user.tutorialStep = 0;
			SaveDataManager.SaveUser(user);
		}

		if (result == true) {
			OpenDialog(Dialog.TYPE.YESNO, TextMaster.GetText("TEXT_TUTORIAL_START_DIALOG"), OnDialogClose);
		}else {
			FadeOut();
		}
	}

	private void OnDialogClose(Dialog.RESULT result) {
		if (result == Dialog.RESULT.YES) {
			TutorialController.GetInstance().InitStep(user.tutorialStep);
			nextScene = TutorialController.GetInstance().GetStartSceneName();
			gm.ga.analytics.TrackEvent("EVT_TUTORIAL",  string.Empty, "START", 0);
		}else {
			nextScene = "MapScene";
		}
		// StartTutorial is called whether or not the player chose the tutorial.
		TutorialController.GetInstance().StartTutorial();
		FadeOut();
	}

	// 時間を取得する
	private void CheckTime() {
		if (gm.timeManager.isGetDateTime == true) {
			CheckTutorial();
		}else {
			gm.timeManager.StartGetDateTime(OnGetTimeComplete);
		}
	}

	private void OnGetTimeComplete(TimeManager.Result result) {
		if (result.error == null) {
			CheckTutorial();
			return;
		}
		OpenDialog(Dialog.TYPE.OK, TextMaster.GetText("TEXT_COMMUNICATION_ERROR"));
	}

	// タイトル画像を表示する
	private void StartOpening() {
		state = STATE.OPENING;
		titleLogo.gameObject.SetActive(false);

		GameUtil.SetCameraDepth(-1);

		stage = MovieClipOverlayCameraBehaviour.instance.stage;
		// The clip is scaled to the screen height and centred horizontally; on a 1080x1920 screen
		// the scale is 2 and x is (1080-1280)/2 = -100.
		float scale = Screen.height / (float)STAGE_HEIGHT;

		mc = new MovieClip("swf/opening.swf:mc_opening");
		stage.addChild(mc);
		mc.scaleX = scale;
		mc.scaleY = scale;
		mc.x = (Screen.width - STAGE_WIDTH * scale) / 2;

		prevFrame = mc.currentFrame;
	}

	private MovieClip mc;
	private pumpkin.display.Stage stage;
	private int prevFrame;

	private void UpdateOpening() {
		// Frame events run only once per frame change, because the clip can stay on one frame for
		// several Updates.
		if (prevFrame == mc.currentFrame) return;

		// 効果音のため
		if (mc.currentFrame == 26) SoundPlayer.GetInstance().PlaySe(SoundPlayer.SE_TSUCHINOKO_MARK, false);
		if (mc.currentFrame == 85) SoundPlayer.GetInstance().PlaySe(SoundPlayer.SE_TSUCHINOKO_MARK, false);
		if (mc.currentFrame == 134) SoundPlayer.GetInstance().PlaySe(SoundPlayer.SE_TSUCHINOKO_MARK, false);
		if (mc.currentFrame == 196) SoundPlayer.GetInstance().PlaySe(SoundPlayer.SE_TSUCHINOKO_STARTLE, false);

		if (mc.currentFrame == 303) {
			StartTitleAnimation();
		}

		if (mc.currentFrame == 312) {
			state = STATE.TITLE;
			SetVisibleTitle();
		}

		if (mc.currentFrame == mc.totalFrames) {
			// After the last frame, playback loops from 313, just past the frame that switches to
			// TITLE.
			mc.gotoAndPlay(313);
		}

		prevFrame = mc.currentFrame;
	}

	// フレームを開放する
	private void DestroyOpening() {
		stage.removeChild(mc);
		GameUtil.SetCameraDepth(10);
	}

	// タイトル画面へ
	// 画像スキップのみ
	private void GotoTitle() {
		if (mc != null) {
			// Jumping to 311 skips the logo tween at frame 303 but still passes frame 312, which
			// sets the TITLE state and shows the title.
			mc.gotoAndPlay(311);
		}
	}

	// タイトルロゴを表示する
	private void StartTitleAnimation() {
		titleLogo.gameObject.SetActive(true);

		// アニメーション
		float duration = 0.375f;
		Vector3 from = titleLogo.transform.localPosition;
		Vector3 to = from;
		// The logo starts 70 units higher and fully transparent, then tweens back to its placed
		// position and colour over 0.375 s.
		from.y += 70;
		titleLogo.transform.localPosition = from;
		TweenPosition.Begin(titleLogo.gameObject, duration, to);

		Color cFrom = titleLogo.color;
		Color cTo = cFrom;
		cFrom.a = 0.0f;
		titleLogo.color = cFrom;
		TweenColor.Begin(titleLogo.gameObject, duration, cTo);
	}

	// タイトルを表示する
	private void SetVisibleTitle() {
		titleLogo.gameObject.SetActive(true);
		start.gameObject.SetActive(true);
		copyright.gameObject.SetActive(true);
		
		// 位置戻す
		Vector3 position = titleLogo.transform.localPosition;
		// Position and alpha are forced to their final values, which covers the case where the
		// tween at frame 303 was skipped.
		position.y = TITLE_Y;
		titleLogo.transform.localPosition = position;

		Color color = titleLogo.color;
		color.a = 1;
		titleLogo.color = color;
	}

	// フェードアウトして次のシーンへ
	private void FadeOut() {
		titleLogo.gameObject.SetActive(false);
		start.gameObject.SetActive(false);
		copyright.gameObject.SetActive(false);
		// Clearing fallThrough stops further taps from reaching OnClick while the wipe runs;
		// GotoNext changes the scene when the wipe ends.
		UICamera.fallThrough = null;
		WipeFader wf = GameObject.Find("WipeFader").GetComponent<WipeFader>();
		wf.FadeOut(GotoNext);
	}
}
