// Stand-in for Prime31's Google Play billing plug-in: answers unpaid (billing not supported, purchases fail) through GoogleIABManager on a later frame; only a test's call to TestSetsBillingSupported lets it sell.
using System.Collections.Generic;
using UnityEngine;

public static class GoogleIAB
{
	// Google Play billing response codes
	const int kBILLING_UNAVAILABLE = 3;
	const int kITEM_UNAVAILABLE = 4;
	const int kITEM_ALREADY_OWNED = 7;

	static bool s_bBound;
	static Dictionary<string, GoogleSkuInfo> s_Catalog;			// null: billing not supported on this device
	static List<GooglePurchase> s_Owned = new List<GooglePurchase>();
	static int s_LastOrder;

	/// <summary>
	/// For tests only (nothing in the game calls it): with a_bSupported the device supports billing and sells
	/// the products given; without it, billing is not supported again. A world reset also ends it.
	/// Purchases carry no signature: no key is held here, and the game's server is what verifies a receipt.
	/// </summary>
	public static void TestSetsBillingSupported(bool a_bSupported, params GoogleSkuInfo[] a_Products)
	{
		Clear();
		if (!a_bSupported) return;
		s_Catalog = new Dictionary<string, GoogleSkuInfo>();
		foreach (GoogleSkuInfo info in a_Products) s_Catalog[info.productId] = info;
		GoogleIABManager.Ensure();
	}

	internal static void Clear()
	{
		s_bBound = false;
		s_Catalog = null;
		s_Owned.Clear();
		s_LastOrder = 0;
	}

	public static void init(string a_PublicKey)
	{
		if (s_Catalog == null)
		{
			GoogleIABManager.BillingNotSupported("Billing service unavailable on device.");
			return;
		}
		s_bBound = true;
		GoogleIABManager.BillingSupported();
	}

	public static void unbindService() { s_bBound = false; }

	public static void queryInventory(string[] a_Skus)
	{
		if (!s_bBound)
		{
			GoogleIABManager.QueryInventoryFailed("Billing service is not set up.");
			return;
		}
		var skus = new List<GoogleSkuInfo>();
		foreach (string sku in a_Skus)
		{
			GoogleSkuInfo info;
			if (s_Catalog.TryGetValue(sku, out info)) skus.Add(info);
		}
		GoogleIABManager.QueryInventorySucceeded(new List<GooglePurchase>(s_Owned), skus);
	}

	public static void purchaseProduct(string a_Sku)
	{
		if (!s_bBound)
		{
			GoogleIABManager.PurchaseFailed("Billing service unavailable on device.", kBILLING_UNAVAILABLE);
			return;
		}
		if (!s_Catalog.ContainsKey(a_Sku))
		{
			GoogleIABManager.PurchaseFailed("Item is not available for purchase: " + a_Sku, kITEM_UNAVAILABLE);
			return;
		}
		if (s_Owned.Exists(p => p.productId == a_Sku))
		{
			GoogleIABManager.PurchaseFailed("Item already owned: " + a_Sku, kITEM_ALREADY_OWNED);
			return;
		}
		int order = ++s_LastOrder;
		var purchase = new GooglePurchase
		{
			productId = a_Sku,
			originalJson = "{\"orderId\":\"" + order + "\",\"productId\":\"" + a_Sku + "\",\"purchaseTime\":" + (long)(Time.time * 1000f) + ",\"purchaseState\":0,\"purchaseToken\":\"token." + order + "\"}",
			signature = string.Empty
		};
		s_Owned.Add(purchase);
		GoogleIABManager.PurchaseCompleteAwaitingVerification(purchase.originalJson, purchase.signature);
		GoogleIABManager.PurchaseSucceeded(purchase);
	}

	public static void consumeProduct(string a_Sku)
	{
		GooglePurchase owned = s_bBound ? s_Owned.Find(p => p.productId == a_Sku) : null;
		if (owned == null)
		{
			GoogleIABManager.ConsumeFailed("Item is not owned: " + a_Sku);
			return;
		}
		s_Owned.Remove(owned);
		GoogleIABManager.ConsumeSucceeded(owned);
	}

	public static void consumeProducts(string[] a_Skus)
	{
		foreach (string sku in a_Skus) consumeProduct(sku);
	}
}
