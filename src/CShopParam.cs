//--------------------------------------------------
//
// CShopParam.cs
// 
// 
//--------------------------------------------------

using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Caches shop data: this month's amount, the item store entries, the stone sale entries and a key
/// string. The buy results are written into the player status held by CParamManager, not into this
/// class.
/// </summary>
public class CShopParam
{
	private const int kBUY_LIST_MAX = 10;	//アイテム購入数リスト数

	private CAsGetAmountThisMonth					m_AmoutThisMonthParam = new CAsGetAmountThisMonth();

	private List<CAsGetItemStoreList>				m_ItemStoreListParam = new List<CAsGetItemStoreList>();

	private List<CAsGetStoneSaleList>				m_StoneSaleListParam = new List<CAsGetStoneSaleList>();

	private string									m_PublicKey = string.Empty;

	public void DummyInit()
	{
		// Zeroes the three fields of the object already held rather than creating a new one.
		m_AmoutThisMonthParam.amount			= 0;
		m_AmoutThisMonthParam.stone_num			= 0;
		m_AmoutThisMonthParam.free_stone_num	= 0;
	}

	public CAsGetAmountThisMonth GetAmoutThisMonthData()
	{
		return m_AmoutThisMonthParam;
	}

	public void SetAmoutThisMonthData( CAsGetAmountThisMonth a_Param )
	{
		m_AmoutThisMonthParam = a_Param;
	}

	//API結果からプレイヤー情報を更新する
	public void SetBuyStoneData( CAsBuyStone a_Param )
	{
		// Edits the status object taken from the player cache and then sets it back. When no
		// status is held, the response is dropped. Only the two stone counts change.
		CAsGetNowPlayerStatusAll playerParam = CMonoSingleton<CParamManager>.Instance.m_PlayerParam.GetPlayerParam();

		if( playerParam != null )
		{
			playerParam.free_stone_num = a_Param.free_stone_num;
			playerParam.stone_num = a_Param.stone_num;

			CMonoSingleton<CParamManager>.Instance.m_PlayerParam.SetPlayerParam( playerParam );
		}
	}	
	
	//API結果からプレイヤー情報を更新する
	public void SetBuyItemData(CAsBuyItem a_Param)
	{
		// Copies the same nine counters that SetPresentBoxPlayer updates, and drops the response
		// when no status is held.
		CAsGetNowPlayerStatusAll playerParam = CMonoSingleton<CParamManager>.Instance.m_PlayerParam.GetPlayerParam();

		if( playerParam != null )
		{
			playerParam.stone_num			= a_Param.stone_num;
			playerParam.free_stone_num		= a_Param.free_stone_num;
			playerParam.coin_num			= a_Param.coin_num;
			playerParam.wear_ticket_num		= a_Param.wear_ticket_num;
			playerParam.wear_ticket_gold_num = a_Param.wear_ticket_gold_num;
			playerParam.acce_ticket_num		= a_Param.acce_ticket_num;
			playerParam.drink_num			= a_Param.drink_num;
			playerParam.max_friend			= a_Param.max_friend;
			playerParam.max_common_closet	= a_Param.max_common_closet;

			CMonoSingleton<CParamManager>.Instance.m_PlayerParam.SetPlayerParam( playerParam );
		}
	}

	public int GetItemStoreListDataMax()
	{
		return m_ItemStoreListParam.Count;
	}

	public CAsGetItemStoreList GetItemStoreListData( int a_iNum )
	{
		return m_ItemStoreListParam[a_iNum];
	}

	/// <summary>
	/// Searches by store ID. With no match it returns the first entry instead of null, so callers
	/// get an entry whenever the list is not empty.
	/// </summary>
	public CAsGetItemStoreList GetItemStoreListData( string a_mst_item_store_id )
	{
		for( int loop = 0; loop < GetItemStoreListDataMax(); loop++ )
		{
			if( m_ItemStoreListParam[loop].mst_item_store_id == a_mst_item_store_id )
			{
				return m_ItemStoreListParam[loop];
			}
		}

		return m_ItemStoreListParam[0];
	}

	public void AddItemStoreListData( CAsGetItemStoreList a_Param )
	{
		m_ItemStoreListParam.Add( a_Param );		
	}

	public void ResetItemStoreListData()
	{
		m_ItemStoreListParam.Clear();
	}

	/// <summary>
	/// Returns the number of buy options on the matching store entry. Unlike the lookup above, it
	/// returns 0 when the ID is not found.
	/// </summary>
	public int GetItemBuyListDataMax( string a_mst_item_store_id )
	{
		for( int loop = 0; loop < GetItemStoreListDataMax(); loop++ )
		{
			if( m_ItemStoreListParam[loop].mst_item_store_id == a_mst_item_store_id )
			{
				return m_ItemStoreListParam[loop].item_buy_list.Length;
			}
		}

		return 0;
	}

	public int GetStoneSaleListDataMax()
	{
		return m_StoneSaleListParam.Count;
	}

	public CAsGetStoneSaleList GetStoneSaleListData( int a_iNum )
	{
		return m_StoneSaleListParam[a_iNum];
	}

	public void AddStoneSaleListData( CAsGetStoneSaleList a_Param )
	{
		m_StoneSaleListParam.Add( a_Param );
	}
	
	public void ResetStoneSaleListData()
	{
		m_StoneSaleListParam.Clear();
	}

	/// <summary>
	/// Stored as given. Nothing here checks or changes the string.
	/// </summary>
	public void SetPublicKey(string a_key)
	{
		m_PublicKey = a_key;
	}

	public string GetPublicKey()
	{
		return m_PublicKey;
	}
}
