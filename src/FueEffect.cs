using UnityEngine;

/// <summary>
/// The short effect when a fue item starts in the field: the flute shows and the gathering sound
/// plays. It removes itself when done.
/// </summary>
public class FueEffect : MonoBehaviour {
	private const float TIME = 2f;

	private GameObject effect;

	public void Setup(int id)
	{
		ItemMasterData item = ItemMaster.GetItem(id);
		effect = (GameObject)Instantiate(Resources.Load("Prefabs/Game/ItemEffect"));
		effect.name = "FueEffect";
		effect.transform.parent = transform;
		effect.transform.localScale = Vector3.one;
		effect.GetComponent<UISprite>().spriteName = string.Format("game_item_hue_{0:D2}", item.imageIndex);
		SoundPlayer.GetInstance().PlaySe(SoundPlayer.SE_TSUCHINOKO_GATHER, false);
		Invoke("DestroyEffect", TIME);
	}

	public void DestroyEffect()
	{
		Destroy(effect);
		Destroy(this);
	}
}
