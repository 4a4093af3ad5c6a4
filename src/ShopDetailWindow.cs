/*
 * Shows the confirmation window for one product paid for in omanjyu and carries out the exchange
 * on Yes. SetWindow must run first, because it caches the parent ShopManager and the product that
 * OnYesClick, Exchange and the sprite helpers read. On Yes, the large dialog closes and a small
 * dialog reports one of three outcomes: too few omanjyu, a ticket limit overrun, or success after
 * Exchange updates counts, saves and sends an analytics event.
 */
using UnityEngine;

public class ShopDetailWindow : MonoBehaviour
{
	[SerializeField]
	private UISprite iconSprite;

	[SerializeField]
	private UISprite nameSprite;

	[SerializeField]
	private UILabel description;

	[SerializeField]
	private DigitGrid numGrid;

	[SerializeField]
	private DigitGrid requiredGrid;

	private ShopManager shopManager;
	private ProductMasterData data;

	public void SetWindow(ProductMasterData data)
	{
		shopManager = GetComponentInParent<ShopManager>();

		this.data = data;

		ItemMasterData itemMasterData = ItemMaster.GetItem(data.itemId);

		description.text = TextMaster.GetText(data.description, null);

		iconSprite.spriteName = GetImageSpriteName ("shop_s_itemimg_");
		nameSprite.spriteName = "shop_s_itemname_ticket_01";
		// Tickets keep a fixed name sprite; other item types get one built from the product type
		// and image index.
		if (itemMasterData.type != (int)ItemMaster.Type.TICKET) {
			nameSprite.spriteName = GetImageSpriteName ("shop_s_itemname_");
		}

		// Shows how many of the item the user already owns, next to the omanjyu price.
		numGrid.SetNum(UserData.GetItem(data.itemId).num);

		requiredGrid.SetNum(data.omanjyu);
	}

	public void OnYesClick()
	{
		if (shopManager.IsTutorial()) {
			transform.root.Find ("Dialog/DialogL").GetComponent<Dialog>().SetEnabledCloseButton (true);
			shopManager.StartTutorial2 ();
		}

		SoundPlayer.GetInstance().PlaySe(SoundPlayer.SE_BUTTON);
		transform.root.Find("Dialog/DialogL").GetComponent<Dialog>().Close();
		shopManager.SetEnabledButtons(false);

		UserItemData omanjyuData = UserData.GetOmanjyuItem();

		Dialog dialog = transform.root.Find("Dialog/DialogS").GetComponent<Dialog>();

		if (shopManager.IsTutorial ()) {
			TutorialController tutorialController = TutorialController.GetInstance ();
			tutorialController.SetArrowParent (dialog.transform);
			tutorialController.SetArrowPosition (TutorialController.POSITION_SHOP3);
		}

		// The balance is checked before the ticket limit, so a short balance shows the failure
		// dialog, whose Yes leads to the omanjyu list.
		if(omanjyuData.num < data.omanjyu) {
			dialog.Open(Dialog.TYPE.YESNO, TextMaster.GetText("TEXT_SHOP_EXCHANGE_FAILURE", null), OnClose);
		} else if(IsOver()) {
			dialog.Open(Dialog.TYPE.OK, TextMaster.GetText("TEXT_SHOP_OVER_TICKET", null), OnCloseBack);
		} else {
			Exchange();
			dialog.Open(Dialog.TYPE.CLOSE, TextMaster.GetText("TEXT_SHOP_EXCHANGE_SUCCESS", null), OnClose);
		}
	}

	public void OnNoClick()
	{
		if (shopManager.IsTutorial ()) {
			return;
		}

		SoundPlayer.GetInstance().PlaySe(SoundPlayer.SE_BUTTON);
		transform.root.Find("Dialog/DialogL").GetComponent<Dialog>().Close();
		shopManager.GoBackList();
	}

	private string GetImageSpriteName(string s)
	{
		if(data.type == (int)ProductMaster.TYPE.SAKE) {
			s += "sake";
		}
		if(data.type == (int)ProductMaster.TYPE.OTHER) {
			s += "hue";
		}
		if(data.type == (int)ProductMaster.TYPE.TICKET) {
			s += "ticket";
		}
		// D2 pads the index to two digits: a sake product with imageIndex 3 gives
		// shop_s_itemimg_sake_03.
		s += string.Format("_{0:D2}", data.imageIndex);
		return s;
	}

	private void OnClose(Dialog.RESULT result)
	{
		if(result == Dialog.RESULT.YES) {
			shopManager.SetEnabledButtons(false);
			shopManager.GotoOmanjyuList();
		} else {
			shopManager.GoBackList();
		}
	}

	private void OnCloseBack(Dialog.RESULT result)
	{
		shopManager.GoBackList();
	}

	private void Exchange()
	{
		UserItemData omanjyuData = UserData.GetOmanjyuItem();
		// Adds data.num of the item and deducts the price, so 10 omanjyu and a price of 3 leave 7.
		// The result is saved at once.
		UserData.GetItem(data.itemId).num += data.num;
		omanjyuData.num -= data.omanjyu;

		SaveDataManager.SaveUser (DataManager.userData);

		shopManager.UpdateHeader();

		TrackExchangeEvent ();
	}

	private bool IsOver()
	{
		if(data.type != (int)ProductMaster.TYPE.TICKET) {
			return false;
		}

		// Only tickets have a limit: 3 tickets count as over when GameUtil.GetRestTicket returns
		// 2.
		return data.num > GameUtil.GetRestTicket();
	}

	private void TrackExchangeEvent()
	{
		// Analyticsのイベント
		CGoogleAnalytics googleAnalytics = GameObject.Find ("/GoogleAnalyticsManager").GetComponent<CGoogleAnalytics> ();
		googleAnalytics.analytics.TrackEvent("EVT_PRODUCT", "" + data.id, "EXCHANGE", data.omanjyu);
	}
}
