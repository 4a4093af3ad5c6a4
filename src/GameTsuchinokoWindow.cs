using UnityEngine;

/// <summary>
/// The capture window: the creature's picture, name and stars, and how many have been caught.
/// </summary>
public class GameTsuchinokoWindow : MonoBehaviour {

	[SerializeField] private UI2DSprite image;
	[SerializeField] private UISprite nameSprite;
	[SerializeField] private UISprite star;
	[SerializeField] private UILabel count;

	private TsuchinokoMasterData data;

	public void Setup(TsuchinokoMasterData data) {
		this.data = data;
		image.sprite2D = GameUtil.LoadTsuchinoko(data.id);
		nameSprite.spriteName = GameUtil.GetTsuchinokoNameSpriteName(data.id);
		star.spriteName = GameUtil.GetTsuchinokoStarSpriteName(data.type);
		count.text = UserData.GetTsuchinokoCount(data.id).ToString();
		// The field turns its buttons off, this window's among them, just before it opens.
		foreach (UIButton button in GetComponentsInChildren<UIButton>(true)) {
			button.isEnabled = true;
		}
	}

	public void OnTwitterClick() {
		SoundPlayer.GetInstance().PlaySe(SoundPlayer.SE_BUTTON, false);
		SnsUtil.OpenTwitter(GameUtil.GetSnsMessage(data), image.sprite2D.texture, data.id);
	}

	public void OnLineClick() {
		SoundPlayer.GetInstance().PlaySe(SoundPlayer.SE_BUTTON, false);
		SnsUtil.OpenLine(GameUtil.GetSnsMessage(data));
	}

	public void OnFacebookClick() {
		SoundPlayer.GetInstance().PlaySe(SoundPlayer.SE_BUTTON, false);
		SnsUtil.OpenFacebook(GameUtil.GetSnsMessage(data));
	}
}
