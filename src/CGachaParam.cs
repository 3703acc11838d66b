/// <summary>
/// Holds the gacha list, the current and previous gacha item state, m_EjectWear and the player's
/// current gacha choices. SetGachaListParam loads the list, fills in missing banner data and copies
/// stone counts into the player status. SetGacharuParam then records a draw result: it moves the
/// current item state into m_PreGachaItem and refreshes matching tickets in the loaded list.
/// </summary>
public class CGachaParam
{
	// ガチャ一覧
	public CAsGacha[] m_GachaListArray;

	// ガチャのボーナス
	public bool m_bBonus;
	//選択したガチャ
	public int m_SelectGachaId;
	//消費するチケットの種類(ガチャする時の種類)
	public int m_SelectUseType;
	//選択した消費チケットID
	public int m_SelectUseTicketID;

	// ガチャで石のかけらを得たか
	public bool m_StoneCrumbFlag;

	// ガチャ用のItem保持
	public CAsGachaItem m_GachaItem = new CAsGachaItem();
	public CAsGachaItem m_PreGachaItem = new CAsGachaItem();

	// 天井に突き刺さっているwearの保持
	public CAsGachaEject m_EjectWear = new CAsGachaEject();




	public CGachaParam()
	{
	}

	
	public void DummyInit()
	{
	}


	//-------------------------------------------
	// ガチャのリスト情報を設定	
	//-------------------------------------------
	public void SetGachaListParam( CAsGetGachaList a_param )
	{
		if( a_param != null )
		{
			m_GachaItem = a_param.gacha_item;
			CAsGetNowPlayerStatusAll tmpPlayerParam = CMonoSingleton<CParamManager>.Instance.m_PlayerParam.GetPlayerParam();
			if( tmpPlayerParam != null )
			{
				// The player's stone counts are overwritten from the gacha response; they are left
				// alone when no player status is loaded.
				tmpPlayerParam.stone_num = m_GachaItem.stone_num;
				tmpPlayerParam.free_stone_num = m_GachaItem.free_stone_num;
			}
			m_GachaListArray = a_param.gacha_list;
			for( int i = 0; m_GachaListArray != null && i < m_GachaListArray.Length; i++ )
			{
				if( m_GachaListArray[i].resource_id == 0 )
				{
					m_GachaListArray[i].resource_id = 62;// ガチャのデフォルトid
				}
				if( m_GachaListArray[i].mini_resource_id == 0 )
				{
					m_GachaListArray[i].mini_resource_id = 63;// ガチャのデフォルトサムネ
				}
				if( string.IsNullOrEmpty( m_GachaListArray[i].sprite_name ) )
				{
					// Banner names use the 1-based position in two digits: the first gacha gets
					// "tex_24gbanner_01" and the tenth gets "tex_24gbanner_10".
					m_GachaListArray[i].sprite_name = "tex_24gbanner_"  + string.Format( "{0:D2}" , ( i + 1 ) );
				}
				if( string.IsNullOrEmpty( m_GachaListArray[i].mini_sprite_name ) )
				{
					m_GachaListArray[i].mini_sprite_name = "tex_20banner_"  + string.Format( "{0:D2}" , ( i + 1 ) );
				}
			}
			// ボーナス情報がゼロ以外ならボーナス実施中
			m_bBonus = ( a_param.bonus != 0 );
		}
	}
	//-------------------------------------------
	// ガチャの情報を取得
	//-------------------------------------------
	public CAsGacha GetGachaInfo( int a_iMstID)
	{
		CAsGacha rc = null;
		if( m_GachaListArray != null )
		{
			for( int i = 0; i < m_GachaListArray.Length; i++ )
			{
				if( a_iMstID == m_GachaListArray[i].mst_gacha_id )
				{
					rc = m_GachaListArray[i];
					break;
				}
			}
		}
		return rc;
	}

	//-------------------------------------------
	// ガチャチケットの情報を取得
	//-------------------------------------------
	public CAsGachaTicket GetGachaTicketInfo( int a_iGachaMstID, int a_TicketID )
	{
		CAsGachaTicket rc = null;
		// Returns null when the gacha id is unknown, when that gacha has no ticket list, or when
		// no ticket has a_TicketID.
		CAsGacha tmpAsGacha = GetGachaInfo( a_iGachaMstID );
		if( tmpAsGacha != null )
		{
			if( tmpAsGacha.gacha_ticket_list != null )
			{
				for( int i = 0; i < tmpAsGacha.gacha_ticket_list.Length; i++ )
				{
					if( a_TicketID == tmpAsGacha.gacha_ticket_list[i].usr_ticket_id )
					{
						rc = tmpAsGacha.gacha_ticket_list[i];
						break;
					}
				}
			}
		}
		return rc;
	}


	//-------------------------------------------
	// ガチャの結果を格納
	//-------------------------------------------
	public void SetGacharuParam( CAsGacharu a_param )
	{
		if( a_param != null )
		{
			// 天井に突き刺さっているwearの取得
			m_EjectWear = a_param.eject_wear;
			// Runs before m_GachaItem is replaced, so m_PreGachaItem holds the state from before
			// this draw.
			m_PreGachaItem = m_GachaItem;
			m_GachaItem = a_param.gacha_item;
			// Only a value of exactly 1 sets the flag.
			m_StoneCrumbFlag = ( a_param.stone_crumb_flag == 1 );
			if( m_GachaListArray != null && a_param.gacha_ticket_list != null )
			{
				// ガチャのチケット情報更新
				for( int i = 0; i < m_GachaListArray.Length; i++ )
				{
					if( m_GachaListArray[i].gacha_ticket_list != null )
					{
						for( int j = 0; j < m_GachaListArray[i].gacha_ticket_list.Length; j++ )
						{
							// a_param.gacha_ticket_list is a single ticket; it replaces every
							// entry with the same usr_ticket_id in every gacha's ticket list.
							if( m_GachaListArray[i].gacha_ticket_list[j].usr_ticket_id == a_param.gacha_ticket_list.usr_ticket_id )
							{
								m_GachaListArray[i].gacha_ticket_list[j] = a_param.gacha_ticket_list;
							}
						}
					}
				}
			}
		}
	}
}
