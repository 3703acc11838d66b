/*
 * Sends server requests through CNetworkManager, one batch per Request call, and records each sent
 * request in the base class's m_Request list. Every request type is a long-lived object owned by
 * this class, so the setters configure the object that a later Request call sends. After a Request
 * call, m_bRequest blocks any further Request until it is cleared, and this class never clears it.
 */
using UnityEngine;

public class CShopNetwork : CSceneNetworkBase
{
	/// <summary>
	/// Request takes these values as an int and casts it straight to this enum, so the order of the
	/// values matters.
	/// </summary>
	public enum eREQUEST_TYPE
	{
		eREQUEST_START,
		eREQUEST_EXPAND_CLOSET,
		eREQUEST_EXPAND_COMMON_CLOSET,
		eREQUEST_HEAL_STAMINA,
		eREQUEST_HEAL_STAMINA_AFTER,
		eREQUEST_AMOUNT_THIS_MONTH,
		eREQUEST_BUY_STONE,
		eREQUEST_BUY_ITEM,
		eREQUEST_BUY_STONE_LIST,
		eREQUEST_BUY_ITEM_LIST,
		eREQUEST_GET_KEY,
		eREQUEST_CHECK_BUY_STONE
	}

	/// <summary>
	/// Each request object is reused for every send of its type, so values set on it remain until
	/// they are overwritten.
	/// </summary>
	private CGetNowPlayerStatusAllRequest m_ReqPlayerStatusAll = new CGetNowPlayerStatusAllRequest();

	private CAsGetMyCharacterRequest m_ReqMyCharacter = new CAsGetMyCharacterRequest();

	private CAsGetStoneSaleListRequest m_ReqStoneSaleList = new CAsGetStoneSaleListRequest();

	private CAsExpandClosetRequest m_ReqExpandCloset = new CAsExpandClosetRequest();

	private CAsExpandCommonClosetRequest m_ReqExpandCommonCloset = new CAsExpandCommonClosetRequest();

	private CAsHealStaminaRequest m_ReqHealStamina = new CAsHealStaminaRequest();

	private CAsGetAmountThisMonthRequest m_ReqAmountThisMonth = new CAsGetAmountThisMonthRequest();

	private CAsGetItemStoreListRequest m_ReqItemStoreList = new CAsGetItemStoreListRequest();

	private CAsBuyStoneRequest m_ReqBuyStone = new CAsBuyStoneRequest();

	private CAsBuyItemRequest m_ReqBuyItem = new CAsBuyItemRequest();

	private CCheckBuyStoneRequest m_ReqCheckBuyStone = new CCheckBuyStoneRequest();

	private CAsAndroidKeyRequest m_ReqAndroidKey = new CAsAndroidKeyRequest();

	private void Start()
	{
	}

	/// <summary>
	/// Forwards to the base Update so that its per-frame work still runs.
	/// </summary>
	private void Update()
	{
		base.Update();
	}

	/// <summary>
	/// Sends the requests for a_Type, all with the same second argument 2, and adds them to
	/// m_Request. A call made while m_bRequest is set is dropped, not queued.
	/// </summary>
	public override void Request(int a_Type)
	{
		if (this.m_bRequest)
		{
			return;
		}
		switch ((CShopNetwork.eREQUEST_TYPE)a_Type)
		{
		// The start batch sends four requests at once, and all four are tracked together in
		// m_Request.
		case CShopNetwork.eREQUEST_TYPE.eREQUEST_START:
			CMonoSingleton<CNetworkManager>.Instance.Request(this.m_ReqPlayerStatusAll, 2);
			CMonoSingleton<CNetworkManager>.Instance.Request(this.m_ReqMyCharacter, 2);
			CMonoSingleton<CNetworkManager>.Instance.Request(this.m_ReqStoneSaleList, 2);
			CMonoSingleton<CNetworkManager>.Instance.Request(this.m_ReqItemStoreList, 2);
			this.m_Request.Add(this.m_ReqPlayerStatusAll);
			this.m_Request.Add(this.m_ReqMyCharacter);
			this.m_Request.Add(this.m_ReqStoneSaleList);
			this.m_Request.Add(this.m_ReqItemStoreList);
			break;
		case CShopNetwork.eREQUEST_TYPE.eREQUEST_EXPAND_CLOSET:
			CMonoSingleton<CNetworkManager>.Instance.Request(this.m_ReqExpandCloset, 2);
			this.m_Request.Add(this.m_ReqExpandCloset);
			break;
		case CShopNetwork.eREQUEST_TYPE.eREQUEST_EXPAND_COMMON_CLOSET:
			CMonoSingleton<CNetworkManager>.Instance.Request(this.m_ReqExpandCommonCloset, 2);
			this.m_Request.Add(this.m_ReqExpandCommonCloset);
			break;
		case CShopNetwork.eREQUEST_TYPE.eREQUEST_HEAL_STAMINA:
			CMonoSingleton<CNetworkManager>.Instance.Request(this.m_ReqHealStamina, 2);
			this.m_Request.Add(this.m_ReqHealStamina);
			break;
		// Re-reads only the character data, reusing the same object the start batch sends.
		case CShopNetwork.eREQUEST_TYPE.eREQUEST_HEAL_STAMINA_AFTER:
			CMonoSingleton<CNetworkManager>.Instance.Request(this.m_ReqMyCharacter, 2);
			this.m_Request.Add(this.m_ReqMyCharacter);
			break;
		case CShopNetwork.eREQUEST_TYPE.eREQUEST_AMOUNT_THIS_MONTH:
			CMonoSingleton<CNetworkManager>.Instance.Request(this.m_ReqAmountThisMonth, 2);
			this.m_Request.Add(this.m_ReqAmountThisMonth);
			break;
		// Sends whatever receipt and signature SetBuyStoneReceipt and SetBuyStoneSignature stored
		// last.
		case CShopNetwork.eREQUEST_TYPE.eREQUEST_BUY_STONE:
			CMonoSingleton<CNetworkManager>.Instance.Request(this.m_ReqBuyStone, 2);
			this.m_Request.Add(this.m_ReqBuyStone);
			break;
		case CShopNetwork.eREQUEST_TYPE.eREQUEST_BUY_ITEM:
			CMonoSingleton<CNetworkManager>.Instance.Request(this.m_ReqBuyItem, 2);
			this.m_Request.Add(this.m_ReqBuyItem);
			break;
		case CShopNetwork.eREQUEST_TYPE.eREQUEST_BUY_STONE_LIST:
			CMonoSingleton<CNetworkManager>.Instance.Request(this.m_ReqStoneSaleList, 2);
			this.m_Request.Add(this.m_ReqStoneSaleList);
			break;
		case CShopNetwork.eREQUEST_TYPE.eREQUEST_BUY_ITEM_LIST:
			CMonoSingleton<CNetworkManager>.Instance.Request(this.m_ReqItemStoreList, 2);
			this.m_Request.Add(this.m_ReqItemStoreList);
			break;
		case CShopNetwork.eREQUEST_TYPE.eREQUEST_GET_KEY:
			CMonoSingleton<CNetworkManager>.Instance.Request(this.m_ReqAndroidKey, 2);
			this.m_Request.Add(this.m_ReqAndroidKey);
			break;
		case CShopNetwork.eREQUEST_TYPE.eREQUEST_CHECK_BUY_STONE:
			CMonoSingleton<CNetworkManager>.Instance.Request(this.m_ReqCheckBuyStone, 2);
			this.m_Request.Add(this.m_ReqCheckBuyStone);
			break;
		}
		// Set after the switch, so it blocks further calls for every type handled above.
		this.m_bRequest = true;
	}

	/// <summary>
	/// The setters only change a request object, so call them before the Request that sends it.
	/// </summary>
	public void SetExpandClosetCharacterID(string a_Param)
	{
		this.m_ReqExpandCloset.SetCharacterID(a_Param);
	}

	public void SetHealStaminaCharacterID(string a_Param)
	{
		this.m_ReqHealStamina.SetCharacterID(a_Param);
	}

	public void SetHealStaminaUseStone(int a_iStoneUse)
	{
		this.m_ReqHealStamina.SetUseStone(a_iStoneUse);
	}

	public void SetBuyStoneReceipt(string a_Param)
	{
		this.m_ReqBuyStone.SetBuyStoneReceipt(a_Param);
	}

	public void SetBuyStoneSignature(string a_Param)
	{
		this.m_ReqBuyStone.SetBuyStoneSignature(a_Param);
	}

	public void SetMstItemStoreID(string a_Param)
	{
		this.m_ReqBuyItem.SetMstItemStoreID(a_Param);
	}

	public void SetMstStoneStoreID(string a_Param)
	{
		// Configures the check request sent by eREQUEST_CHECK_BUY_STONE, not the buy request.
		this.m_ReqCheckBuyStone.SetMstStoneStoreID(a_Param);
	}
}
