//--------------------------------------------------
//
// CPlayerParam.cs
// プレイヤー情報のパラメータークラス
// 
//--------------------------------------------------

using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Holds the player status from the server, the item list and a management flag. The idol lookups
/// go through the manager's idol cache. Shop and present updates overwrite parts of the status in
/// place.
/// </summary>
public class CPlayerParam
{
	/// <summary>
	/// Null until DummyInit or SetPlayerParam runs. Methods that read this field directly need one
	/// of those calls first.
	/// </summary>
	private CAsGetNowPlayerStatusAll m_PlayerParam;

	private List<CAsGetItemList> m_ItemListParam = new List<CAsGetItemList>();

	private int m_ManagementFlag;

	/// <summary>
	/// Stored as plain values. No method here checks anything against MaxCoin or MaxPresent.
	/// </summary>
	private int m_iCoinMax = 0;
	private int m_iPresentMax = 0;

	public void DummyInit()
	{
		m_PlayerParam							= new CAsGetNowPlayerStatusAll();
		m_PlayerParam.name						= "ＳＡＭＰＬＥ";
		m_PlayerParam.usr_nickname_id_first		= "1";
		m_PlayerParam.usr_nickname_id_last		= "1";
		m_PlayerParam.comment					= "コメント";
		m_PlayerParam.stone_num					= 35;
		m_PlayerParam.free_stone_num			= 11;
		m_PlayerParam.coin_num					= 2754;
		m_PlayerParam.wear_ticket_num			= 2;
		m_PlayerParam.wear_ticket_gold_num		= 3;
		m_PlayerParam.acce_ticket_num			= 4;
		m_PlayerParam.drink_num					= 6;
		m_PlayerParam.max_friend				= 5;
		m_PlayerParam.usr_character_id_main		= "1";
		m_PlayerParam.invitation_code			= "ABCDEFG";
		m_PlayerParam.invitee					= 1;
		m_PlayerParam.max_common_closet			= 3;
		m_PlayerParam.mst_prefecture_id			= new int[3];
		m_PlayerParam.mst_landmark_id			= new int[3];

		CAsNickname nickFirst = new CAsNickname();
		nickFirst.usr_nickname_id = "1";
		nickFirst.nickname = "前半通り名";
		m_PlayerParam.nickname_first_list = new CAsNickname[1];
		m_PlayerParam.nickname_first_list[0] = nickFirst;

		CAsNickname nickLast = new CAsNickname();
		nickLast.usr_nickname_id = "1";
		nickLast.nickname = "後半通り名";
		m_PlayerParam.nickname_last_list = new CAsNickname[1];
		m_PlayerParam.nickname_last_list[0] = nickLast;

		m_iCoinMax = 9999999;
	}

	public int MaxCoin
	{
		set	{ m_iCoinMax = value; }
		get	{ return m_iCoinMax; }
	}

	public int MaxPresent
	{
		set	{ m_iPresentMax = value; }
		get	{ return m_iPresentMax; }
	}

	//プレイヤーパラメーター
	public string NumToCommaNumConv( int a_iNum )
	{
		// The "#,0" format groups thousands using the current culture's separator and always shows
		// at least one digit. Under a culture that uses commas, 2754 gives "2,754" and 0 gives
		// "0".
		string retStr = string.Format( "{0:#,0}", a_iNum );

		return retStr;
	}

	/// <summary>
	/// Appends each first-half nickname whose ID equals usr_nickname_id_first, then each
	/// second-half nickname whose ID equals usr_nickname_id_last. A null list or no match leaves
	/// that half empty. Several entries with the same ID are all appended.
	/// </summary>
	public string GetStreetName()
	{
		string retStr = string.Empty;
		//前半通り名
		CAsNickname[] nickArr = m_PlayerParam.nickname_first_list;
		if( nickArr != null )
		{
			for( int i = 0; i < nickArr.Length; i++ )
			{
				if( nickArr[i].usr_nickname_id == m_PlayerParam.usr_nickname_id_first )
				{
					retStr += nickArr[i].nickname;
				}
			}
		}

		//後半通り名
		CAsNickname[] nickLastArr = m_PlayerParam.nickname_last_list;
		if (nickLastArr != null)
		{
			for (int i = 0; i < nickLastArr.Length; i++)
			{
				if (nickLastArr[i].usr_nickname_id == m_PlayerParam.usr_nickname_id_last)
				{
					retStr += nickLastArr[i].nickname;
				}
			}
		}
		
		return retStr;
	}

	//全てのスターストーン
	public int GetAllStarStoneNum()
	{
		// Adds stone_num and free_stone_num. With the sample data this is 35 + 11 = 46.
		int num = m_PlayerParam.stone_num + m_PlayerParam.free_stone_num;

		return num;
	}

	//プレイヤーパラメーター取得
	public CAsGetNowPlayerStatusAll GetPlayerParam()
	{
		return m_PlayerParam;
	}

	public void SetPlayerParam( CAsGetNowPlayerStatusAll a_Param )
	{
		m_PlayerParam = a_Param;
	}

	/// <summary>
	/// Reads the status through the manager instance rather than this object's own field. It
	/// returns the master ID of the idol whose user character ID equals the main character ID. It
	/// returns 0 when no idol matches, and also 0 when the status is missing, in which case it logs
	/// a warning.
	/// </summary>
	public int GetSelectIdolMstID()
	{
		int retID = 0;
		CAsGetNowPlayerStatusAll playerParam = CMonoSingleton<CParamManager>.Instance.m_PlayerParam.GetPlayerParam();
		if( playerParam != null )
		{
			for (int i = 0; i < CMonoSingleton<CParamManager>.Instance.m_IdolParam.GetIdolMax(); i++)
			{
				if (CMonoSingleton<CParamManager>.Instance.m_IdolParam.GetIdolParam(i).usr_character_id == playerParam.usr_character_id_main)
				{
					retID = CMonoSingleton<CParamManager>.Instance.m_IdolParam.GetIdolParam(i).mst_character_id;
					break;
				}
			}
		}
		else
		{
			Debug.LogWarning("[GetSelectIdolMstID] CAsGetNowPlayerStatusAll null");
		}
		return retID;
	}

	/// <summary>
	/// Same search as GetSelectIdolMstID, but returns the idol's class ID instead.
	/// </summary>
	public int GetSelectIdolClassMstID()
	{
		int retID = 0;
		CAsGetNowPlayerStatusAll playerParam = CMonoSingleton<CParamManager>.Instance.m_PlayerParam.GetPlayerParam();
		if( playerParam != null )
		{
			for (int i = 0; i < CMonoSingleton<CParamManager>.Instance.m_IdolParam.GetIdolMax(); i++)
			{
				if (CMonoSingleton<CParamManager>.Instance.m_IdolParam.GetIdolParam(i).usr_character_id == playerParam.usr_character_id_main)
				{
					retID = CMonoSingleton<CParamManager>.Instance.m_IdolParam.GetIdolParam(i).mst_class_id;
					break;
				}
			}
		}
		else
		{
			Debug.LogWarning("[GetSelectIdolClassMstID] CAsGetNowPlayerStatusAll null");
		}
		return retID;
	}

	/// <summary>
	/// Same lookup for any user character ID. It returns 0 when no idol matches and logs no
	/// warning.
	/// </summary>
	public int GetIdolMstID( string a_sIdolID )
	{
		int retID = 0;

		for( int loop = 0; loop < CMonoSingleton<CParamManager>.Instance.m_IdolParam.GetIdolMax(); loop++ )
		{
			if( CMonoSingleton<CParamManager>.Instance.m_IdolParam.GetIdolParam(loop).usr_character_id == a_sIdolID )
			{
				retID = CMonoSingleton<CParamManager>.Instance.m_IdolParam.GetIdolParam(loop).mst_character_id;
				break;
			}
		}

		return retID;
	}

	/// <summary>
	/// Changes only the stored ID. The idol lookups above pick up the new main character on their
	/// next call.
	/// </summary>
	public void SetMainCharacter(string a_sID)
	{
		m_PlayerParam.usr_character_id_main = a_sID;
	}

	/// <summary>
	/// Copies nine counters from the present box response. Name, comment and nickname fields keep
	/// their values.
	/// </summary>
	public void SetPresentBoxPlayer( CAsCheckPresentBoxPlayer a_Param )
	{
		m_PlayerParam.acce_ticket_num = a_Param.acce_ticket_num;
		m_PlayerParam.coin_num = a_Param.coin_num;
		m_PlayerParam.drink_num = a_Param.drink_num;
		m_PlayerParam.free_stone_num = a_Param.free_stone_num;
		m_PlayerParam.max_common_closet = a_Param.max_common_closet;
		m_PlayerParam.max_friend = a_Param.max_friend;
		m_PlayerParam.stone_num = a_Param.stone_num;
		m_PlayerParam.wear_ticket_gold_num = a_Param.wear_ticket_gold_num;
		m_PlayerParam.wear_ticket_num = a_Param.wear_ticket_num;
	}

	/// <summary>
	/// Updates only the two stone counts and the shared closet size.
	/// </summary>
	public void SetExpandCommonClosetData( CAsExpandCommonCloset a_Param )
	{
		m_PlayerParam.stone_num = a_Param.stone_num;
		m_PlayerParam.free_stone_num = a_Param.free_stone_num;
		m_PlayerParam.max_common_closet = a_Param.max_common_closet;
	}

	public int GetItemListDataMax()
	{
		return m_ItemListParam.Count;
	}

	public CAsGetItemList GetItemListData( int a_iIndex )
	{
		return m_ItemListParam[a_iIndex];
	}

	/// <summary>
	/// Returns the first item with this master ID, or null when there is none.
	/// </summary>
	public CAsGetItemList GetItemListDataFromMstID( int a_mst_item_id )
	{
		for( int loop = 0; loop < m_ItemListParam.Count; loop++ )
		{
			if( m_ItemListParam[loop].mst_item_id == a_mst_item_id )
			{
				return m_ItemListParam[loop];
			}
		}
		return null;
	}

	public void AddItemListData( CAsGetItemList a_Param )
	{
		m_ItemListParam.Add( a_Param );
	}

	public void ResetItemListData()
	{
		m_ItemListParam.Clear();
	}

	public void SetManageMentFlag(int a_Flag)
	{
		m_ManagementFlag = a_Flag;
	}

	public int GetManageMentFlag()
	{
		return m_ManagementFlag;
	}
}
