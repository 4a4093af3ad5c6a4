/*
 * Logo sequence: logo1 fades in, holds, and fades out, then logo2 does the same, and the scene
 * moves to TitleScene. Each step starts the next one through the tween's finish callback or a
 * one-second Invoke. The state field records which logo is showing, so a click skips ahead only
 * during the second logo. User data is loaded while the first logo holds.
 */
using UnityEngine;

public class CiScene : BaseGameScene {

    public enum STATE{
        LOGO1,
        LOGO2
    }

	[SerializeField] private UI2DSprite logo1;
	[SerializeField] private UI2DSprite logo2;

    private STATE state;

	public override void SceneInit(){
		base.SceneInit();

		UpdateOnce += StartFadeIn1;
	}

	public override void SceneDestroy(){
		base.SceneDestroy();
		Destroy (gameObject);
	}

	void OnEnable(){
		// Makes this object NGUI's fall-through target, so clicks that no widget handles reach
		// OnClick; OnDisable clears it again.
		UICamera.fallThrough = gameObject;
	}

	void OnDisable(){
		UICamera.fallThrough = null;
	}


    void OnClick(){
		if (this.state == STATE.LOGO2) {
			SceneController.GetInstance ().ChangeScene ("TitleScene", false, false);
		}
	}



	void Load(){
		DataManager.InitUserData ();
	}

	private void StartFadeIn1(){
        this.state = STATE.LOGO1;
		this.logo1.gameObject.SetActive (true);
		this.logo2.gameObject.SetActive (false);
		var color = this.logo1.color;
		// TweenAlpha.Begin tweens from the current alpha, so setting it to zero first makes the
		// fade start from invisible.
		color.a = 0.0f;
		this.logo1.color = color;
		TweenAlpha.Begin (this.logo1.gameObject, 0.6f, 1.0f);
		this.logo1.GetComponent<TweenAlpha> ().delay = 0.5f;
		this.logo1.GetComponent<TweenAlpha> ().SetOnFinished (OnCompleteFadeIn1);
	}

	private void OnCompleteFadeIn1(){
		Invoke ("StartFadeOut1", 1.0f);
		Load ();
	}

	private void StartFadeOut1(){
		var color = this.logo1.color;
		color.a = 1.0f;
		this.logo1.color = color;
		TweenAlpha.Begin (this.logo1.gameObject, 0.6f, 0.0f);
		// SetOnFinished replaces the earlier callback, so OnCompleteFadeIn1 does not run again
		// when this fade ends.
		this.logo1.GetComponent<TweenAlpha> ().SetOnFinished (StartFadeIn2);
	}

	private void StartFadeIn2(){
        this.state = STATE.LOGO2;
		this.logo1.gameObject.SetActive (false);
		this.logo2.gameObject.SetActive (true);
		var color = this.logo2.color;
		color.a = 0.0f;
		this.logo2.color = color;
		TweenAlpha.Begin (this.logo2.gameObject, 0.6f, 1.0f);
		this.logo2.GetComponent<TweenAlpha> ().SetOnFinished (OnCompleteFadeIn2);
	}

	private void OnCompleteFadeIn2(){
		Invoke ("StartFadeOut2", 1.0f);
	}

	private void StartFadeOut2(){
		var color = this.logo2.color;
		color.a = 1.0f;
		this.logo2.color = color;
		TweenAlpha.Begin (this.logo2.gameObject, 0.6f, 0.0f);
		this.logo2.GetComponent<TweenAlpha> ().SetOnFinished (OnCompleteFade);
	}

	private void OnCompleteFade(){
        SceneController.GetInstance().ChangeScene("TitleScene", false, false);

	}
}
