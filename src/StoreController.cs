/*
 * Runs in-app purchases through the StoreManager on the same object. Start loads the license key
 * and product ids from master data and initializes billing, then queries the inventory and
 * consumes every product already purchased. Buy starts a purchase; a successful purchase is
 * consumed, and only then is the caller's OnSuccess invoked with the consume result. Two
 * recognized purchase errors open a yes/no dialog, and answering YES re-runs the inventory query
 * and consume.
 */
using UnityEngine;
using System;

[RequireComponent(typeof(StoreManager))]
public class StoreController : MonoBehaviour
{
    public string publicKey;
    /// <summary>
    /// Static and filled in Start, so Buy(int) and GetItemList need Start to have run first; the
    /// number passed to Buy indexes this array.
    /// </summary>
    public static string[] productIds;

    private StoreManager mStoreManager;

    private int mDialogDepth;
    private Vector3 mDialogLocalPosition;
    private Dialog mDialog;

    public delegate void OnSuccess(StoreManager.Result result);
    private OnSuccess successCallback = null;

    public void Buy(int number, OnSuccess callback)
    {
        this.successCallback = callback;

        GameObject uiRoot = GameObject.Find("UI Root");
        // The dialog is looked up again on each purchase and kept for SetDialog and
        // PurchaseCloseCallback.
        this.mDialog = uiRoot.transform.Find("Dialog/DialogS").GetComponent<Dialog>();
        this.mStoreManager.Buy(productIds[number], PurchaseCallback);
    }

    public void Buy(string productId, OnSuccess callback)
    {
        Debug.Log("StoreController.Buy ()");
        this.successCallback = callback;

        GameObject uiRoot = GameObject.Find("UI Root");
        this.mDialog = uiRoot.transform.Find("Dialog/DialogS").GetComponent<Dialog>();
        this.mStoreManager.Buy(productId, PurchaseCallback);
    }

    private void Awake()
    {
        GameObject.DontDestroyOnLoad(this.gameObject);
    }

    // Use this for initialization
    private void Start()
    {
        this.publicKey = ConstantsMaster.GetValue("LICENSE_KEY_GOOGLE_PLAY");
        productIds = InAppMaster.GetEntryIds();

        this.mStoreManager = GetComponent<StoreManager>();
        this.mStoreManager.Init(this.publicKey, InitCallback);
    }

    private void InitCallback(StoreManager.Result result)
    {
        // Queries the inventory whether billing reported support or an error.
        this.mStoreManager.InventoryGet(productIds, InventoryCallback);
    }

    private void PurchaseCallback(StoreManager.Result result)
    {
        // Errors other than the two matched texts end the purchase with no dialog and no success
        // callback.
        if (string.IsNullOrEmpty(result.error))
        {
            this.mStoreManager.Consume(result.productId, ConsumeCallBack);
        }
        else if (result.error.Contains("Null data in IAB result"))
        {
            this.SetDialog("Playストアの接続に失敗しました。\n復元しますか？");
        }
        else if (result.error.Contains("Unable to buy item"))
        {
            this.SetDialog("このApp内課金はすでに購入済みです。\n無料で復元できます。\n復元しますか？");
        }
    }

    private void PurchaseCloseCallback(Dialog.RESULT result)
    {
        this.mDialog.GetComponent<UIPanel>().depth = this.mDialogDepth;
        this.mDialog.transform.localPosition = this.mDialogLocalPosition;

        if (result == Dialog.RESULT.YES)
        {
            // This path consumes through InventoryCallback, which passes no callback, so
            // successCallback is not invoked for restored items.
            this.mStoreManager.InventoryGet(productIds, InventoryCallback);
        }
    }

    private void InventoryCallback(StoreManager.Result result)
    {
        if (string.IsNullOrEmpty(result.error))
        {
            // Consumes every product the last query reported as purchased; result.productIds is
            // the shared list owned by StoreManager.
            this.mStoreManager.Consume(result.productIds, null);
        }
    }

    private void ConsumeCallBack(StoreManager.Result result)
    {
        if (this.successCallback != null)
        {
            this.successCallback(result);
        }
    }

    private void SetDialog(string message)
    {
        UIPanel panel = this.mDialog.GetComponent<UIPanel>();
        this.mDialogDepth = panel.depth;
        // Raises the dialog above other panels, for example depth 10 becomes 210 and z becomes
        // 1100. The old depth and position are saved so PurchaseCloseCallback can restore them.
        panel.depth += 200;
        this.mDialogLocalPosition = panel.transform.localPosition;
        Vector3 position = this.mDialogLocalPosition;
        position.z = 1100f;
        panel.transform.localPosition = position;
        this.mDialog.Open(message, PurchaseCloseCallback);
    }

    //アイテム情報（/* cookies/cookie/title　cookies/cookie/price */）作成
    private void CreateItemInfo(StoreManager.Result result)
    {
        GameObject cookies = GameObject.Find("ShopScene");
        Transform transform = cookies.transform.Find("cookies");

        transform.gameObject.SetActive(true);

        // Fills only as many rows as both the store results and the child count allow; for
        // example, 5 items and 3 children fill cookie1 through cookie3.
        int count = result.itemInfos.Count < transform.childCount ? result.itemInfos.Count : transform.childCount;

        for (int i = 0; i < count; ++i)
        {
            int num = i + 1;
            Transform child = transform.Find("cookie" + num);

            child.gameObject.SetActive(true);

            UILabel name = child.Find("title").GetComponent<UILabel>();
            name.text = result.itemInfos[i].title;

            UILabel label = child.Find("price").GetComponent<UILabel>();
            label.text = result.itemInfos[i].price;
        }
    }

    public void GetItemList(StoreManager.StoreManagerDelegate callback)
    {
        this.mStoreManager.ItemInfoGet(productIds, callback);
    }
}
