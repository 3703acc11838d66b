/*
 * Runs in-app billing through the GoogleIAB plugin as three sequences: startup setup, one
 * purchase, and a restore of a saved receipt. The public Start* methods pick a sequence, and
 * Update advances it one step per frame through FuncInit, FuncPurchase or FuncRestore, each a
 * switch on m_iSubProgress. Plugin calls return at once, and their results arrive through the
 * GoogleIABManager event handlers, which set m_Response and m_Error for the step functions to
 * poll. Server requests go through StartNetwork and WaitNetwork. A purchase's receipt stays in the
 * user save data until a sequence's final network wait returns, and is then cleared.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CShopBilling : MonoBehaviour
{
	/// <summary>
	/// Values GetError reports after a sequence ends: eNONE (-1) means no failure, and the handlers
	/// set eCANT_BUY, eLIST, eCANCEL or eCONSUME.
	/// </summary>
	public enum eERROR
	{
		eNONE = -1,
		eCANT_BUY,
		eLIST,
		eFAILURE,
		eCANCEL,
		eCONSUME,
		eMAX,
		/// <summary>
		/// Billing is not supported on this device (billingNotSupportedEvent); the same value as eCANT_BUY.
		/// </summary>
		eBILLING_NONE = eCANT_BUY	// 課金非対応
	}

	/// <summary>
	/// Ordinals 1 to 3 match the integers that StartInit, StartPurchase and StartRestore store in
	/// m_iProgress and that Update switches on; 0 is idle.
	/// </summary>
	private enum ePROG
	{
		eNONE,
		eINIT,
		ePURCHASE,
		eRESTORE,
		eMAX
	}

	/// <summary>
	/// Set true by the billing-supported, inventory, purchase-failed and consume handlers. A step
	/// clears it just before a plugin call and then waits for it to turn true.
	/// </summary>
	private bool m_Response;

	/// <summary>
	/// Failure of the latest plugin call. It is reset together with m_Response and left in place
	/// after a sequence ends, so GetError can read it.
	/// </summary>
	private CShopBilling.eERROR m_Error = CShopBilling.eERROR.eNONE;

	/// <summary>
	/// Which sequence runs (0 idle, 1 init, 2 purchase, 3 restore). m_iSubProgress is the step
	/// inside that sequence and returns to 0 when the sequence ends.
	/// </summary>
	private int m_iProgress;

	private int m_iSubProgress;

	/// <summary>
	/// Stage of WaitNetwork: 0 polls the request, 1 waits for CNetworkErrorManager to finish.
	/// </summary>
	private int m_iNetworkProgress;

	/// <summary>
	/// Product id of the purchase in progress. purchaseSucceededEvent saves it as store_type, which
	/// SetPartyTrack later reads.
	/// </summary>
	private string m_iSelectString = string.Empty;

	/// <summary>
	/// Index into the shop's sale list, set by StartPurchase.
	/// </summary>
	private int m_iSelectNum;

	/// <summary>
	/// Owned purchases and product details from the latest successful inventory query. The handler
	/// replaces these lists rather than adding to them.
	/// </summary>
	private List<GooglePurchase> m_Purchases = new List<GooglePurchase>();

	private List<GoogleSkuInfo> m_Products = new List<GoogleSkuInfo>();

	/// <summary>
	/// Request WaitNetwork is polling; it is null once WaitNetwork has returned true.
	/// </summary>
	private CRequestBase m_NowReq;

	private CAsBuyStoneRequest m_ReqBuyStone = new CAsBuyStoneRequest();

	private CAsAndroidKeyRequest m_ReqAndroidKey = new CAsAndroidKeyRequest();

	/// <summary>
	/// Subscribes the plugin callbacks while the component is enabled. OnDisable can remove them
	/// with new delegates because delegates built from the same instance and method compare equal.
	/// </summary>
	private void OnEnable()
	{
		GoogleIABManager.billingSupportedEvent += new Action(this.billingSupportedEvent);
		GoogleIABManager.billingNotSupportedEvent += new Action<string>(this.billingNotSupportedEvent);
		GoogleIABManager.queryInventorySucceededEvent += new Action<List<GooglePurchase>, List<GoogleSkuInfo>>(this.queryInventorySucceededEvent);
		GoogleIABManager.queryInventoryFailedEvent += new Action<string>(this.queryInventoryFailedEvent);
		GoogleIABManager.purchaseCompleteAwaitingVerificationEvent += new Action<string, string>(this.purchaseCompleteAwaitingVerificationEvent);
		GoogleIABManager.purchaseSucceededEvent += new Action<GooglePurchase>(this.purchaseSucceededEvent);
		GoogleIABManager.purchaseFailedEvent += new Action<string, int>(this.purchaseFailedEvent);
		GoogleIABManager.consumePurchaseSucceededEvent += new Action<GooglePurchase>(this.consumePurchaseSucceededEvent);
		GoogleIABManager.consumePurchaseFailedEvent += new Action<string>(this.consumePurchaseFailedEvent);
	}

	private void OnDisable()
	{
		GoogleIABManager.billingSupportedEvent -= new Action(this.billingSupportedEvent);
		GoogleIABManager.billingNotSupportedEvent -= new Action<string>(this.billingNotSupportedEvent);
		GoogleIABManager.queryInventorySucceededEvent -= new Action<List<GooglePurchase>, List<GoogleSkuInfo>>(this.queryInventorySucceededEvent);
		GoogleIABManager.queryInventoryFailedEvent -= new Action<string>(this.queryInventoryFailedEvent);
		GoogleIABManager.purchaseCompleteAwaitingVerificationEvent -= new Action<string, string>(this.purchaseCompleteAwaitingVerificationEvent);
		GoogleIABManager.purchaseSucceededEvent -= new Action<GooglePurchase>(this.purchaseSucceededEvent);
		GoogleIABManager.purchaseFailedEvent -= new Action<string, int>(this.purchaseFailedEvent);
		GoogleIABManager.consumePurchaseSucceededEvent -= new Action<GooglePurchase>(this.consumePurchaseSucceededEvent);
		GoogleIABManager.consumePurchaseFailedEvent -= new Action<string>(this.consumePurchaseFailedEvent);
		GoogleIAB.unbindService();
	}

	private void OnApplicationQuit()
	{
		Debug.Log("CShopBilling:Destroy");
		GoogleIAB.unbindService();
	}

	/// <summary>
	/// Advances the running sequence by one step per frame. When its function returns true the
	/// component goes idle, so isWait turns false and a new Start* call is accepted.
	/// </summary>
	private void Update()
	{
		switch (this.m_iProgress)
		{
		case 0:
			break;
		case 1:
			if (this.FuncInit())
			{
				this.m_iProgress = 0;
				this.m_iSubProgress = 0;
			}
			break;
		case 2:
			if (this.FuncPurchase())
			{
				this.m_iProgress = 0;
				this.m_iSubProgress = 0;
			}
			break;
		case 3:
			if (this.FuncRestore())
			{
				this.m_iProgress = 0;
				this.m_iSubProgress = 0;
			}
			break;
		}
	}

	/// <summary>
	/// Sends a_Req and resets WaitNetwork to its first stage. WaitNetwork also calls this to resend
	/// the same request on a retry.
	/// </summary>
	private void StartNetwork(CRequestBase a_Req)
	{
		this.m_NowReq = a_Req;
		this.m_iNetworkProgress = 0;
		CMonoSingleton<CNetworkManager>.Instance.Request(this.m_NowReq, 2);
	}

	/// <summary>
	/// Returns true when the request ends with status 10000, and also when it failed and
	/// CNetworkErrorManager finished with an empty retry list, so callers cannot tell these two
	/// cases apart. Example: a request that fails, is retried once and then ends with 10000 goes
	/// through stage 0, stage 1, StartNetwork, stage 0 again, and then returns true.
	/// </summary>
	private bool WaitNetwork()
	{
		switch (this.m_iNetworkProgress)
		{
		case 0:
			if (this.m_NowReq.IsRequestEnd())
			{
				if (this.m_NowReq.GetStatusCode() == 10000)
				{
					this.m_NowReq = null;
					this.m_iNetworkProgress = 0;
					return true;
				}
				// Any other status goes to the error manager, and the following frames wait in
				// stage 1 until it finishes.
				CMonoSingleton<CNetworkErrorManager>.Instance.Add(this.m_NowReq);
				this.m_iNetworkProgress++;
			}
			break;
		case 1:
			if (CMonoSingleton<CNetworkErrorManager>.Instance.IsEnd())
			{
				if (CMonoSingleton<CNetworkErrorManager>.Instance.GetRetryList().Count > 0)
				{
					// Resending sets m_iNetworkProgress back to 0, so polling starts over on the
					// same request object.
					this.StartNetwork(this.m_NowReq);
				}
				else
				{
					this.m_NowReq = null;
					this.m_iNetworkProgress = 0;
					return true;
				}
			}
			break;
		}
		return false;
	}

	/// <summary>
	/// Setup sequence: fetch the key, initialize billing, query every listed product, then consume
	/// any purchases still owned so that their receipts reach the server. Returns true either when
	/// finished or as soon as a step fails, leaving m_Error for GetError.
	/// </summary>
	private bool FuncInit()
	{
		CShopParam shopParam = CMonoSingleton<CParamManager>.Instance.m_ShopParam;
		switch (this.m_iSubProgress)
		{
		case 0:
			// With no products on sale, nothing is fetched or initialized.
			if (shopParam.GetStoneSaleListDataMax() == 0)
			{
				return true;
			}
			this.StartNetwork(this.m_ReqAndroidKey);
			this.m_iSubProgress++;
			break;
		case 1:
			if (!this.WaitNetwork())
			{
				break;
			}
			// The flags are reset before the call so that a reply left over from an earlier call
			// is not taken for this one.
			this.m_Response = false;
			this.m_Error = CShopBilling.eERROR.eNONE;
			GoogleIAB.init(CMonoSingleton<CParamManager>.Instance.m_ShopParam.GetPublicKey());
			this.m_iSubProgress++;
			break;
		case 2:
			// Waits for billingSupportedEvent or billingNotSupportedEvent; the second one sets
			// eCANT_BUY and ends the sequence in this step.
			if (!this.m_Response)
			{
				break;
			}
			if (this.m_Error != CShopBilling.eERROR.eNONE)
			{
				return true;
			}
			this.m_iSubProgress++;
			break;
		case 3:
		{
			this.m_Response = false;
			this.m_Error = CShopBilling.eERROR.eNONE;
			// Example: three sale-list entries give a three-element array of their product_id
			// values, queried in one call.
			string[] array = new string[shopParam.GetStoneSaleListDataMax()];
			for (int i = 0; i < shopParam.GetStoneSaleListDataMax(); i++)
			{
				array[i] = shopParam.GetStoneSaleListData(i).product_id;
			}
			GoogleIAB.queryInventory(array);
			this.m_iSubProgress++;
			break;
		}
		case 4:
			if (!this.m_Response)
			{
				break;
			}
			if (this.m_Error != CShopBilling.eERROR.eNONE)
			{
				return true;
			}
			// With no owned purchases there is nothing to consume or send, so setup ends here.
			if (this.m_Purchases.Count == 0)
			{
				return true;
			}
			this.m_iSubProgress++;
			break;
		case 5:
		{
			this.m_Response = false;
			this.m_Error = CShopBilling.eERROR.eNONE;
			// Every owned product is consumed, and each consume-success callback starts the
			// buy-stone request with that purchase's receipt.
			string[] array2 = new string[this.m_Purchases.Count];
			for (int j = 0; j < this.m_Purchases.Count; j++)
			{
				array2[j] = this.m_Purchases[j].productId;
			}
			GoogleIAB.consumeProducts(array2);
			this.m_iSubProgress++;
			break;
		}
		case 6:
			if (!this.m_Response)
			{
				break;
			}
			// A consume failure ends the sequence. Otherwise the step waits on the buy-stone
			// request started by consumePurchaseSucceededEvent.
			if (this.m_Error != CShopBilling.eERROR.eNONE)
			{
				return true;
			}
			if (!this.WaitNetwork())
			{
				break;
			}
			// SetPartyTrack has to run before SaveStoreData clears store_type, or it finds no
			// product to report.
			this.SetPartyTrack();
			this.SaveStoreData(string.Empty, string.Empty, string.Empty, string.Empty);
			this.m_iSelectString = string.Empty;
			return true;
		}
		return false;
	}

	/// <summary>
	/// Buys the product at m_iSelectNum. purchaseSucceededEvent saves the receipt and consumes the
	/// product without setting m_Response. The response comes from the consume handler, which also
	/// starts the buy-stone request, or from a purchase or consume failure.
	/// </summary>
	private bool FuncPurchase()
	{
		CShopParam shopParam = CMonoSingleton<CParamManager>.Instance.m_ShopParam;
		switch (this.m_iSubProgress)
		{
		case 0:
			this.m_Response = false;
			this.m_Error = CShopBilling.eERROR.eNONE;
			this.m_iSelectString = shopParam.GetStoneSaleListData(this.m_iSelectNum).product_id;
			GoogleIAB.purchaseProduct(this.m_iSelectString);
			this.m_iSubProgress++;
			break;
		case 1:
			if (!this.m_Response)
			{
				break;
			}
			// A cancelled purchase (eCANCEL) or a failed consume (eCONSUME) ends here without any
			// server request.
			if (this.m_Error != CShopBilling.eERROR.eNONE)
			{
				return true;
			}
			this.m_iSubProgress++;
			break;
		case 2:
			// Waits on the buy-stone request that consumePurchaseSucceededEvent started.
			if (!this.WaitNetwork())
			{
				break;
			}
			this.SetPartyTrack();
			this.SaveStoreData(string.Empty, string.Empty, string.Empty, string.Empty);
			this.m_iSelectString = string.Empty;
			return true;
		}
		return false;
	}

	/// <summary>
	/// Resends a receipt left in the save data, and ends at once if none is stored.
	/// </summary>
	private bool FuncRestore()
	{
		switch (this.m_iSubProgress)
		{
		case 0:
			if (!this.CheckStoreData())
			{
				return true;
			}
			this.m_iSubProgress++;
			break;
		case 1:
			if (!this.WaitNetwork())
			{
				break;
			}
			this.SetPartyTrack();
			this.SaveStoreData(string.Empty, string.Empty, string.Empty, string.Empty);
			this.m_iSelectString = string.Empty;
			return true;
		}
		return false;
	}

	/// <summary>
	/// Reports a tracking event and a fixed amount for the product id saved as store_type. Each
	/// case matches two spellings of an id, and an id that matches no case sends nothing.
	/// Exceptions are logged and swallowed, so a tracking error does not stop the sequence's next
	/// steps.
	/// </summary>
	private void SetPartyTrack()
	{
		try
		{
			CMonoSingleton<CSaveDataManager>.Instance.Load<CUserParameter>(CSaveDataManager.eDATA_TYPE.eUSER_DATA);
			CUserParameter data = CMonoSingleton<CSaveDataManager>.Instance.GetData<CUserParameter>(CSaveDataManager.eDATA_TYPE.eUSER_DATA);
			string store_type = data.store_type;
			switch (store_type)
			{
			case "jp.co.sollazo.schoolstardream.starcrystal1":
			case "jp.co.sollazo.schoolstardream.starcrystal001":
				CPartyTrack.SendPartyTrack(CPartyTrack.PARTYTRACK_TYPE.BUY_STARCRYSTAL1);
				CPartyTrack.SendPartyTrackPayment(120.0);
				break;
			case "jp.co.sollazo.schoolstardream.starcrystal6":
			case "jp.co.sollazo.schoolstardream.starcrystal006":
				CPartyTrack.SendPartyTrack(CPartyTrack.PARTYTRACK_TYPE.BUY_STARCRYSTAL6);
				CPartyTrack.SendPartyTrackPayment(480.0);
				break;
			case "jp.co.sollazo.schoolstardream.starcrystal12":
			case "jp.co.sollazo.schoolstardream.starcrystal012":
				CPartyTrack.SendPartyTrack(CPartyTrack.PARTYTRACK_TYPE.BUY_STARCRYSTAL12);
				CPartyTrack.SendPartyTrackPayment(840.0);
				break;
			case "jp.co.sollazo.schoolstardream.starcrystal30":
			case "jp.co.sollazo.schoolstardream.starcrystal030":
				CPartyTrack.SendPartyTrack(CPartyTrack.PARTYTRACK_TYPE.BUY_STARCRYSTAL30);
				CPartyTrack.SendPartyTrackPayment(2000.0);
				break;
			case "jp.co.sollazo.schoolstardream.starcrystal60":
			case "jp.co.sollazo.schoolstardream.starcrystal060":
				CPartyTrack.SendPartyTrack(CPartyTrack.PARTYTRACK_TYPE.BUY_STARCRYSTAL60);
				CPartyTrack.SendPartyTrackPayment(3800.0);
				break;
			case "jp.co.sollazo.schoolstardream.starcrystal82":
			case "jp.co.sollazo.schoolstardream.starcrystal082":
				CPartyTrack.SendPartyTrack(CPartyTrack.PARTYTRACK_TYPE.BUY_STARCRYSTAL82);
				CPartyTrack.SendPartyTrackPayment(4800.0);
				break;
			}
		}
		catch (Exception)
		{
			Debug.LogError("Shop:PartyTrack Error");
		}
	}

	public void StartInit()
	{
		this.StartFunc(1);
	}

	/// <summary>
	/// Setting the index after StartFunc still works, because FuncPurchase first reads it in Update
	/// on a later frame.
	/// </summary>
	public void StartPurchase(int a_iSelect)
	{
		this.StartFunc(2);
		this.m_iSelectNum = a_iSelect;
	}

	public void StartRestore()
	{
		this.StartFunc(3);
	}

	/// <summary>
	/// Ignored while any sequence is running, so only one runs at a time. Callers can poll isWait
	/// to know when to start the next one.
	/// </summary>
	private void StartFunc(int a_iMode)
	{
		if (this.m_iProgress != 0)
		{
			return;
		}
		this.m_iProgress = a_iMode;
		this.m_iSubProgress = 0;
	}

	public bool isWait()
	{
		return this.m_iProgress != 0;
	}

	public CShopBilling.eERROR GetError()
	{
		return this.m_Error;
	}

	/// <summary>
	/// Returns the field itself, which the next successful inventory query replaces.
	/// </summary>
	public List<GooglePurchase> GetPurchase()
	{
		return this.m_Purchases;
	}

	public List<GoogleSkuInfo> GetProduct()
	{
		return this.m_Products;
	}

	/// <summary>
	/// Linear search by product id. Returns null when nothing matches, which includes any call made
	/// before an inventory query has succeeded.
	/// </summary>
	public GoogleSkuInfo GetProductData(string a_Product)
	{
		for (int i = 0; i < this.m_Products.Count; i++)
		{
			if (this.m_Products[i].productId == a_Product)
			{
				return this.m_Products[i];
			}
		}
		return null;
	}

	/// <summary>
	/// Writes the four store fields into the user save data and saves it. The sequences pass empty
	/// strings to clear a finished purchase, while purchaseSucceededEvent passes the receipt,
	/// signature and product id.
	/// </summary>
	private void SaveStoreData(string receipt, string signature, string transaction, string type)
	{
		CMonoSingleton<CSaveDataManager>.Instance.Load<CUserParameter>(CSaveDataManager.eDATA_TYPE.eUSER_DATA);
		CMonoSingleton<CSaveDataManager>.Instance.Save(CSaveDataManager.eDATA_TYPE.eUSER_DATA);
		CUserParameter data = CMonoSingleton<CSaveDataManager>.Instance.GetData<CUserParameter>(CSaveDataManager.eDATA_TYPE.eUSER_DATA);
		data.store_receipt = receipt;
		data.store_signature = signature;
		data.store_transaction = transaction;
		data.store_type = type;
		CMonoSingleton<CSaveDataManager>.Instance.Save(CSaveDataManager.eDATA_TYPE.eUSER_DATA);
	}

	private bool CheckStoreData()
	{
		CMonoSingleton<CSaveDataManager>.Instance.Load<CUserParameter>(CSaveDataManager.eDATA_TYPE.eUSER_DATA);
		CMonoSingleton<CSaveDataManager>.Instance.Save(CSaveDataManager.eDATA_TYPE.eUSER_DATA);
		CUserParameter data = CMonoSingleton<CSaveDataManager>.Instance.GetData<CUserParameter>(CSaveDataManager.eDATA_TYPE.eUSER_DATA);
		// A non-empty saved receipt belongs to a purchase whose sequence never reached its
		// clearing step, so it is sent again with its signature. The request starts here, and
		// FuncRestore then waits on it.
		if (data.store_receipt != string.Empty)
		{
			this.m_ReqBuyStone.SetBuyStoneReceipt(data.store_receipt);
			this.m_ReqBuyStone.SetBuyStoneSignature(data.store_signature);
			this.StartNetwork(this.m_ReqBuyStone);
			return true;
		}
		return false;
	}

	private void billingSupportedEvent()
	{
		Debug.Log("billingSupportedEvent");
		this.m_Response = true;
	}

	private void billingNotSupportedEvent(string error)
	{
		Debug.Log("billingNotSupportedEvent: " + error);
		this.m_Response = true;
		this.m_Error = CShopBilling.eERROR.eCANT_BUY;
	}

	private void queryInventorySucceededEvent(List<GooglePurchase> purchases, List<GoogleSkuInfo> skus)
	{
		Debug.Log(string.Format("queryInventorySucceededEvent. total purchases: {0}, total skus: {1}", purchases.Count, skus.Count));
		for (int i = 0; i < purchases.Count; i++)
		{
			Debug.Log(purchases[i].ToString());
		}
		for (int j = 0; j < skus.Count; j++)
		{
			Debug.Log(skus[j].ToString());
		}
		// Replaces both lists with the plugin's; nothing from earlier queries is kept.
		this.m_Purchases = purchases;
		this.m_Products = skus;
		this.m_Response = true;
	}

	private void queryInventoryFailedEvent(string error)
	{
		Debug.Log("queryInventoryFailedEvent: " + error);
		this.m_Response = true;
		this.m_Error = CShopBilling.eERROR.eLIST;
	}

	private void purchaseSucceededEvent(GooglePurchase purchase)
	{
		Debug.Log("purchaseSucceededEvent: " + purchase);
		string text;
		if ((text = string.Copy(purchase.originalJson)) == null)
		{
			text = null;
		}
		string receipt = text;
		// The receipt is written to the save data before consuming, so it is still stored if the
		// app stops before the server request completes.
		this.SaveStoreData(receipt, purchase.signature, string.Empty, this.m_iSelectString);
		CBugTrace.Log(text, 0);
		CBugTrace.Log(purchase.signature, 0);
		// No m_Response here: the handler for the consume result signals FuncPurchase.
		GoogleIAB.consumeProduct(purchase.productId);
	}

	private void purchaseFailedEvent(string error, int response)
	{
		Debug.Log("purchaseFailedEvent: " + error + ", response: " + response);
		this.m_Response = true;
		this.m_Error = CShopBilling.eERROR.eCANCEL;
	}

	private void consumePurchaseSucceededEvent(GooglePurchase purchase)
	{
		Debug.Log("consumePurchaseSucceededEvent: " + purchase);
		string str;
		if ((str = string.Copy(purchase.originalJson)) == null)
		{
			str = null;
		}
		// Starts the server request from inside the callback, so the step that follows waits on it
		// with WaitNetwork.
		this.m_ReqBuyStone.SetBuyStoneReceipt(str);
		this.m_ReqBuyStone.SetBuyStoneSignature(purchase.signature);
		this.StartNetwork(this.m_ReqBuyStone);
		this.m_Response = true;
	}

	private void consumePurchaseFailedEvent(string error)
	{
		Debug.Log("consumePurchaseFailedEvent: " + error);
		this.m_Response = true;
		this.m_Error = CShopBilling.eERROR.eCONSUME;
	}

	/// <summary>
	/// Only logs; no step waits on this event.
	/// </summary>
	private void purchaseCompleteAwaitingVerificationEvent(string purchaseData, string signature)
	{
		Debug.Log("purchaseCompleteAwaitingVerificationEvent. purchaseData: " + purchaseData + ", signature: " + signature);
	}
}
