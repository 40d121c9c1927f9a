// Stand-in for Prime31's Google In-App Billing plug-in: the inventory is empty and every purchase
// answers unpaid, on a later frame; only tests may grant an owned product.
using System;
using System.Collections.Generic;
using UnityEngine;

public class GooglePurchase
{
	public string productId;
}

public class GoogleSkuInfo
{
}

// Some events are only subscribed to: nothing here raises them.
#pragma warning disable CS0067
public static class GoogleIABManager
{
	public static event Action<List<GooglePurchase>, List<GoogleSkuInfo>> queryInventorySucceededEvent;
	public static event Action<string> queryInventoryFailedEvent;
	public static event Action<GooglePurchase> purchaseSucceededEvent;
	public static event Action<string> purchaseFailedEvent;

	internal static void RaiseInventory(List<GooglePurchase> owned) { queryInventorySucceededEvent?.Invoke(owned, new List<GoogleSkuInfo>()); }
	internal static void RaisePurchased(GooglePurchase p) { purchaseSucceededEvent?.Invoke(p); }
	internal static void RaisePurchaseFailed(string error) { purchaseFailedEvent?.Invoke(error); }
}

public static class GoogleIAB
{
	static readonly List<string> owned = new List<string>();

	public static void queryInventory(string[] skus)
	{
		Console.WriteLine("[Billing] query inventory " + string.Join(", ", skus ?? new string[0]));
		List<GooglePurchase> purchases = owned.ConvertAll(id => new GooglePurchase { productId = id });
		Engine.Later(() => GoogleIABManager.RaiseInventory(purchases));
	}

	public static void purchaseProduct(string sku)
	{
		bool paid = owned.Contains(sku);
		Console.WriteLine("[Billing] purchase " + sku + (paid ? " -> paid" : " -> unpaid"));
		if (paid)
			Engine.Later(() => GoogleIABManager.RaisePurchased(new GooglePurchase { productId = sku }));
		else
			Engine.Later(() => GoogleIABManager.RaisePurchaseFailed("unpaid"));
	}

	// Test hooks: only tests call these.
	public static void TestGrant(string productId) { owned.Add(productId); }

	public static void Reset() { owned.Clear(); }
}
