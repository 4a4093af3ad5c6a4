/*
 * Pages through a list of tutorial message rows in a dialog, then hides itself and calls a close
 * callback. Open plays the dialog's opening animation with the text hidden. Update waits for it to
 * end, then shows the first page and reveals the character. Each click shows the next page until
 * the list is used up.
 */
using UnityEngine;
using System.Collections.Generic;

public class TutorialWindow : MonoBehaviour {
	[SerializeField]
	private UISpriteAnimation bg;
	[SerializeField]
	private UILabel message;
	[SerializeField]
	private GameObject closeButton;
	[SerializeField]
	private GameObject nextButton;
	[SerializeField]
	private GameObject character;

	public delegate void OnClose();

	private OnClose callback;
	private List<TutorialMessageMasterData> messages;
	/// <summary>
	/// Count of pages already shown, so it also indexes the next message to show.
	/// </summary>
	private int page;
	private bool isPlayBg;

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
		UpdateBgAnimation();
	}

	public void Open(List<TutorialMessageMasterData> messages, OnClose callback)
	{
		this.callback = callback;
		this.messages = messages;
		page = 0;
		gameObject.SetActive(true);
		StartBgAnimation();
	}

	public void OnClick()
	{
		SoundPlayer.GetInstance().PlaySe(SoundPlayer.SE_BUTTON, false);
		// While pages remain, a click advances; the click after the last page closes the window.
		if(page < messages.Count) {
			SetNextWindow();
			return;
		}

		gameObject.SetActive(false);
		if(callback != null) {
			callback.Invoke();
		}
	}

	private void SetNextWindow()
	{
		// On the last page the close button replaces the next button; e.g. with 3 messages, pages
		// 0 and 1 show next and page 2 shows close.
		bool hasNext = page < messages.Count - 1;
		// Each row's text field is a key looked up in the text table.
		message.text = TextMaster.GetText(messages[page].text, null);
		closeButton.SetActive(!hasNext);
		nextButton.SetActive(hasNext);
		page++;
	}

	private void StartBgAnimation()
	{
		message.gameObject.SetActive(false);
		character.SetActive(false);
		closeButton.SetActive(false);
		nextButton.SetActive(false);

		bg.GetComponent<UISprite>().spriteName = "dialog_l_01";
		bg.Play();
		SoundPlayer.GetInstance().PlaySe(SoundPlayer.SE_PAPER, false);
		isPlayBg = true;
	}

	private void UpdateBgAnimation()
	{
		if(!isPlayBg) {
			return;
		}

		// Polled each frame; when the animation stops, the first page is shown and the hidden
		// parts revealed, only once since isPlayBg is then cleared.
		if(!bg.isPlaying) {
			SetNextWindow();
			message.gameObject.SetActive(true);
			character.SetActive(true);
			isPlayBg = false;
		}
	}
}
