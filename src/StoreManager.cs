/*
 * Wraps the GoogleIAB plugin behind callbacks. Each request stores one callback for its kind
 * (init, purchase, consume or inventory) and calls the plugin; the matching GoogleIABManager event
 * later fills the single shared Result and fires that callback once. Handlers are added in
 * OnEnable and removed in OnDisable, so events that arrive while the object is disabled are
 * missed. There is one slot per kind, so a second request of the same kind before the first event
 * replaces the first callback, and every callback receives the same Result instance. The object
 * survives scene loads.
 */
using UnityEngine;
using System.Collections.Generic;

public class StoreManager : MonoBehaviour
{
    public delegate void StoreManagerDelegate(Result result);

    private StoreManagerDelegate mCallbackInit;
    private StoreManagerDelegate mCallbackPurchase;
    private StoreManagerDelegate mCallbackConsume;
    private StoreManagerDelegate mCallbackInventory;

    /// <summary>
    /// A single instance shared by all operations. Fields persist unless a handler resets them; for
    /// example, productId keeps the last purchased id after a failed purchase.
    /// </summary>
    private Result mResult = new Result();

    public class Result
    {
        public string productId;
        public string error;
        public int response;
        public bool billingSupported = false;
        public List<string> productIds = new List<string>();
        public List<ItemInfo> itemInfos = new List<ItemInfo>();
    }

    public struct ItemInfo
    {
        public string productId;
        public string price;
        public string title;
        public string description;
    }

    public void Init(string publicKey, StoreManagerDelegate callback = null)
    {
        mCallbackInit = callback;
        GoogleIAB.init(publicKey);
        // Plugin logging follows Debug.isDebugBuild, so it is on only in development builds.
        GoogleIAB.enableLogging(Debug.isDebugBuild);
        GoogleIAB.setAutoVerifySignatures(true);
    }

    public void Buy(string productId, StoreManagerDelegate callback = null)
    {
        Debug.Log("StoreManager.Buy()");
        mCallbackPurchase = callback;
        GoogleIAB.purchaseProduct(productId);
    }

    public void Consume(string productId, StoreManagerDelegate callback = null)
    {
        mCallbackConsume = callback;
        GoogleIAB.consumeProduct(productId);
    }

    public void Consume(List<string> productIds, StoreManagerDelegate callback = null)
    {
        mCallbackConsume = callback;
        int ids = productIds.Count;
        // With an empty list no plugin call is made, and the callback fires at once,
        // synchronously, with the Result as it currently stands.
        if (ids > 0)
        {
            // Copies the ids into an array before calling the plugin, even when the list passed in
            // is result.productIds itself.
            string[] productRequest = new string[ids];
            int i = 0;
            foreach (string item in productIds)
            {
                productRequest[i] = item;
                ++i;
            }
            GoogleIAB.consumeProducts(productRequest);
        }
        else
        {
            SetCallBack(result, ref mCallbackConsume);
        }
    }

    public void ItemInfoGet(string[] productIds, StoreManagerDelegate callback = null)
    {
        Debug.Log("StoreManager.ItemInfoGet()");
        mCallbackInventory = callback;
        // Both inventory calls clear the collected ids and item infos first, because the success
        // handler only appends to them.
        result.productIds.Clear();
        result.itemInfos.Clear();
        GoogleIAB.queryInventory(productIds);
    }

    public void InventoryGet(string[] productIds, StoreManagerDelegate callback = null)
    {
        Debug.Log("StoreManager.InventoryGet()");
        mCallbackInventory = callback;
        result.productIds.Clear();
        result.itemInfos.Clear();
        GoogleIAB.queryInventory(productIds);
    }

    //プロパティ
    public Result result
    {
        get
        {
            return mResult;
        }
    }

    private void Awake()
    {
        GameObject.DontDestroyOnLoad(this.gameObject);
    }

    // アプリケーションの終了
    void OnApplicationQuit()
    {
        GoogleIAB.unbindService();
    }

    void OnEnable()
    {
        GoogleIABManager.billingSupportedEvent += billingSupportedEvent;
        GoogleIABManager.billingNotSupportedEvent += billingNotSupportedEvent;
        GoogleIABManager.queryInventorySucceededEvent += queryInventorySucceededEvent;
        GoogleIABManager.queryInventoryFailedEvent += queryInventoryFailedEvent;
        GoogleIABManager.purchaseCompleteAwaitingVerificationEvent += purchaseCompleteAwaitingVerificationEvent;
        GoogleIABManager.purchaseSucceededEvent += purchaseSucceededEvent;
        GoogleIABManager.purchaseFailedEvent += purchaseFailedEvent;
        GoogleIABManager.consumePurchaseSucceededEvent += consumePurchaseSucceededEvent;
        GoogleIABManager.consumePurchaseFailedEvent += consumePurchaseFailedEvent;
    }

    void OnDisable()
    {
        GoogleIABManager.billingSupportedEvent -= billingSupportedEvent;
        GoogleIABManager.billingNotSupportedEvent -= billingNotSupportedEvent;
        GoogleIABManager.queryInventorySucceededEvent -= queryInventorySucceededEvent;
        GoogleIABManager.queryInventoryFailedEvent -= queryInventoryFailedEvent;
        GoogleIABManager.purchaseCompleteAwaitingVerificationEvent -= purchaseCompleteAwaitingVerificationEvent; //(string purchaseData, string signature)
        GoogleIABManager.purchaseSucceededEvent -= purchaseSucceededEvent;
        GoogleIABManager.purchaseFailedEvent -= purchaseFailedEvent; //(string error, int response)
        GoogleIABManager.consumePurchaseSucceededEvent -= consumePurchaseSucceededEvent;
        GoogleIABManager.consumePurchaseFailedEvent -= consumePurchaseFailedEvent;
    }

    void billingSupportedEvent()
    {
        SetResetError(result);
        result.billingSupported = true;
        // SetCallBack clears the stored delegate after calling it, so a later event of the same
        // kind with no new request calls nothing.
        SetCallBack(result, ref mCallbackInit);
    }

    void billingNotSupportedEvent(string error)
    {
        result.error = error;
        result.response = 0;
        result.billingSupported = false;
        SetCallBack(result, ref mCallbackInit);
    }

    void queryInventorySucceededEvent(List<GooglePurchase> purchases, List<GoogleSkuInfo> skus)
    {
        SetResetError(result);
        foreach (GooglePurchase data in purchases)
        {
            // Only purchases in the Purchased state are listed for consumption, while every SKU
            // returned becomes an ItemInfo with id, price, title and description.
            if (data.purchaseState == GooglePurchase.GooglePurchaseState.Purchased)
            {
                result.productIds.Add(data.productId);
            }
        }
        foreach (GoogleSkuInfo data in skus)
        {
            ItemInfo info = new ItemInfo();
            info.productId = data.productId;
            info.price = data.price;
            info.title = data.title;
            info.description = data.description;
            result.itemInfos.Add(info);
        }
        SetCallBack(result, ref mCallbackInventory);
    }

    void queryInventoryFailedEvent(string error)
    {
        result.error = error;
        result.response = 0;
        SetCallBack(result, ref mCallbackInventory);
    }

    void purchaseCompleteAwaitingVerificationEvent(string purchaseData, string signature)
    {
    }

    void purchaseSucceededEvent(GooglePurchase purchase)
    {
        SetResetError(result);
        result.productId = purchase.productId;
        SetCallBack(result, ref mCallbackPurchase);
    }

    void purchaseFailedEvent(string error, int response)
    {
        result.error = error;
        // Only purchase failures carry the plugin's response code; the other failure handlers set
        // response to 0.
        result.response = response;
        SetCallBack(result, ref mCallbackPurchase);
    }

    void consumePurchaseSucceededEvent(GooglePurchase purchase)
    {
        SetResetError(result);
        // A successful consume only clears the error; productId and the lists keep their earlier
        // values.
        SetCallBack(result, ref mCallbackConsume);
    }

    void consumePurchaseFailedEvent(string error)
    {
        result.error = error;
        result.response = 0;
        SetCallBack(result, ref mCallbackConsume);
    }
    private void SetResetError(Result result)
    {
        // Used by the success handlers so a previous failure's error text does not carry into a
        // later success; callers check error with string.IsNullOrEmpty.
        result.error = null;
        result.response = 0;
    }

    private void SetCallBack(Result result, ref StoreManagerDelegate callback)
    {

        if (callback != null)
        {
            callback(result);
        }
        // Cleared after the call, so each callback fires at most once. A request of the same kind
        // made from inside the callback also loses its newly stored callback here. ref lets this
        // method clear the field itself.
        callback = null;
    }
}
