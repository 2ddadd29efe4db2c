// Stand-in for the Android in-app billing plug-in (INAB*), which cannot be had here: there is no store.
using System;
using System.Collections.Generic;

public class INABResult
{
	public bool isSuccess;
	public INABResult(bool success) { isSuccess = success; }
}

public class INABPurchase
{
	public string sku;
}

public class INABSkuDetail
{
	public string sku;
	public string price;
}

public class INABSListener
{
	public static event Action<INABResult> setupFinishedEvent, getBuyIntentFailEvent, getPurchasesFailEvent, getSkuDetailsFailEvent;
	public static event Action<INABPurchase> getBuyIntentEvent;
	public static event Action<List<INABPurchase>> getPurchasesEvent;
	public static event Action<List<INABSkuDetail>> getSkuDetailsEvent;

	internal static void SetupFinished(INABResult r) { if (setupFinishedEvent != null) setupFinishedEvent(r); }
	internal static void BuyIntent(INABPurchase p) { if (getBuyIntentEvent != null) getBuyIntentEvent(p); }
	internal static void BuyIntentFail(INABResult r) { if (getBuyIntentFailEvent != null) getBuyIntentFailEvent(r); }
	internal static void Purchases(List<INABPurchase> l) { if (getPurchasesEvent != null) getPurchasesEvent(l); }
	internal static void PurchasesFail(INABResult r) { if (getPurchasesFailEvent != null) getPurchasesFailEvent(r); }
	internal static void SkuDetails(List<INABSkuDetail> l) { if (getSkuDetailsEvent != null) getSkuDetailsEvent(l); }
	internal static void SkuDetailsFail(INABResult r) { if (getSkuDetailsFailEvent != null) getSkuDetailsFailEvent(r); }

	internal static void Clear()
	{
		setupFinishedEvent = getBuyIntentFailEvent = getPurchasesFailEvent = getSkuDetailsFailEvent = null;
		getBuyIntentEvent = null; getPurchasesEvent = null; getSkuDetailsEvent = null;
	}
}

// Every request fails at once (fail event, isSuccess=false) unless a test sets TestStoreAnswersPaid:
// then the requests succeed and the skus bought in this run are remembered.
public class INABManager
{
	public static bool TestStoreAnswersPaid;
	static readonly List<string> s_Bought = new List<string>();

	static INABResult NoStore() { return new INABResult(false); }

	public static void initialize(string key)
	{
		INABSListener.SetupFinished(TestStoreAnswersPaid ? new INABResult(true) : NoStore());
	}

	public static void buyProduct(string sku)
	{
		if (!TestStoreAnswersPaid) { INABSListener.BuyIntentFail(NoStore()); return; }
		// Purchases live only in this static list for the process, while a real store keeps them
		// with the account across runs.
		if (!s_Bought.Contains(sku)) s_Bought.Add(sku);
		INABSListener.BuyIntent(new INABPurchase { sku = sku });
	}

	public static void getPurchases()
	{
		if (!TestStoreAnswersPaid) { INABSListener.PurchasesFail(NoStore()); return; }
		List<INABPurchase> list = new List<INABPurchase>();
		foreach (string sku in s_Bought) list.Add(new INABPurchase { sku = sku });
		INABSListener.Purchases(list);
	}

	public static void getSkuDetails(string[] inAppSkus, string[] subscriptionSkus)
	{
		if (!TestStoreAnswersPaid) { INABSListener.SkuDetailsFail(NoStore()); return; }
		List<INABSkuDetail> list = new List<INABSkuDetail>();
		// Every sku gets the same fixed price here, where a real store reports each product's own
		// price.
		foreach (string sku in inAppSkus) list.Add(new INABSkuDetail { sku = sku, price = "$0.99" });
		foreach (string sku in subscriptionSkus) list.Add(new INABSkuDetail { sku = sku, price = "$0.99" });
		INABSListener.SkuDetails(list);
	}

	// For a fresh run in the same process (after Engine.Reset): forgets purchases, unsets TestStoreAnswersPaid, drops all listeners.
	public static void Reset()
	{
		TestStoreAnswersPaid = false;
		s_Bought.Clear();
		INABSListener.Clear();
	}
}
