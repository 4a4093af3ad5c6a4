using UnityEngine;

/// <summary>
/// The short effect when a sake item starts in the field: the bottle shows, the sake sound plays
/// and the pot's water fills up. It removes itself when done.
/// </summary>
public class SakeEffect : MonoBehaviour {
	private const float TIME = 2f;

	private GameObject effect;
	private float elapsedTime = 0f;

	public void Setup(int id)
	{
		ItemMasterData item = ItemMaster.GetItem(id);
		effect = (GameObject)Instantiate(Resources.Load("Prefabs/Game/ItemEffect"));
		effect.name = "SakeEffect";
		effect.transform.parent = transform;
		effect.transform.localScale = Vector3.one;
		effect.GetComponent<UISprite>().spriteName = string.Format("game_item_sake_{0:D2}", item.imageIndex);
		SoundPlayer.GetInstance().PlaySe(SoundPlayer.SE_SAKE, false);
	}

	// Update is called once per frame
	void Update()
	{
		elapsedTime += Time.deltaTime;
		// The water goes from empty to full over the effect.
		PotBgController.GetInstance().SetWaterAlpha(elapsedTime / TIME);
		if(elapsedTime >= TIME) {
			DestroyEffect();
		}
	}

	public void DestroyEffect()
	{
		Destroy(effect);
		Destroy(this);
	}
}
