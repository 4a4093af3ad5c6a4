/*
 * Buys one omanjyu pack from the store. While filling a purchase list, ShopManager calls Setup and
 * sets productId. A click then either warns that the pack exceeds the remaining allowance or calls
 * StoreController.Buy, and on success the pack's count is added to the saved omanjyu total.
 */
using UnityEngine;

public class ShopPurchaseButton : MonoBehaviour {
	private StoreController mStoreController;
	private	ShopManager shopManager;
	private InAppMasterData data;
	
	private void Awake() {
		mStoreController = GameObject.Find("StoreManager").GetComponent<StoreController>();
	}

	public void OnClick() {
		Debug.Log("OnClick ()");
		SoundPlayer.GetInstance().PlaySe(SoundPlayer.SE_BUTTON, false);
		// When the pack's count is more than GameUtil.GetRestOmanjyu returns, the list is closed,
		// a warning is shown, and GoBackList reopens the list once the warning closes.
		if (IsOver()) {
			transform.root.Find("Dialog/DialogL").GetComponent<Dialog>().Close();
			shopManager.SetEnabledButtons(false);
			shopManager.OpenDialog(Dialog.TYPE.OK, TextMaster.GetText("TEXT_SHOP_OVER_OMANJYU"), OnCloseDialog);
			return;
		}
		mStoreController.Buy(productId, OnSuccess);
	}
	
	private void OnSuccess(StoreManager.Result result) {
		if (result.error != null) {
			shopManager.OpenDialog(Dialog.TYPE.OK, TextMaster.GetText("TEXT_COMMUNICATION_ERROR"));
			return;
		}
		Debug.Log("Success " + data.id);
		Consume();
	}

	public void Setup(ShopManager shopManager, InAppMasterData data) {
		this.data = data;
		this.shopManager = shopManager;
	}

	private void Consume() {
		UserItemData userItemData = UserData.GetOmanjyuItem();
		userItemData.num += data.num;
		SaveDataManager.SaveUser(DataManager.userData);
		shopManager.UpdateHeader();
		TrackOmanjyuEvent();
	}
	
	/// <summary>
	/// The store entry id passed to Buy; ShopManager sets it from the master data's entryId.
	/// </summary>
	public string productId {
		get;
		set;
	}

	private bool IsOver() {
		return data.num > GameUtil.GetRestOmanjyu();
	}
	
	private void OnCloseDialog(Dialog.RESULT result) {
		shopManager.GoBackList();
	}
	
	private void TrackOmanjyuEvent() {
		CGoogleAnalytics ga = GameObject.Find("/GoogleAnalyticsManager").GetComponent<CGoogleAnalytics>();
		ga.analytics.TrackEvent("EVT_OMANJYU", data.id, "PAY", data.num);
	}
}
