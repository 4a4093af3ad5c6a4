/*
 * Forwards its click to the ShopManager under the scene root, passing the assigned
 * productMasterData.
 */
using UnityEngine;

public class ShopExchangeButton : MonoBehaviour
{
	private ShopManager mShopManager;

	public ProductMasterData productMasterData { get; set; }

	void Awake ()
	{
		mShopManager = transform.root.GetComponentInChildren<ShopManager>();
	}

	public void OnClick()
	{
		mShopManager.OnClickExchange(productMasterData);
	}
}
