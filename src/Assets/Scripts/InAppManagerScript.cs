/*
 * Handles theme purchases through INABManager. Start registers handlers on INABSListener events
 * and initializes with the public key. Successful setup enables payments and requests SKU details,
 * whose prices are cached in PlayerPrefs. Each buy or restore request stores one callback, which
 * the matching success or failure event calls once and then clears. Purchase flags are stored as
 * "ThemePurchased"+index and unlock themes through ProfileManScript. Backup and Restore snapshot
 * and rewrite those PlayerPrefs values.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class InAppManagerScript : MonoBehaviour
{
	public string [] m_BuyOneThemeKey;
	public string m_BuyAllThemesKey;

	/// <summary>
	/// Source keys with GameManScript.AppPostfix appended. Empty keys stay as empty entries, so
	/// indexes line up, and its Count drives Backup, Restore and the all-themes loops.
	/// </summary>
	List<string> m_BuyOneThemeKeyMod;
	string m_BuyAllThemesKeyMod;

	private bool canMakePayments = false;
	private Action<bool> purchaseCallback;
	private Action<bool> restoreAllCallback;
	private bool muteAnalytics = false;
	private string m_backupAllThemePrice;
	public string m_publicKeyAndroid = "YOUR_GOOGLE_PLAY_PUBLIC_KEY";

	/// <summary>
	/// Store ids: indexes 0-3 correspond to themes 1-4, and index 4 is the all-themes bundle.
	/// </summary>
	private string[] m_marketItems=new string[]{"theme2","theme3","theme4","theme5","themeall"};

	List<bool> m_backupPurchased=new List<bool>();
	List<string> m_backupPrice=new List<string>();

	private static InAppManagerScript m_Instance= null;

	/// <summary>
	/// Requires Start to have built m_BuyOneThemeKeyMod; snapshots flags and prices for indexes 0
	/// to Count-1 from PlayerPrefs.
	/// </summary>
	public void Backup()
	{
		m_backupPurchased.Clear();
		m_backupPrice.Clear();
		for (int i = 0 ; i < m_BuyOneThemeKeyMod.Count ; i++)
		{
			m_backupPurchased.Add(IsThemePurchased(i));
			m_backupPrice.Add(GetPriceForBuyTheme(i));
		}
		m_backupAllThemePrice = GetPriceForBuyAllThemes();
	}

	/// <summary>
	/// Indexes the backup lists over the same range, so a Backup with the same key count must have
	/// run first.
	/// </summary>
	public void Restore()
	{
		for (int i = 0 ; i < m_BuyOneThemeKeyMod.Count ; i++)
		{
			PlayerPrefs.SetInt("ThemePurchased"+i.ToString(),m_backupPurchased[i]?1:0);
			PlayerPrefs.SetString("ThemePrice"+i.ToString(),m_backupPrice[i]);
		}
		PlayerPrefs.SetString("AllThemesPrice",m_backupAllThemePrice);
	}


	public bool CanMakePayments
	{
		get
		{
			return canMakePayments;
		}
	}

	/// <summary>
	/// Any non-zero stored value counts as purchased; a missing key reads as 0, meaning not
	/// purchased.
	/// </summary>
	public bool IsThemePurchased(int themeIndex)
	{
		return PlayerPrefs.GetInt("ThemePurchased" + themeIndex.ToString(), 0) != 0;
	}

	public string GetPriceForBuyTheme(int themeIndex)
	{
		return PlayerPrefs.GetString("ThemePrice" + themeIndex.ToString(), string.Empty);
	}

	public string GetPriceForBuyAllThemes()
	{
		return PlayerPrefs.GetString("AllThemesPrice", string.Empty);
	}

	/// <summary>
	/// Clearing purchaseCallback means a pending buy is no longer answered. The restore result
	/// arrives through purchaseSucceedAndroid or purchaseFailAndroid, or as false from the 5-second
	/// timeout.
	/// </summary>
	public void RestoreAllTransactions(Action<bool> callback)
	{
		if (!CanMakePayments)
		{
			if (callback != null)
				callback(false);

			return;
		}

		purchaseCallback = null;
		restoreAllCallback = callback;
		
		INABManager.getPurchases();
		StartCoroutine("timeoutForRestore");
	}

	/// <summary>
	/// Reports failure if no restore result arrives in 5 seconds, then clears the callback so a
	/// late result can't call it again.
	/// </summary>
	private IEnumerator timeoutForRestore()
	{
		yield return new WaitForSeconds(5);
		if (restoreAllCallback != null) {
			restoreAllCallback(false);
			restoreAllCallback = null;
		}

	}

	/// <summary>
	/// themeIndex is 1-based: theme 1 buys m_marketItems[0] and theme 4 buys m_marketItems[3].
	/// </summary>
	public void BuyOneTheme(int themeIndex, Action<bool> callback)
	{
		muteAnalytics = false;
		if (!CanMakePayments)
		{
			if (callback != null)
				callback(false);

			return;
		}
		
		purchaseCallback = callback;
			INABManager.buyProduct(m_marketItems[themeIndex-1]);
	}

	public void BuyAllThemes(Action<bool> callback)
	{
		muteAnalytics = false;
		if (!CanMakePayments)
		{
			if (callback != null)
				callback(false);
			
			return;
		}
		
		purchaseCallback = callback;
		INABManager.buyProduct (m_marketItems[4]);
	}

	/// <summary>
	/// Lazily finds the object tagged InAppMan and caches its component; returns null if no such
	/// object exists.
	/// </summary>
	public static InAppManagerScript Instance
	{
		get
		{
			if (m_Instance == null)
			{
				GameObject obj = GameObject.FindWithTag("InAppMan");
				if (obj)
				{
					m_Instance = obj.GetComponent(typeof(InAppManagerScript)) as InAppManagerScript;						
				}
			}
			return m_Instance;
		}
	}

	void Start()
	{
		// Kept across scene loads so the registered listener handlers stay attached.
		DontDestroyOnLoad(gameObject);

		m_BuyOneThemeKeyMod = new List<string>();
		foreach(string key in m_BuyOneThemeKey)
		{
			if (!string.IsNullOrEmpty(key))
			{
				m_BuyOneThemeKeyMod.Add(key+GameManScript.AppPostfix);
			}
			else
			{
				m_BuyOneThemeKeyMod.Add(string.Empty);
			}
		}
		m_BuyAllThemesKeyMod = m_BuyAllThemesKey + GameManScript.AppPostfix;


			List<string> keys = new List<string>();
			foreach(string key in m_BuyOneThemeKeyMod)
			{
				if (!string.IsNullOrEmpty(key))
				{
					keys.Add(key);
				}
			}
			keys.Add(m_BuyAllThemesKeyMod);

			
			INABSListener.getBuyIntentEvent += buyProductAndroid;
			INABSListener.getPurchasesEvent += purchaseSucceedAndroid;
			INABSListener.setupFinishedEvent += setupFinishedAndroid;
			INABSListener.getBuyIntentFailEvent += buyProductFailAndroid;
			INABSListener.getSkuDetailsEvent += skuDetailsAndroid;
			INABSListener.getSkuDetailsFailEvent += skuDetailsFailAndroid;
			INABSListener.getPurchasesFailEvent += purchaseFailAndroid;

		// If initialization throws, payments stay off; otherwise canMakePayments becomes true only
		// in setupFinishedAndroid.
		try {
				INABManager.initialize(m_publicKeyAndroid);
		} catch {
			canMakePayments =false;
			Debug.Log ("INABS initalize error");
		}


	}

	private void skuDetailsFailAndroid(INABResult result)
	{
		canMakePayments = false;
	}

	/// <summary>
	/// Caches the price of each known SKU, using keys 1-4 for the single themes, matching the
	/// 1-based theme numbers. If no returned SKU matches, payments are turned off.
	/// </summary>
	private void skuDetailsAndroid(List<INABSkuDetail> skudetails)
	{
		bool succeed = false;
		foreach (var skudetail in skudetails) {
			if (skudetail.sku == m_marketItems[0])
			{
				PlayerPrefs.SetString("ThemePrice"+1, skudetail.price);
				succeed = true;
			}
			else if (skudetail.sku == m_marketItems[1])
			{
				PlayerPrefs.SetString("ThemePrice"+2, skudetail.price);
				succeed = true;
			}
			else if (skudetail.sku == m_marketItems[2])
			{
				PlayerPrefs.SetString("ThemePrice"+3, skudetail.price);
				succeed = true;
			}
			else if (skudetail.sku == m_marketItems[3])
			{
				PlayerPrefs.SetString("ThemePrice"+4, skudetail.price);
				succeed = true;
			}
			else if (skudetail.sku == m_marketItems[4])
			{
				PlayerPrefs.SetString("AllThemesPrice", skudetail.price);
				succeed = true;
			}
		}

		if (!succeed) {
			canMakePayments = false;
			return;
		}
	}

	private void setupFinishedAndroid(INABResult result)
	{
		if (result.isSuccess) {
			canMakePayments = true;
			INABManager.getSkuDetails(m_marketItems,new string[]{});
		} else {
			canMakePayments = false;
		}
	}

	/// <summary>
	/// A single-theme SKU flags and opens theme 1-4. The bundle flags every index 0 to Count-1 and
	/// opens only themes still Closed. The stored buy callback is then answered once and cleared.
	/// </summary>
	private void buyProductAndroid(INABPurchase product)
	{
		ProfileManScript profileMan = ProfileManScript.GetInstance();
		if (product.sku == m_marketItems[0])
		{
			PlayerPrefs.SetInt("ThemePurchased" + 1, 1);
			ProfileManScript.GetInstance().OpenTheme(1);
		}
		else if (product.sku == m_marketItems[1])
		{
			PlayerPrefs.SetInt("ThemePurchased" + 2, 1);
			ProfileManScript.GetInstance().OpenTheme(2);
		}
		else if (product.sku == m_marketItems[2])
		{
			PlayerPrefs.SetInt("ThemePurchased" + 3, 1);
			ProfileManScript.GetInstance().OpenTheme(3);
		}
		else if (product.sku == m_marketItems[3])
		{
			PlayerPrefs.SetInt("ThemePurchased" + 4, 1);
			ProfileManScript.GetInstance().OpenTheme(4);
		}
		else if (product.sku == m_marketItems[4])
		{
			for (int i = 0 ; i < m_BuyOneThemeKeyMod.Count ; i++)
			{
				PlayerPrefs.SetInt("ThemePurchased" + i.ToString(), 1);
				ProfileManScript.ThemeStatus status = profileMan.GetThemeStatus(i);			
				if (status == ProfileManScript.ThemeStatus.Closed)
				{
					ProfileManScript.GetInstance().OpenTheme(i);
				}
			}
		}
		if (purchaseCallback != null) 
		{						
			purchaseCallback(true);
			purchaseCallback = null;
		}
	}
	

	private void buyProductFailAndroid(INABResult message)
	{
		if (purchaseCallback != null) {			
			purchaseCallback(false);
			purchaseCallback = null;
		}
	
	}

	/// <summary>
	/// Applies the same unlock rules to each restored SKU, opening only themes still Closed. It
	/// then reports success to the restore callback and stops the timeout.
	/// </summary>
	private void purchaseSucceedAndroid(List<INABPurchase> list) {
		string [] purchases = new string[list.Count];
		ProfileManScript profileMan = ProfileManScript.GetInstance ();
		for(int i=0;i<purchases.Length;i++)
		{
			purchases[i] = list[i].sku;
			if(purchases[i] == m_marketItems[4])
			{
				for (int j = 0 ; j < m_BuyOneThemeKeyMod.Count ; j ++)
				{
					PlayerPrefs.SetInt("ThemePurchased" + j.ToString(), 1);
					ProfileManScript.ThemeStatus status = profileMan.GetThemeStatus(j);			
					if (status == ProfileManScript.ThemeStatus.Closed)
					{
						ProfileManScript.GetInstance().OpenTheme(j);
					}
				}
			}
			else
			if(purchases[i] == m_marketItems[0])
			{
				PlayerPrefs.SetInt("ThemePurchased" + 1, 1);
				ProfileManScript.ThemeStatus status = profileMan.GetThemeStatus(1);			
				if (status == ProfileManScript.ThemeStatus.Closed)
				{
					ProfileManScript.GetInstance().OpenTheme(1);
				}
			}
			else
			if (purchases[i] == m_marketItems[1])
			{
				PlayerPrefs.SetInt("ThemePurchased" + 2, 1);
				ProfileManScript.ThemeStatus status = profileMan.GetThemeStatus(2);						
				if (status == ProfileManScript.ThemeStatus.Closed)
				{
					ProfileManScript.GetInstance().OpenTheme(2);
				}
			}
			else if(purchases[i] == m_marketItems[2])
			{
				PlayerPrefs.SetInt("ThemePurchased" + 3, 1);
				ProfileManScript.ThemeStatus status = profileMan.GetThemeStatus(3);						
				if (status == ProfileManScript.ThemeStatus.Closed)
				{
					ProfileManScript.GetInstance().OpenTheme(3);
				}
			}
			else if (purchases[i] == m_marketItems[3])
			{
				PlayerPrefs.SetInt("ThemePurchased" + 4, 1);
				ProfileManScript.ThemeStatus status = profileMan.GetThemeStatus(4);						
				if (status == ProfileManScript.ThemeStatus.Closed)
				{
					ProfileManScript.GetInstance().OpenTheme(4);
				}
			}
		}
		if (restoreAllCallback != null) {			
			restoreAllCallback(true);
			restoreAllCallback = null;
		}
		StopCoroutine ("timeoutForRestore");
	}

	/// <summary>
	/// A failed restore reports false once and cancels the pending timeout coroutine.
	/// </summary>
	private void purchaseFailAndroid(INABResult msg)
	{
		if (restoreAllCallback != null) {			
			restoreAllCallback(false);
			restoreAllCallback = null;
		}
		StopCoroutine ("timeoutForRestore");
	}

	void Update()
	{

	}

}
