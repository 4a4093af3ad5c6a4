/*
 * Forwards its click to the parent ShopManager with this button's GameObject.
 */
using UnityEngine;

public class ShopItemButton : MonoBehaviour
{
	private ShopManager mShopManager;

	void Awake ()
	{
		mShopManager = GetComponentInParent<ShopManager>();
	}

	public void OnClick()
	{
		mShopManager.OnClickItem(gameObject);
	}
}
