// Stand-in for the Google Play in-app billing plug-in (GoogleIAB, GoogleIABManager, GooglePurchase,
// GoogleSkuInfo): billing is supported; the inventory answers the products of the catalog
// BillingCatalog.json (beside the build) for the ids asked, with the purchases still owned (none
// unless a test paid). A purchase answers unpaid (cancelled) unless a test set testPurchaseSucceeds.
// Events are delivered at once, inside the call.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using UnityEngine;

public class GooglePurchase
{
	public enum GooglePurchaseState { Purchased }

	public string productId;
	public GooglePurchaseState purchaseState;
}

public class GoogleSkuInfo
{
	public string productId;
	public string title;
	public string price;
	public string description;
}

public static class GoogleIAB
{
	/// <summary>
	/// Only for tests: when a test's own code sets this, purchaseProduct answers paid.
	/// Nothing in the game or the example sets it; by default every purchase answers unpaid.
	/// </summary>
	public static bool testPurchaseSucceeds;

	private static List<GoogleSkuInfo> catalog;
	private static readonly List<GooglePurchase> owned = new List<GooglePurchase>();

	public static void init(string publicKey)
	{
		Debug.Log("[Billing] billing supported");
		GoogleIABManager.FireBillingSupported();
	}

	public static void enableLogging(bool shouldEnable) {}

	public static void setAutoVerifySignatures(bool shouldVerify) {}

	public static void unbindService()
	{
		Debug.Log("[Billing] service unbound");
	}

	public static void queryInventory(string[] skus)
	{
		List<GoogleSkuInfo> found = new List<GoogleSkuInfo>();
		foreach (string sku in skus)
		{
			GoogleSkuInfo info = Catalog().Find(s => s.productId == sku);
			if (info != null) found.Add(info);
		}
		List<GooglePurchase> purchases = owned.FindAll(p => Array.IndexOf(skus, p.productId) >= 0);
		Debug.Log("[Billing] inventory: " + found.Count + " products, " + purchases.Count + " owned");
		GoogleIABManager.FireQueryInventorySucceeded(purchases, found);
	}

	public static void purchaseProduct(string sku)
	{
		GoogleSkuInfo info = Catalog().Find(s => s.productId == sku);
		Debug.Log("[Billing] purchase of " + sku + (info != null ? " (" + info.title + ", " + info.price + ")" : "") + " requested");
		if (!testPurchaseSucceeds)
		{
			Debug.Log("[Billing] purchase not paid: cancelled");
			GoogleIABManager.FirePurchaseFailed("User cancelled the purchase (not paid)", 1);
			return;
		}
		GooglePurchase purchase = new GooglePurchase { productId = sku, purchaseState = GooglePurchase.GooglePurchaseState.Purchased };
		owned.Add(purchase);
		Debug.Log("[Billing] purchase of " + sku + " paid (test)");
		GoogleIABManager.FirePurchaseSucceeded(purchase);
	}

	public static void consumeProduct(string sku)
	{
		GooglePurchase purchase = owned.Find(p => p.productId == sku);
		if (purchase == null)
		{
			Debug.Log("[Billing] consume of " + sku + " failed: not owned");
			GoogleIABManager.FireConsumePurchaseFailed("Item not owned: " + sku);
			return;
		}
		owned.Remove(purchase);
		Debug.Log("[Billing] " + sku + " consumed");
		GoogleIABManager.FireConsumePurchaseSucceeded(purchase);
	}

	public static void consumeProducts(string[] skus)
	{
		foreach (string sku in skus)
		{
			consumeProduct(sku);
		}
	}

	private static List<GoogleSkuInfo> Catalog()
	{
		if (catalog == null)
		{
			string path = Path.Combine(AppContext.BaseDirectory, "BillingCatalog.json");
			catalog = JsonConvert.DeserializeObject<List<GoogleSkuInfo>>(File.ReadAllText(path));
		}
		return catalog;
	}
}

public static class GoogleIABManager
{
#pragma warning disable 0067 // subscribed by the game, never raised here
	public static event Action<string> billingNotSupportedEvent;
	public static event Action<string> queryInventoryFailedEvent;
	public static event Action<string, string> purchaseCompleteAwaitingVerificationEvent;
#pragma warning restore 0067
	public static event Action billingSupportedEvent;
	public static event Action<List<GooglePurchase>, List<GoogleSkuInfo>> queryInventorySucceededEvent;
	public static event Action<GooglePurchase> purchaseSucceededEvent;
	public static event Action<string, int> purchaseFailedEvent;
	public static event Action<GooglePurchase> consumePurchaseSucceededEvent;
	public static event Action<string> consumePurchaseFailedEvent;

	internal static void FireBillingSupported() { billingSupportedEvent?.Invoke(); }

	internal static void FireQueryInventorySucceeded(List<GooglePurchase> purchases, List<GoogleSkuInfo> skus)
	{
		queryInventorySucceededEvent?.Invoke(purchases, skus);
	}

	internal static void FirePurchaseSucceeded(GooglePurchase purchase) { purchaseSucceededEvent?.Invoke(purchase); }

	internal static void FirePurchaseFailed(string error, int response) { purchaseFailedEvent?.Invoke(error, response); }

	internal static void FireConsumePurchaseSucceeded(GooglePurchase purchase) { consumePurchaseSucceededEvent?.Invoke(purchase); }

	internal static void FireConsumePurchaseFailed(string error) { consumePurchaseFailedEvent?.Invoke(error); }
}
