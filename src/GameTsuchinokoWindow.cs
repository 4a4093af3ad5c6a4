using UnityEngine;

/// <summary>
/// The capture window: the creature's picture, name and stars, and how many have been caught.
/// </summary>
public class GameTsuchinokoWindow : MonoBehaviour {

	[SerializeField] private UI2DSprite image;
	[SerializeField] private UISprite nameSprite;
	[SerializeField] private UISprite star;
	[SerializeField] private UILabel count;

	public void Setup(TsuchinokoMasterData data) {
		image.sprite2D = GameUtil.LoadTsuchinoko(data.id);
		nameSprite.spriteName = GameUtil.GetTsuchinokoNameSpriteName(data.id);
		star.spriteName = GameUtil.GetTsuchinokoStarSpriteName(data.type);
		count.text = UserData.GetTsuchinokoCount(data.id).ToString();
	}
}
