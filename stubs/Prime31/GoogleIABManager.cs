// Stand-in for Prime31's Google Play billing event manager: a hidden object whose Update raises the billing plug-in's answers on a later frame, as the device would.
using System;
using System.Collections.Generic;
using UnityEngine;

public class GoogleIABManager : MonoBehaviour
{
	public static event Action billingSupportedEvent;
	public static event Action<string> billingNotSupportedEvent;
	public static event Action<List<GooglePurchase>, List<GoogleSkuInfo>> queryInventorySucceededEvent;
	public static event Action<string> queryInventoryFailedEvent;
	public static event Action<string, string> purchaseCompleteAwaitingVerificationEvent;
	public static event Action<GooglePurchase> purchaseSucceededEvent;
	public static event Action<string, int> purchaseFailedEvent;
	public static event Action<GooglePurchase> consumePurchaseSucceededEvent;
	public static event Action<string> consumePurchaseFailedEvent;

	static GoogleIABManager s_Instance;
	static List<KeyValuePair<int, Action>> s_Pending = new List<KeyValuePair<int, Action>>();

	/// <summary>Makes the manager object when there is none, so a world reset also ends the billing state.</summary>
	internal static void Ensure()
	{
		if (s_Instance != null) return;
		GameObject go = new GameObject("GoogleIABManager");
		DontDestroyOnLoad(go);
		s_Instance = go.AddComponent<GoogleIABManager>();
	}

	static void Later(Action a_Answer)
	{
		Ensure();
		s_Pending.Add(new KeyValuePair<int, Action>(Time.frameCount, a_Answer));
	}

	internal static void BillingSupported() { Later(() => billingSupportedEvent?.Invoke()); }
	internal static void BillingNotSupported(string a_Error) { Later(() => billingNotSupportedEvent?.Invoke(a_Error)); }
	internal static void QueryInventorySucceeded(List<GooglePurchase> a_Purchases, List<GoogleSkuInfo> a_Skus) { Later(() => queryInventorySucceededEvent?.Invoke(a_Purchases, a_Skus)); }
	internal static void QueryInventoryFailed(string a_Error) { Later(() => queryInventoryFailedEvent?.Invoke(a_Error)); }
	internal static void PurchaseCompleteAwaitingVerification(string a_Data, string a_Signature) { Later(() => purchaseCompleteAwaitingVerificationEvent?.Invoke(a_Data, a_Signature)); }
	internal static void PurchaseSucceeded(GooglePurchase a_Purchase) { Later(() => purchaseSucceededEvent?.Invoke(a_Purchase)); }
	internal static void PurchaseFailed(string a_Error, int a_Response) { Later(() => purchaseFailedEvent?.Invoke(a_Error, a_Response)); }
	internal static void ConsumeSucceeded(GooglePurchase a_Purchase) { Later(() => consumePurchaseSucceededEvent?.Invoke(a_Purchase)); }
	internal static void ConsumeFailed(string a_Error) { Later(() => consumePurchaseFailedEvent?.Invoke(a_Error)); }

	void Update()
	{
		foreach (var p in s_Pending.ToArray())
		{
			if (p.Key >= Time.frameCount || !s_Pending.Remove(p)) continue;
			try
			{
				p.Value();
			}
			catch (Exception ex)
			{
				PlayerLoop.Report(ex);
			}
		}
	}

	/// <summary>The world is gone (a test's reset): so are the answers due and what the billing side held.</summary>
	void OnDestroy()
	{
		if (s_Instance != this) return;
		s_Instance = null;
		s_Pending.Clear();
		GoogleIAB.Clear();
	}
}
