/*
 * Keeps the player's costume data in memory and answers lookups over it: owned wears, the user's
 * wear sets, a second list of all wear sets, catalog entries, per-wear character resources and the
 * last synthesis result. The lists are filled through Clear/Add pairs or through SetCostumeParam.
 * They are read back by index, by usr_wear_id or by set number, through linear scans that return
 * the first match. Name, skill and resource lookups join an owned wear's mst_wear_id to the master
 * wear table held by CTableManager. Equip checks join set numbers to idols held by CParamManager,
 * so both singletons must be loaded before those calls.
 */
using System.Collections.Generic;
using UnityEngine;

public class CCostumeParam
{
	// おまけ機能ステータス取得リスト
	CAsGetWearSetFavoriteAll m_WearSetFavoriteAll = null;
	// 衣装カタログリスト
	List<CAsMstWear> m_CosCatalogParam = new List<CAsMstWear>();
	// 衣装リスト
	List<CAsWear> m_CostumeParam = new List<CAsWear>();
	// 衣装セットリスト
	List<CAsWearSet> m_CostumeSetParam = new List<CAsWearSet>();
	// 衣装合成結果
	stSynthWearResult m_SynthWearResultParam = new stSynthWearResult();
	// マスタアイテムキャラクタリソース
	List<stMstWearResource> m_MstWearResource = new List<stMstWearResource>();
	// 全衣装セットリスト
	List<CAsWearSet> m_CostumeSetAllParam = new List<CAsWearSet>();

	/// <summary>
	/// Values count up from eMATERIAL = 1, so eFULLBODY is 2 and eACCESSORY_NONE is 12, the same
	/// value as ePARTS_ID_NAME_MAX; GetFirstPartsWear casts these to int to compare them with
	/// mst_wear_part_id.
	/// </summary>
	public enum eCOSTUME_PARTS_ID
	{
		eMATERIAL				= 1,
		eFULLBODY				,	// 全身
		eTOPS					,	// 上着
		eBOTTOMS				,	// 下着
		eACCESSORY_FULLFACE		,	// 全面アクセ
		eACCESSORY_HEAD			,	// 頭アクセ
		eACCESSORY_FACE			,	// 目鼻口アクセ
		eACCESSORY_EAR			,	// 耳アクセ
		eACCESSORY_ARM			,	// 手アクセ
		eACCESSORY_BACK			,	// 背中アクセ
		eACCESSORY_HIP			,	// 尻尾アクセ
		eACCESSORY_NONE			,	// アクセサリー無し
		ePARTS_ID_NAME_MAX		= 12,
	}

	public CCostumeParam()
	{
		// The struct's reference field would otherwise be null, so GetSynthWearResult hands out a
		// non-null after_synth_state even before SetSynthWearResult is first called.
		m_SynthWearResultParam.after_synth_state = new CAsSynthState();
	}

	/// <summary>
	/// Replaces the owned wear, catalog and user set lists with fixed sample data and leaves the
	/// all-set list, the resources and the synthesis result untouched. The sample sets list
	/// usr_wear_id "0" to "4", which match the first five sample wears, so set lookups and
	/// GetCosSetSumParam resolve against them.
	/// </summary>
	public void DummyInit()
	{
		// 衣装情報初期化
		m_CostumeParam.Clear();

		int[] so_no = new int[10] {6,7,5,0,0,0,0,0,0,0};

		// 衣装カタログリストの初期化
		m_CosCatalogParam.Clear();
		for (int i = 0; i < 10; ++i)
		{
			CAsMstWear param = new CAsMstWear();
			param.accessory_mst_wear_part_id_bits = 0;
			param.dance_notes_adjust = 0;
			param.description = "sample";
			param.icon = new CAsWearIcon[5];
			for (int j = 0; j < 5; ++j)
			{
				CAsWearIcon icon = new CAsWearIcon();
				icon.resource_id = 0;
				icon.sprite_name = string.Empty;
				param.icon[j] = icon;
			}
			param.influence_notes_adjust = 0;
			param.mst_genre_id = 0;
			param.mst_skill_id = 0;
			param.mst_wear_id = i;
			param.mst_wear_part_id = 0;
			param.mst_wear_rarity_id = 0;
			param.name = "衣装"+i;
			param.possess_flag = 0;
			param.rhythm_notes_adjust = 0;
			param.skill_level = 0;
			param.skill_name = "skill" + i;
			param.usr_character_id = new string[5];
			for (int j = 0; j < 5; ++j)
			{
				param.usr_character_id[j] = i.ToString();
			}
			param.vocal_notes_adjust = 0;

			m_CosCatalogParam.Add(param);
		}

		// 衣装リストの初期化
		m_CostumeParam.Clear();
		for (int i = 0; i < 10; ++i)
		{
			CAsWear param = new CAsWear();
			param.coin = 0;
			param.experience = 0;
			param.limit_break_num = 0;
			param.lock_state = 0;
			param.max_base_up = 0;
			param.max_experience = 0;
			param.mst_wear_id = i;
			param.mst_wear_part_id = 0;
			param.mst_wear_rarity_id = 0;
			param.skill_level = 0;
			param.stone_crumb = 0;
			// This is string concatenation, not addition: i = 7 gives "2" followed by 1, that is
			// "21", so the sample owner ids cycle through "01", "11", "21", "31" and "41".
			param.usr_character_id = (i%5).ToString()+1;
			param.usr_wear_id = i.ToString();
			CAsWearStatus wear_status = new CAsWearStatus();
			wear_status.base_up = 0;
			// Each status scales i by a different power of ten: wear 3 gets dance 3, influence 30,
			// rhythm 300 and vocal 3000.
			wear_status.dance_notes = i*1;
			wear_status.influence_notes = i*10;
			wear_status.level = 1;
			wear_status.rhythm_notes = i*100;
			wear_status.vocal_notes = i*1000;

			param.wear_status = wear_status;

			m_CostumeParam.Add(param);
		}

		// 衣装セットリストの初期化
		m_CostumeSetParam.Clear();
		for (int i = 0; i < 9; ++i)
		{
			CAsWearSet param = new CAsWearSet();
			param.favorite_state = 0;
			param.name = "セット名"+i;
			param.num = i;
			// Every sample set belongs to character "1" and holds the same five ids; num equals
			// the loop index, 0 to 8.
			param.usr_character_id = "1";
			param.usr_wear_id_list = new string[5];
			for (int j = 0; j < 5; ++j)
			{
				param.usr_wear_id_list[j] = j.ToString();
			}
			param.usr_wear_set_id = i.ToString();

			m_CostumeSetParam.Add(param);
		}
	}


	////////////////////////
	// 衣装セット情報操作 //
	////////////////////////
	//---------------------------------------
	// 衣装リスト情報に衣装情報を追加
	//---------------------------------------
	public void AddCostumeParam(CAsWear a_Param)
	{
		// Adds without checking for an existing usr_wear_id; lookups by id then return whichever
		// copy was added first.
		m_CostumeParam.Add( a_Param );
	}
	//---------------------------------------
	// 衣装リスト情報のクリア
	//---------------------------------------
	public void CostumeParamClear()
	{
		m_CostumeParam.Clear();
	}
	//-------------------------------------------------------
	// 衣装リスト数の取得
	//-------------------------------------------------------
	public int GetCostumeMax()
	{
		return m_CostumeParam.Count;
	}
	//-------------------------------------------------------
	// 衣装セットリストの数取得
	//-------------------------------------------------------
	public int GetCostumeSetMax()
	{
		return m_CostumeSetParam.Count;
	}


	/////////////////////////
	// 衣装セットリスト操作 //
	/////////////////////////
	// Add
	//---------------------------------------
	// 衣装リスト情報にセット情報を追加
	//---------------------------------------
	public void AddCostumeSetParam(CAsWearSet a_Param)
	{
		m_CostumeSetParam.Add( a_Param );
	}
	//---------------------------------------
	// 衣装セットリスト情報のクリア
	//---------------------------------------
	public void CostumeSetParamClear()
	{
		m_CostumeSetParam.Clear();
	}

	//-------------------------------------------
	// 衣装セットに装飾されている衣装かどうか取得
	//-------------------------------------------
	public bool isEquipCostume(string a_usr_character_id, string a_usr_wear_id, int a_wear_detail_id)
	{
		bool rc = false;
		for(int i =0; i < CMonoSingleton<CParamManager>.Instance.m_IdolParam.GetIdolMax(); i++ ) 
		{
			CAsGetMyCharacter tmpIdolParam = CMonoSingleton<CParamManager>.Instance.m_IdolParam.GetIdolParam(i);
			if( tmpIdolParam.usr_character_id != a_usr_character_id )
			{
				continue;
			}

			foreach( CAsWearSet param in m_CostumeSetParam )
			{
				if( param.num != tmpIdolParam.wear_set_num )
				{
					continue;
				}
				string usr_wear_id = param.usr_wear_id_list[a_wear_detail_id];
				if( usr_wear_id == a_usr_wear_id )
				{
					rc = true;
				}
				// Only the first set carrying the idol's number is examined, whether or not the
				// slot matched.
				break;
			}
			// Stops after the first idol with a matching id; later idols with the same id are
			// never looked at.
			break;
		}
		return rc;
	}

	//-------------------------------------------
	// 衣装セットに装飾されているかどうか取得
	//-------------------------------------------
	public bool isEquipCostume(string a_usr_character_id, string a_usr_wear_id)
	{
		bool rc = false;
		for(int i =0; i < CMonoSingleton<CParamManager>.Instance.m_IdolParam.GetIdolMax(); i++ ) 
		{
			CAsGetMyCharacter tmpIdolParam = CMonoSingleton<CParamManager>.Instance.m_IdolParam.GetIdolParam(i);
			if( tmpIdolParam.usr_character_id != a_usr_character_id )
			{
				continue;
			}

			foreach( CAsWearSet param in m_CostumeSetParam )
			{
				if( param.num != tmpIdolParam.wear_set_num )
				{
					continue;
				}
				
				foreach( string usr_wear_id in param.usr_wear_id_list )
				{
					if( usr_wear_id == a_usr_wear_id )
					{
						rc = true;
						break;
					}
				}
				break;
			}
			break;
		}
		return rc;
	}

	// 全衣装セットでいずれかのアイドルに装備されているかどうか取得
	public bool isEquipCostumeAll( string a_usr_character_id, string a_usr_wear_id )
	{
		for( int i = 0; i < CMonoSingleton<CParamManager>.Instance.m_IdolParam.GetIdolMax(); i++ ) 
		{
			CAsGetMyCharacter tmpIdolParam = CMonoSingleton<CParamManager>.Instance.m_IdolParam.GetIdolParam(i);
			foreach( CAsWearSet param in m_CostumeSetAllParam )
			{
				if( param.num != tmpIdolParam.wear_set_num )
				{
					continue;
				}
				
				foreach( string usr_wear_id in param.usr_wear_id_list )
				{
					if( usr_wear_id == a_usr_wear_id )
					{
						return true;
					}
				}
			}
		}
		return false;
	}

	//-------------------------------------------------------
	// 衣装情報取得
	//-------------------------------------------------------
	public CAsWear GetCostumeParameter( int a_Index )
	{
		return m_CostumeParam[a_Index];
	}

	public CAsWearSet GetCostumeSetParameter( int a_Index )
	{
		return m_CostumeSetParam[a_Index];
	}
	//-------------------------------------------------------
	// セット番号から衣装セット取得
	//-------------------------------------------------------
	public CAsWearSet GetCostumeSetParamFromSetNum(int a_wear_set_num)
	{
		CAsWearSet rc = null;
		for( int i = 0; i < GetCostumeSetMax(); ++i )
		{
			if (m_CostumeSetParam[i].num == a_wear_set_num) {
				rc = m_CostumeSetParam[i];
				break;
			}
		}
		return rc;
	}

	//-------------------------------------------------------
	// 衣装リスト取得 usr_wear_idから親セットを取得
	//-------------------------------------------------------
	public CAsWearSet GetCostumeSetParamFromAllParam(string a_usr_wear_id)
	{
		for(int j = 0; j < GetCostumeWearSetAllParam().Count; ++j )
		{
			for(int k = 0; k < GetCostumeWearSetAllParam()[j].usr_wear_id_list.Length ; ++k )
			{
				if( GetCostumeWearSetAllParam()[j].usr_wear_id_list[k] == a_usr_wear_id)
				{
					return GetCostumeWearSetAllParam()[j];
				}
			}
		}
		return null;
	}
	//-------------------------------------------------------
	// お気に入りセットの取得
	//-------------------------------------------------------
	public CAsWearSet GetFavoriteCostumeSetParam()
	{
		CAsWearSet rc = null;
		for( int i = 0; i < GetCostumeSetMax(); ++i )
		{
			if (m_CostumeSetParam[i].favorite_state == 1) {
				rc = m_CostumeSetParam[i];
				break;
			}
		}
		return rc;
	}

	//-------------------------------------------------------
	// 衣装リスト情報からusr_wear_idで衣装を得る
	//-------------------------------------------------------
	public CAsWear GetCostumeParameter( string a_usr_wear_id )
	{
		CAsWear rc = null;
		for( int i = 0; i < GetCostumeMax(); ++i )
		{
			if (m_CostumeParam[i].usr_wear_id == a_usr_wear_id) {
				rc = m_CostumeParam[i];
				break;
			}
		}
		return rc;
	}

	//-------------------------------------------------------
	// 衣装リスト情報から名前を得る
	//-------------------------------------------------------
	public string GetCostumeName( CAsWear a_Wear )
	{
		// A null wear yields kCOSTUME_NONE without touching the master table.
		string rc = CDefine.kCOSTUME_NONE;
		if( a_Wear != null )
		{
			rc = GetCostumeName( a_Wear.mst_wear_id );
		}
		return rc;
	}

	//-------------------------------------------------------
	// 衣装リスト情報から名前を得る
	//-------------------------------------------------------
	public string GetCostumeName( int a_mst_wear_id )
	{
		// Rows whose mst_wear_part_id is 12 are skipped and the scan goes on, so kCOSTUME_NONE
		// comes back both when no row has the id and when the only matching rows have part 12.
		CMstWear.CMstWearData[] Costume = CMonoSingleton<CTableManager>.Instance.m_MstWear.mst_wear;
		for( int i = 0; i < Costume.Length; i++ )
		{
			int mst_wear_id = Costume[i].id;
			// アイテムＩＤ不正チェック
			if( mst_wear_id == a_mst_wear_id && Costume[i].mst_wear_part_id != 12)
			{
				return Costume[i].name;
			}
		}

		return CDefine.kCOSTUME_NONE;
	}

	
	//------------------------------
	// セット全体のスキル名リストを作る
	//------------------------------
	public List<string> GetSkillNameSet( int a_wear_set_num )
	{
		List<string> rcList = new List<string>();
		List<int> slevelList = new List<int>();

		CAsWear wear = null;
		CAsWearSet asWearSet = null;
		// アイテム情報の生成
		foreach( CAsWearSet param in m_CostumeSetParam )
		{
			if( param.num == a_wear_set_num )
			{
				asWearSet = param;
				break;
			}
		}
		string skill_name = string.Empty;
		foreach( string usr_wear_id in asWearSet.usr_wear_id_list )
		{
			// 衣装の取得
			wear = GetCostumeParameter( usr_wear_id );

			// 同じスキルはなしで代入
			skill_name = GetSkillName( usr_wear_id );
			// GetSkillName returns something other than kSKILL_NONE only after finding this
			// usr_wear_id in m_CostumeParam, so wear, found by the same first-match scan, is
			// non-null inside this branch.
			if( skill_name != CDefine.kSKILL_NONE )
			{
				bool next = false;
				for( int i = 0; i < rcList.Count; ++i )
				{
					// slevelList is kept parallel to rcList, so slevelList[i] is the level stored
					// with rcList[i].
					if( skill_name == rcList[i] && wear.skill_level <= slevelList[i] )
					{
						next = true;
						break;
					}
				}
				if( next == false )
				{
					rcList.Add( skill_name );
					slevelList.Add( wear.skill_level );
				}
			}
		}

		// なしの場合
		if( rcList.Count <= 0 )
		{
			rcList.Add( CDefine.kSKILL_NONE );
		}else
		{
			// The level suffix is added only after all slots are processed, because the comparison
			// above works on bare names.
			for( int i = 0; i < rcList.Count; ++i )
			{
				rcList[i] = rcList[i] + " Lv" + slevelList[i]; 
			}
		}

		return rcList;
	}

	//-------------------------------------------------------
	// スキル名を得る
	//-------------------------------------------------------
	public string GetSkillName( string a_usr_wear_id )
	{
		CMstWear.CMstWearData[] Costume = CMonoSingleton<CTableManager>.Instance.m_MstWear.mst_wear;
		string rc = CDefine.kSKILL_NONE;
		for( int i = 0; i < m_CostumeParam.Count; i++ )
		{// CAsWearのid
			// CAsWear と CMstWearDataを合わせる
			if( m_CostumeParam[i].usr_wear_id == a_usr_wear_id )
			{// CAsWearのid
				for( int j = 0; j < Costume.Length; j++ )
				{// CMstWearDataのid
					if( Costume[j].id == m_CostumeParam[i].mst_wear_id )
					{
						// マスタ名を取ってくる
						rc = CMonoSingleton<CTableManager>.Instance.m_MstSkill.GetMstSkillName( Costume[j].mst_skill_id );

						// 代入回避
						if( string.IsNullOrEmpty( rc ) == true )
						{
							rc = CDefine.kSKILL_NONE;
						}
						break;
					}
				}
				break;
			}
		}
		return rc;
	}

	//-------------------------------------------------------
	// スキルの内容を得る
	//-------------------------------------------------------
	public string GetSkillInfo( string a_usr_wear_id, int a_skill_level )
	{
		CMstWear.CMstWearData[] Costume = CMonoSingleton<CTableManager>.Instance.m_MstWear.mst_wear;
		string rc = string.Empty;
		for( int i = 0; i < m_CostumeParam.Count; i++ )
		{// CAsWear
			if( m_CostumeParam[i].usr_wear_id == a_usr_wear_id )
			{
				for( int j = 0; j < Costume.Length; j++ )
				{// CMstWearData
					if( Costume[j].id == m_CostumeParam[i].mst_wear_id )
					{
						// スキル詳細がある場合
						if( CMonoSingleton<CTableManager>.Instance.m_MstSkillDetail.GetMstSkillDetail(
							Costume[j].mst_skill_id, a_skill_level ) != null )
						{
							// 番号のスキルのデータを取ってくる
							rc = CMonoSingleton<CTableManager>.Instance.m_MstSkillDetail.
								GetMstSkillDetail( Costume[j].mst_skill_id, a_skill_level ).detail;
						}
						break;
					}
				}
				break;
			}
		}
		return rc;
	}

	//------------------------------------------
	// 衣装カタログ情報の取得
	//------------------------------------------
	public CAsMstWear GetCotumeCatalogParam( int a_iIndex )
	{
		// No bounds check; a_iIndex must be below GetCotumeCatalogParamMax.
		return m_CosCatalogParam[a_iIndex];
	}
	public void AddCotumeCatalogParam( CAsMstWear a_Param )
	{
		m_CosCatalogParam.Add( a_Param );
	}
	public int GetCotumeCatalogParamMax()
	{
		return m_CosCatalogParam.Count;
	}
	public void CotumeCatalogParamClear()
	{
		m_CosCatalogParam.Clear();
	}

	//-------------------------------------------------------
	// 衣装idからマスタ衣装情報を得る
	//-------------------------------------------------------
	public CMstWear.CMstWearData GetMstWear(int a_mst_wear_id)
	{
		// Returns the first master row with this id, or null; GetResourceID uses that null to
		// return 0 early.
		CMstWear.CMstWearData rc = null;
		CMstWear.CMstWearData[] Costume = CMonoSingleton<CTableManager>.Instance.m_MstWear.mst_wear;
		foreach( CMstWear.CMstWearData param in Costume)
		{
			if( param.id == a_mst_wear_id )
			{
				rc = param;
				break;
			}
		}
		return rc;
	}

	//-------------------------------------------------------
	// 衣装が含まれているセット番号を返す
	//-------------------------------------------------------
	public int GetCostumeSetNum(string a_usr_wear_id)
	{
		foreach( CAsWearSet param in m_CostumeSetParam)
		{
			foreach( string usr_wear_id in param.usr_wear_id_list)
			{
				if( usr_wear_id == a_usr_wear_id )
				{
					return param.num;
				}
			}
		}
		return -1;
	}

	//-------------------------------------------
	// 全衣装セットから衣装が含まれているセット番号を返す
	//-------------------------------------------
	public int GetCostumeSetNumAll(string a_usr_wear_id)
	{
		foreach( CAsWearSet param in m_CostumeSetAllParam)
		{
			foreach( string usr_wear_id in param.usr_wear_id_list)
			{
				if( usr_wear_id == a_usr_wear_id )
				{
					return param.num;
				}
			}
		}

		return -1;
	}

	//-------------------------------------------
	// 衣装情報を設定する
	//-------------------------------------------
	public void SetCostumeParam( CAsWear[] a_WearArray, CAsWearSet[] a_WearSetArray )
	{
		// Writes into the CParamManager singleton's costume data, which need not be this instance,
		// and clears both its wear and set lists first. a_WearArray must be non-null; a null
		// a_WearSetArray leaves the set list empty.
		CMonoSingleton<CParamManager>.Instance.m_CostumeParam.CostumeParamClear();
		CMonoSingleton<CParamManager>.Instance.m_CostumeParam.CostumeSetParamClear();

		foreach(CAsWear param in a_WearArray)
		{
			CMonoSingleton<CParamManager>.Instance.m_CostumeParam.AddCostumeParam( param );
		}
		if(a_WearSetArray != null )
		{
			foreach(CAsWearSet param in a_WearSetArray )
			{
				CMonoSingleton<CParamManager>.Instance.m_CostumeParam.AddCostumeSetParam( param );
			}
		}
	}
		
	/// <summary>
	/// Adds one status field over every slot of a_WearSet, skipping ids that have no owned wear;
	/// any status outside the four handled cases gives 0. With the DummyInit data, a set holding
	/// "0" to "4" sums dance to 0+1+2+3+4 = 10 and vocal to 10000.
	/// </summary>
	public int GetCosSetSumParam(CAsWearSet a_WearSet ,CIdolParam.eSTATUS_PARAM a_Param)
	{
		int rc = 0;
		switch(a_Param)
		{
		case CIdolParam.eSTATUS_PARAM.eDANCE:
			{
				foreach( string usr_wear_id in a_WearSet.usr_wear_id_list )
				{
					CAsWear tmp = GetCostumeParameter(usr_wear_id);
					if( tmp != null )
					{
						rc += tmp.wear_status.dance_notes;
					}
				}
			}
			break;
		case CIdolParam.eSTATUS_PARAM.eINFLUENCE:
			{
				foreach( string usr_wear_id in a_WearSet.usr_wear_id_list )
				{
					CAsWear tmp = GetCostumeParameter(usr_wear_id);
					if( tmp != null )
					{
						rc += tmp.wear_status.influence_notes;
					}
				}
			}
			break;
		case CIdolParam.eSTATUS_PARAM.eRHYTHUM:
			{
				foreach( string usr_wear_id in a_WearSet.usr_wear_id_list )
				{
					CAsWear tmp = GetCostumeParameter(usr_wear_id);
					if( tmp != null )
					{
						rc += tmp.wear_status.rhythm_notes;
					}
				}
			}
			break;
		case CIdolParam.eSTATUS_PARAM.eVOCAL:
			{
				foreach( string usr_wear_id in a_WearSet.usr_wear_id_list )
				{
					CAsWear tmp = GetCostumeParameter(usr_wear_id);
					if( tmp != null )
					{
						rc += tmp.wear_status.vocal_notes;
					}
				}
			}
			break;
		default:
			break;
		}

		return rc;
	}

	/// <summary>
	/// Picks the resource table for the wear, then the first row for a_mst_character_id, then the
	/// color entry for a_mst_wear_color_id (1 by default), then the slot for a_mst_class_id.
	/// Returns 0 when the master row is missing, when the wear's part id is 1 (eMATERIAL), when no
	/// resource table exists, or when no character or color entry matches.
	/// </summary>
	public int GetResourceID(int a_mst_character_id,int a_mst_wear_id,int a_mst_class_id,int a_mst_wear_color_id = 1)
	{
		int rc = 0;
		int num = 0;
		CMstWear.CMstWearData tmpMstWearData = GetMstWear( a_mst_wear_id );
		if(tmpMstWearData == null)
		{
			return rc;
		}
		//ボディの場合
		if( tmpMstWearData.mst_wear_part_id == 1 )
		{
			rc = 0;
			Debug.LogError("[GetIdolResourceID] MstWearPartID Error! -> MATERIAL");
		}else if( tmpMstWearData != null )
		{
			//アイテムの場合
			stMstWearResource tmpMstWearResource = GetMstWearResource( tmpMstWearData.id);
			if( tmpMstWearResource != null )
			{
				foreach( CAsMstWearResource tmpWearResource in tmpMstWearResource.wear_resource_list)
				{
					//キャラクターIDが違う場合
					if( tmpWearResource.mst_character_id != a_mst_character_id)
					{
						continue;
					}
					//カラーIDが一致する場合
					foreach( CAsMstWearColorResource tmpWearColorResource in tmpWearResource.wear_color_resource)
					{
						if( tmpWearColorResource.mst_wear_color_id == a_mst_wear_color_id )
						{
							// Class ids are taken as 1-based: class 1 reads resource_id[0] and
							// class 3 reads resource_id[2].
							num = tmpWearColorResource.resource_id[a_mst_class_id-1];
							break;
						}
					}
					// Assigned even when no color matched, in which case num is still 0; only the
					// first row for this character is consulted.
					rc = num;
					break;
				}
			}
			else
			{
				Debug.LogError("[GetResourceID] mst_wear_id Error:"+tmpMstWearData.id);
			}
		}
		return rc;
	}


	// 衣装合成結果情報の取得
	public stSynthWearResult GetSynthWearResult()
	{
		// stSynthWearResult is a struct, so the caller gets a copy; setting synth_flg or
		// next_experience on it leaves the stored result unchanged, though after_synth_state still
		// refers to the same object.
		return m_SynthWearResultParam;
	}
	
	// 衣装合成結果情報を保存
	public void SetSynthWearResult(int a_synth_flg, int a_next_experience, CAsSynthState a_after_synth_state)
	{
		m_SynthWearResultParam.synth_flg = a_synth_flg;
		m_SynthWearResultParam.next_experience = a_next_experience;
		// Stored as given; passing null replaces the empty state created in the constructor.
		m_SynthWearResultParam.after_synth_state = a_after_synth_state;
	}

	public struct stSynthWearResult
	{
		public int synth_flg;
		public int next_experience;
		public CAsSynthState after_synth_state;
	}

	// マスタ情報退避
	public class stMstWearResource
	{
		public int mst_wear_id;
		public CAsMstWearResource[] wear_resource_list;		// マスタアイテムキャラクタリソース情報
	}

	/// <summary>
	/// マスタアイテムキャラクタリソースクリア
	/// </summary>
	public void ClearMstWearResource()
	{
		m_MstWearResource.Clear();
	}

	/// <summary>
	/// マスタアイテムキャラクタリソースを追加
	/// </summary>
	public void AddMstWearResource( stMstWearResource a_Data )
	{
		m_MstWearResource.Add( a_Data );
	}

	/// <summary>
	/// マスタアイテムキャラクタリソースを取得
	/// </summary>
	public stMstWearResource GetMstWearResource( int a_mst_wear_id )
	{
		// List.Find returns the first entry whose mst_wear_id matches, or null when none does.
		return m_MstWearResource.Find(
			delegate(stMstWearResource a)
			{	// デリゲートで比較
				return a.mst_wear_id == a_mst_wear_id;
			});
	}


	//------------------------------------------
	//最初に見つかったアイテムタイプの衣装を返す (ただし該当アイテムタイプの衣装がない場合null)
	//------------------------------------------
	public CAsWear GetFirstPartsWear( string a_usr_character_id, eCOSTUME_PARTS_ID a_PartsID )
	{
		for( int i = 0; i < m_CostumeParam.Count; ++i )
		{
			if( m_CostumeParam[i].usr_character_id == a_usr_character_id && m_CostumeParam[i].mst_wear_part_id == (int)a_PartsID )
			{
				return m_CostumeParam[i];
			}
		}
		
		for( int i = 0; i < m_CostumeParam.Count; ++i )
		{
			if( m_CostumeParam[i].usr_character_id == "0" && m_CostumeParam[i].mst_wear_part_id == (int)a_PartsID )
			{
				return m_CostumeParam[i];
			}
		}
		
		return null;
	}


	//------------------------------------------
	// ウェア(おまけ機能)グループ取得
	//------------------------------------------
	public CAsGetWearSetFavoriteAll GetWearSetFavoriteAll()
	{
		return m_WearSetFavoriteAll;
	}
	public void SetWearSetFavoriteAll(CAsGetWearSetFavoriteAll a_Param)
	{
		m_WearSetFavoriteAll = a_Param;
	}

	//------------------------------------------
	// 全衣装セット情報の初期化
	// ＊set情報は２系統ある
	// 系統１：ユーザーが持っているセット
	// 系統２：マスタにある全セット情報
	//------------------------------------------
	public void ResetCostumeWearSetAllParam()
	{
		m_CostumeSetAllParam.Clear();
	}
	public void AddCostumeWearSetAllParam( CAsWearSet a_Param )
	{
		m_CostumeSetAllParam.Add( a_Param );
	}
	public List<CAsWearSet> GetCostumeWearSetAllParam()
	{
		return m_CostumeSetAllParam;
	}

	// 衣装棚に収納できる個数を報告
	//
	// [引数] a_usr_character_id	キャラクターのユーザーID
	public int GetShelfCount(string a_usr_character_id)
	{
		int count = 0;
		foreach(CAsWear item in m_CostumeParam)
		{
			// ユーザーIDの比較
			if (a_usr_character_id != item.usr_character_id)
			{
				continue;
			}

			// アクセサリー(パーツID=12)はカウントしない
			if (item.mst_wear_part_id == 12)
			{	// アクセサリー
				continue;
			}

			// カウント
			count++;
		}
		return count;
	}
}
