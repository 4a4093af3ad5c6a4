/*
 * Drives the shop screen: a door transition opens it, then the player picks a category that fills
 * a shared set of item windows inside the large dialog, either from store prices fetched through
 * StoreController (purchases) or from the product master (exchanges). The item windows are
 * collected once in Awake and reused by every list, filled from the top and hidden when unused.
 * Opening or closing a list dialog goes through OnCloseDialog, which turns the scene buttons back
 * on. In tutorial mode the handlers first check the tutorial step and ignore any click other than
 * the one the arrow points at.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

[RequireComponent(typeof(BaseGameScene))]
public class ShopManager : MonoBehaviour {
	private const string BUY_CONSUME_SPRITE_NAME = "shop_s_listnum_0";
	/// <summary>
	/// Spacing for the consume number; purchase lists also reuse it for the unit spacing, while
	/// exchange lists use 24.
	/// </summary>
	private const int CONSUME_NUMBER_SPACE = 17;
	[SerializeField] private GameObject	list;
	[SerializeField] private ShopDetailWindow detail;
	[SerializeField] private UISprite plateNameSprite;
	[SerializeField] private UIScrollView listScrollView;
	[SerializeField] private DigitGrid omanjyuNum;
	[SerializeField] private DigitGrid ticketNum;
	[SerializeField] private UILabel message;
	[SerializeField] private UIButton backButton;
	
	private BaseGameScene mBaseScene;
	private ShopItemWindow[] mItemWindows;
	private DoorController mDoorController;
	private StoreController mStoreController;
	private string currentListName;
	private List<StoreManager.ItemInfo> itemInfos;
	/// <summary>
	/// Static, so it outlives this component and records that the shop was already shown during the
	/// current run; it decides which clerk message is picked.
	/// </summary>
	static private bool isVisited = false;

	private void Awake() {
		mBaseScene = GetComponent<BaseGameScene>();
		mItemWindows = list.GetComponentsInChildren<ShopItemWindow>(true);
		// Windows are sorted by world height, highest first, so index 0 is the topmost window and
		// every list fills from the top down.
		mItemWindows = mItemWindows.OrderByDescending(itemWindow => itemWindow.transform.position.y).ToArray();
		mDoorController = GameObject.Find("UI Root").GetComponentInChildren<DoorController>();
		mStoreController = GameObject.Find("StoreManager").GetComponent<StoreController>();
		// Buttons stay disabled until the door has opened; outside the tutorial, OpenDoor turns
		// them on.
		SetEnabledButtons(false);
		UpdateHeader();
		SetClerkMessage();
	}

	private void Start() {
		// The door opens from the scene's UpdateOnce event, not directly in Start.
		mBaseScene.UpdateOnce += OpenDoor;
	}

	private void OpenDoor() {
		mDoorController.Open(0.5f, null);
		if (mBaseScene.isTutorial == true) {
			// Invoke calls StartTutorial by name, so renaming it breaks this line; the 0.5 s delay
			// matches the door's opening time. Buttons are not enabled on this path.
			Invoke("StartTutorial", 0.5f);
		}else {
			SetEnabledButtons(true);
		}
	}

	// 戻るボタンを押したとき
	public void OnBackClick() {
		if (mBaseScene.isTutorial == true) {
			mBaseScene.tc.ResetArrow();
		}
		SoundPlayer.GetInstance().PlaySe(SoundPlayer.SE_BUTTON, false);
		SetEnabledButtons(false);
		mDoorController.Close(0.5f, GotoBack);
	}

	// おまんじゅう・たてぶえ・おさけ・りょこうけんを押したとき
	public void OnClickItem(GameObject itemButton) {
		if (mBaseScene.isTutorial == true) {
			// In the tutorial, only the tatebue category opens before step SHOP2, and at SHOP2
			// every category click is ignored.
			if (mBaseScene.tc.GetStep() != TutorialMessageMasterData.STEP_SHOP2) {
				if (itemButton.name != "tatebue") { 
					return;
				}
			} else {
				return;
			}
		}
		SoundPlayer.GetInstance().PlaySe(SoundPlayer.SE_BUTTON, false);
		SetEnabledButtons(false);
		SetList(itemButton.name);
		Dialog dialog = mBaseScene.OpenDialogL(list, OnCloseDialog);
		if (mBaseScene.isTutorial == true) {
			mBaseScene.tc.SetArrowParent(list.transform);
			mBaseScene.tc.SetArrowPosition(TutorialController.POSITION_SHOP2);
			// Scrolling and the close button are locked so the player has to follow the arrow.
			listScrollView.enabled = false;
			dialog.SetEnabledCloseButton(false);
		}
	}

	// 交換
	public void OnClickExchange(ProductMasterData productMasterData) {
		if (mBaseScene.isTutorial == true) {
			if (mBaseScene.tc.GetStep() != TutorialMessageMasterData.STEP_SHOP2) {
				// Before step SHOP2, only the tutorial product can be exchanged; at SHOP2 every
				// exchange click is ignored.
				if (productMasterData.id != TutorialController.TUTORIAL_PRODUCT_ID) { 
					return;
				}
				mBaseScene.tc.ResetArrow();
				// The list dialog's close button was locked when the list opened, so it is
				// unlocked before that dialog is closed.
				transform.root.Find("Dialog/DialogL").GetComponent<Dialog>().SetEnabledCloseButton(true);
			}else {
				return;
			}
		}
		SoundPlayer.GetInstance().PlaySe(SoundPlayer.SE_BUTTON, false);
		// The list dialog is closed so the detail window can take its place in the large dialog.
		transform.root.Find("Dialog/DialogL").GetComponent<Dialog>().Close();
		detail.SetWindow(productMasterData);
		Dialog dialog = mBaseScene.OpenDialogL(detail.gameObject, OnCloseDialog);
		if (mBaseScene.isTutorial == true) {
			dialog.SetEnabledCloseButton(false);
			mBaseScene.tc.SetArrowRotation(-90);
			mBaseScene.tc.SetArrowParent(detail.gameObject.transform);
			mBaseScene.tc.SetVisibleArrow(true);
			mBaseScene.tc.SetArrowPosition(TutorialController.POSITION_SHOP3);
		}
		SetEnabledButtons(false);
	}
	
	// ダイアログが閉じたとき
	public void OnCloseDialog(Dialog.RESULT result) {
		if (mBaseScene.isTutorial == true) {
			// In the tutorial, closing a dialog before step SHOP2 leaves the buttons disabled; at
			// SHOP2 the arrow moves to the back button.
			if (mBaseScene.tc.GetStep() != TutorialMessageMasterData.STEP_SHOP2) {
				return;
			}
			mBaseScene.tc.ResetArrow();
			mBaseScene.tc.SetArrowParent(backButton.transform);
			mBaseScene.tc.SetVisibleArrow(true);
			mBaseScene.tc.SetArrowPosition(TutorialController.POSITION_SHOP6);
		}
		SetEnabledButtons(true);
	}

	public void SetEnabledButtons(bool b) {
		mBaseScene.SetEnabledButtons(b);
	}

	/// <summary>
	/// Reopens whichever list was shown last, for example after the purchase warning dialog closes.
	/// </summary>
	public void GoBackList() {
		SetEnabledButtons(false);
		SetList(currentListName);
		mBaseScene.OpenDialogL(list, OnCloseDialog);
		if (mBaseScene.isTutorial == true) {
			mBaseScene.tc.SetArrowParent(list.transform);
			mBaseScene.tc.SetArrowPosition(TutorialController.POSITION_SHOP5);
			listScrollView.enabled = false;
		}
	}

	// おまんじゅう一覧を開く
	public void GotoOmanjyuList() {
		SetList("omanjyuu");
		mBaseScene.OpenDialogL(list, OnCloseDialog);
	}
	
	private void GotoBack() {
		if (mBaseScene.isTutorial == true) {
			mBaseScene.tc.ResetArrow();
		}
		SceneController.GetInstance().BackScene(false);
	}

	private void SetList(string name) {
		// Both calls return the scroll view to drag amount (0,0), so a new list starts at its top;
		// only the second call passes true as the last argument.
		listScrollView.SetDragAmount(0, 0, false);
		listScrollView.SetDragAmount(0, 0, true);
		switch (name) {
		case "omanjyuu":
			// Store prices arrive asynchronously, so the windows are hidden now and filled later
			// in OnGetItemList.
			GetPrice();
			break;
		case "tatebue":
			SetExchangeList((int)ProductMaster.TYPE.OTHER, "shop_s_category_hue",	"shop_s_listthum_hue_0",	"shop_s_listname_hue_0");
			break;
		case "osake":
			SetExchangeList((int)ProductMaster.TYPE.SAKE, "shop_s_category_osake", "shop_s_listthum_sake_0",	"shop_s_listname_sake_0");
			break;
		case "ryokouken":
			SetExchangeList((int)ProductMaster.TYPE.TICKET, "shop_s_category_ticket","shop_s_listthum_ticket_0","shop_s_listname_ticket_0");
			break;
		}
		// Stored even when the name matches no case, so GoBackList replays exactly the same name.
		currentListName = name;
	}

	private void SetOmanjyuuList() {
		// Prices come as strings and are sorted as integers, cheapest first.
		List<StoreManager.ItemInfo> sortItemInfos = itemInfos.OrderBy(i => StringUtil.ToInt(i.price)).ToList();

		int i = 0;
		foreach (StoreManager.ItemInfo itemInfo in sortItemInfos) {
			InAppMasterData data = InAppMaster.GetData(itemInfo.productId);
			// A store item with no InAppMaster entry is skipped and uses no window.
			if (data == null) continue;
			
			ShopItemWindow.Info info = new ShopItemWindow.Info();
			info.iconSpriteName				= "shop_s_listthum_manjyuu_0" + data.id;
			info.buttonOffSpriteName		= "button_shop_buy_off";
			info.buttonOnSpriteName			= "button_shop_buy_on";
			info.buttonScriptName			= "ShopPurchaseButton";
			info.titleSpriteName			= "shop_s_listname_manjyuu";
			info.number						= data.num;
			info.numberSpriteName	 		= "shop_s_listname_manjyuu_num_0";
			info.unitSpriteName		 		= "shop_s_listname_manjyuu_txt_ko";
			info.explainSpriteName	 		= "shop_s_listtxt_kakaku";
			info.consume					= StringUtil.ToInt(itemInfo.price);
			info.consumeSpriteName			= BUY_CONSUME_SPRITE_NAME;
			info.consumeNumberSpace			= CONSUME_NUMBER_SPACE;
			info.consumeUnitSpace			= CONSUME_NUMBER_SPACE;
			info.consumeUnitSpriteName		= "shop_s_listtxt_en";
			info.isConsumeUnitRight			= false;
			mItemWindows[i].SetInfo(info);
			mItemWindows[i].gameObject.SetActive(true);
			ShopPurchaseButton[] spBtns = mItemWindows[i].GetComponentsInChildren<ShopPurchaseButton>(true);
			foreach (ShopPurchaseButton spBtn in spBtns) {
				// Each purchase button gets the store entry id for the Buy call and the master
				// data that gives the quantity added.
				spBtn.productId = data.entryId;
				spBtn.Setup(this, data);
			}
			i++;
			// Items beyond the window count are dropped; with 7 priced items and 5 windows, only
			// the 5 cheapest are shown.
			if (i >= mItemWindows.Length) break;
		}
		// Unfilled windows are hidden; with 3 items and 5 windows, windows 3 and 4 are hidden.
		for (int j = i; j < mItemWindows.Length; j++) {
			mItemWindows[j].gameObject.SetActive(false);
		}
		plateNameSprite.spriteName = "shop_s_category_omanjyuu";
	}
	
	private void ClearOmanjyuuList() {
		for (int j = 0; j < mItemWindows.Length; j++) {
			mItemWindows[j].gameObject.SetActive(false);
		}
	}

	private void SetExchangeList(int type, string plateSpriteName, string iconSpriteName, string titleSpriteName) {
		// The costliest products come first, and products of any other type are skipped without
		// using a window.
		List<ProductMasterData> sortProductList = DataManager.productMaster.data.OrderByDescending(product => product.omanjyu).ToList();
		
		int i = 0;
		foreach (ProductMasterData productData in sortProductList) {
			if (productData.type != type) continue;
			ShopItemWindow.Info info = new ShopItemWindow.Info();
			info.iconSpriteName				= iconSpriteName + productData.imageIndex;
			info.buttonOffSpriteName		= "button_shop_exchange_off";
			info.buttonOnSpriteName			= "button_shop_exchange_on";
			info.buttonScriptName			= "ShopExchangeButton";
			// Ticket titles always use sprite suffix 1, while other types use the product's image
			// index.
			info.titleSpriteName			= titleSpriteName + (type == (int)ProductMaster.TYPE.TICKET ? 1 : productData.imageIndex);
			if (type == (int)ProductMaster.TYPE.TICKET) {
				info.number					= productData.num;
				info.numberSpriteName 		= "shop_s_listname_manjyuu_num_0";
				info.unitSpriteName	  		= "shop_s_listname_ticket_txt_mai";
			}else {
				// Non-ticket products get no number sprite name and no number value.
				info.numberSpriteName 		= null;
			}
			info.explainSpriteName	 		= "shop_s_listtxt_omanjyuu";
			info.consume					= productData.omanjyu;
			info.consumeSpriteName			= BUY_CONSUME_SPRITE_NAME;
			info.consumeNumberSpace			= CONSUME_NUMBER_SPACE;
			info.consumeUnitSpace			= 24;
			info.consumeUnitSpriteName		= "shop_s_listtxt_ko";
			info.isConsumeUnitRight			= true;
			mItemWindows[i].SetInfo(info);
			mItemWindows[i].gameObject.SetActive(true);
			ShopExchangeButton[] exBtns = mItemWindows[i].GetComponentsInChildren<ShopExchangeButton>(true);
			foreach (ShopExchangeButton exBtn in exBtns) {
				exBtn.productMasterData = productData;
			}
			i++;
			if (i >= mItemWindows.Length) break;
		}
		for (int j = i; j < mItemWindows.Length; j++) {
			mItemWindows[j].gameObject.SetActive(false);
		}
		plateNameSprite.spriteName = plateSpriteName;
	}

	public void UpdateHeader() {
		// Counts are capped at 9999 for display only, so 12000 shows as 9999 while the stored
		// value is unchanged.
		omanjyuNum.SetNum(Mathf.Min(9999, UserData.GetOmanjyuItem().num));
		ticketNum.SetNum(Mathf.Min(9999, UserData.GetTicketItem().num));
	}

	public void OpenDialog(Dialog.TYPE type, string message, Dialog.OnClose callback = null) {
		mBaseScene.OpenDialog(type, message, callback);
	}

	private void GetPrice() {
		ClearOmanjyuuList();
		mStoreController.GetItemList(OnGetItemList);
	}

	private void OnGetItemList(StoreManager.Result result) { 
		// On a store error the list stays hidden and only an error dialog is shown.
		if (result.error != null) {
			OpenDialog(Dialog.TYPE.OK, TextMaster.GetText("TEXT_COMMUNICATION_ERROR"));
			return;
		}
		
		itemInfos = result.itemInfos;
		SetOmanjyuuList();
	}

	private void SetClerkMessage() {
		List<ShopMessageMasterData> messageData = DataManager.shopMessageMaster.data;
		// The first visit always shows message 0; on later visits the int overload of Random.Range
		// excludes its upper bound, so any index from 0 to Count-1 can appear.
		int num = (isVisited == true) ? UnityEngine.Random.Range(0, messageData.Count) : 0;
		message.text = "[000000]" + TextMaster.GetText(messageData[num].text);
		isVisited = true;
	}

	public bool IsTutorial() {
		return mBaseScene.isTutorial;
	}

	private void StartTutorial() {
		if (mBaseScene.isTutorial == false) return;

		// 馬の骨のアイテム数をリセットする
		UserData.GetItem(TutorialController.TUTORIAL_ITEM_ID).num = 0;
		// 残りおまんじゅう数をリセットする
		UserData.GetOmanjyuItem().num = 0;

		// Both counts were zeroed first, so after OnCloseTutorialWindow1 adds TUTORIAL_OMANJYU_NUM
		// the header shows exactly that number.
		mBaseScene.tc.OpenWindow(TutorialMessageMasterData.STEP_SHOP1, OnCloseTutorialWindow1);
	}

	private void OnCloseTutorialWindow1() {
		mBaseScene.tc.SetVisibleArrow(true);
		mBaseScene.tc.SetArrowPosition(TutorialController.POSITION_SHOP1);

		UserItemData userItemData = UserData.GetOmanjyuItem();
		userItemData.num += TutorialController.TUTORIAL_OMANJYU_NUM;
		UpdateHeader();
	}

	/// <summary>
	/// Moves the tutorial to step SHOP2, after which category and exchange clicks are ignored and
	/// closing a dialog points the arrow at the back button.
	/// </summary>
	public void StartTutorial2() {
		if (mBaseScene.isTutorial == false) return;
		
		mBaseScene.tc.ResetArrow();
		mBaseScene.tc.OpenWindow(TutorialMessageMasterData.STEP_SHOP2, OnCloseTutorialWindow2);
	}
	
	private void OnCloseTutorialWindow2() {
		mBaseScene.tc.SetVisibleArrow(true);
		mBaseScene.tc.SetArrowPosition(TutorialController.POSITION_SHOP4);
	}
}
