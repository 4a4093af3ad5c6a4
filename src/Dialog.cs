using UnityEngine;

/**
 * ダイアログ
 */
public class Dialog : MonoBehaviour {

	/**
	 * ダイアログを閉じるタイミングで呼ばれる
	 */
	public delegate void OnClose(RESULT result);
	
	/** 結果の種類 */
	public enum RESULT {
		
		/** いいえのボタン */
		NO,
		
		/** はいボタン */
		YES,
		
		/** 閉じるボタン */
		CLOSE,

		/** OKボタン */
		OK,
	}

	/** ダイアログの種類 */
	public enum TYPE {
		
		/** 閉じるのみ */
		CLOSE,
		
		/** はい・いいえ */
		YESNO,

		/** OK */
		OK,
	}

	/** メッセージのラベル */
	[SerializeField]
	private UILabel label;

	/** コンテンツ */
	[SerializeField]
	private GameObject contents;

	/** はいボタン */
	[SerializeField]
	private GameObject yesButton;

	/** いいえボタン */
	[SerializeField]
	private GameObject noButton;

	/** OKボタン */
	[SerializeField]
	private GameObject okButton;

	/** 閉じた時に呼ばれるコールバック */
	private OnClose callback;

	/** アニメ */
	private UISpriteAnimation anim;

	/** スプライト */
	private UISprite sprite;

	/** 初期のスプライト名 */
	private string startName;

	/** コンテンツの親のトランスフォーム */
	private Transform contentsParent;

	/** カスタムコンテンツ */
	private GameObject custumContents;

	/** 閉じる時のコールバックフラグ */
	private bool enabledClose;

	/**
	 * 初期化
	 */
	private void Awake() {
		//アニメを取得
		this.anim = this.GetComponentInChildren<UISpriteAnimation>();

		//スプライト
		this.sprite = this.anim.GetComponent<UISprite>();

		//初期のスプライト名
		this.startName = this.sprite.spriteName;
	}

	/**
	 * 初期化
	 */
	private void Start () {	
	}

	/**
	 * 更新
	 */
	private void Update () {
		
		//コンテンツが非アクティブでアニメが終了していたらコンテンツを表示する
		if( this.contents.activeSelf == false && this.anim.isPlaying == false) {
			// Open hides the contents, and they are shown only once the open animation has stopped
			// playing.
			this.contents.SetActive(true);
		}
	}

	/**
	 * ダイアログを開く
	 * @param message メッセージ
	 * @param callback コールバック
	 */
	public void Open(string message, OnClose callback, GameObject custumContents = null) {
		// A null callback gives a close-only dialog and any other callback a yes/no one. Use the
		// TYPE overload for an OK dialog.
		this.Open( callback == null ? TYPE.CLOSE : TYPE.YESNO, message, callback, custumContents);
	}

	/**
	 * ダイアログを開く
	 * @param message メッセージ
	 * @param callback コールバック
	 */
	public void Open(TYPE type, string message, OnClose callback, GameObject custumContents = null) {
		this.callback = callback;

		//メッセージ
		if(this.label != null) {
			this.label.text = message;
		}

		//カスタムコンテンツ
		if( custumContents != null) {

			//カスタムコンテンツ取得
			this.custumContents = custumContents;
			
			//一時保存
			Vector3 pos = custumContents.transform.localPosition;
			
			//親を退避
			this.contentsParent = custumContents.transform.parent;
			
			//親を変更
			custumContents.transform.parent = this.contents.transform;
			
			//ローカル座標を再設定
			custumContents.transform.localPosition = pos;
			
			//アクティブにする
			custumContents.SetActive(true);
		}

		//はいボタンの表示
		if( this.yesButton != null) {
			// With TYPE.CLOSE all three buttons stay hidden, so only Close can dismiss the dialog.
			this.yesButton.SetActive( type == TYPE.YESNO);
		}
		
		//いいえボタンの表示
		if( this.noButton != null) {
			this.noButton.SetActive( type == TYPE.YESNO);
		}

		//OKボタンの表示
		if( this.okButton != null) {
			this.okButton.SetActive( type == TYPE.OK);
		}

		//コンテンツをアクティブにことはアニメ終了後に行う
		this.contents.SetActive(false);

		//ダイアログをアクティブ
		this.gameObject.SetActive(true);

		//最初は閉じるフラグ有効
		this.enabledClose = true;

		//スプライトを初期状態に戻す
		this.sprite.spriteName = this.startName;
		// Resetting the sprite first makes every opening play the animation from its first frame.
		this.anim.Play();

		//効果音
		SoundPlayer.GetInstance().PlaySe((int)SoundPlayer.SE.OPEN_DIALOG);
	}

	/**
	 * 背景以外をタップしても閉じないようにする
	 */
	public void SetEnabledCloseButton( bool b) {
		// Only Close checks this flag, and the yes, no and OK handlers always close. Each Open
		// resets it to true.
		this.enabledClose = b;
	}

	/**
	 * 閉じる
	 */
	private void CloseImpl() {
		this.contents.SetActive(false);
		this.gameObject.SetActive(false);

		//カスタムコンテンツの後始末
		if( this.custumContents != null) {
			this.custumContents.SetActive(false);
			// Custom contents go back, inactive, to the parent they had before Open, and no longer
			// belong to the dialog.
			this.custumContents.transform.parent = this.contentsParent;
			this.custumContents = null;
		}
	}

	/**
	 * 背景とか×をタップして呼ばれる（閉じる命令をはじめに発行）
	 */
	public void Close() {

		//背景以外、×を
		if( !this.enabledClose) {
			//閉じない
			return;
		}

		//効果音
		SoundPlayer.GetInstance().PlaySe((int)SoundPlayer.SE.CANCEL);

		//閉じる
		this.CloseImpl();

		//コールバックを呼ぶ
		if( this.callback != null) {
			// The dialog is already closed here, so the callback can open it again.
			this.callback(RESULT.CLOSE);
		}
	}

	/**
	 * YESボタンが押された
	 */
	public void OnYes() {
		
		//効果音
		SoundPlayer.GetInstance().PlaySe((int)SoundPlayer.SE.CANCEL);
		
		//閉じる
		this.CloseImpl();

		//コールバックを呼ぶ
		if( this.callback != null) {
			this.callback(RESULT.YES);
		}
	}

	/**
	 * NOボタンが押された
	 */
	public void OnNo() {

		//効果音
		SoundPlayer.GetInstance().PlaySe((int)SoundPlayer.SE.CANCEL);

		//閉じる
		this.CloseImpl();

		//コールバックを呼ぶ
		if( this.callback != null) {
			this.callback(RESULT.NO);
		}
	}

	/**
	 * OKボタンが押された
	 */
	public void OnOk() {

		//効果音
		SoundPlayer.GetInstance().PlaySe((int)SoundPlayer.SE.CANCEL);

		//閉じる
		this.CloseImpl();

		//コールバックを呼ぶ
		if( this.callback != null) {
			this.callback(RESULT.OK);
		}
	}
}
