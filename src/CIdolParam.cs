/*
 * Holds the player's owned idols and a separate list of newly distributed idols, and derives
 * display data from them: names, the equipped skill, costume resource and part IDs, and stat
 * totals. Lookups scan the owned list linearly, by user character ID or by master character ID.
 * The selected idol is the owned idol whose user ID equals usr_character_id_main in the player
 * status held by CParamManager. Costume queries use the idol's wear_set_num to pick a wear set
 * from CParamManager's costume data, and the set's usr_wear_id_list then maps each slot to a wear
 * record. The equipped-skill result is cached in one struct field and rebuilt when the equipped
 * skill's ID, master ID or level changes.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class CIdolParam
{
	#region Member
	/// <summary>
	/// DummyInit indexes the five dummy tables below with 0 to kIDOL_MAX-1, so each table must hold
	/// at least this many entries; each now holds exactly 13.
	/// </summary>
	public const int								kIDOL_MAX = 13;			// アイドル数
	const int										kALL_IDOL_MAX = 39;		// アイドル数(3部衣装18分)

	/// <summary>
	/// Owned idols in insertion order. Reads return the first entry with a matching ID, while
	/// SetIdolParam replaces every entry with that ID.
	/// </summary>
	List<CAsGetMyCharacter>							m_IdolParam = new List<CAsGetMyCharacter>();
	/// <summary>
	/// Filled by AddNewIdolParam and read by index. It is cleared separately from the owned list.
	/// </summary>
	List<CAsGetNewCharacter>						m_NewIdolParam = new List<CAsGetNewCharacter>();
	/// <summary>
	/// Zero until DummyInit sets it to 300 or a caller uses the MaxGenkiTime setter.
	/// </summary>
	int												m_iMaxGenkiTime;

	/// <summary>
	/// Cache used by GetNowEquipIdolSkill. Because stSkillData is a struct, callers get copies and
	/// cannot change the cached values.
	/// </summary>
	stSkillData										m_stSkillData = new stSkillData();

	#region DUMMY DATA

	/// <summary>
	/// Paired by index with FirstCharaName; DummyInit copies both into each dummy idol's name
	/// fields.
	/// </summary>
	string[]	LastCharaName = {
		"毬川", "新庄", "双葉", "五十嵐", "藤村",
		"榊",     "結祈",  "九十九", "冬木",  "日永",
		"蓮見",  "海波",  "御子沢", 
	};

	string[]	FirstCharaName = {
		"紅美",  "音子",  "さゆり",  "夏月",  "楠",
		"光葉", "静",    "琴海",   "唯花",  "千雪",
		"碧",    "小陽",  "艶乃", 
	};

	/// <summary>
	/// DummyInit copies one entry per dummy idol into mst_2d_assetbundle_id.
	/// </summary>
	int[]	ThumbnailIDTable = {
		4,  5,  6,  7,  8,
		9,  10, 11, 12, 13,
		14, 15, 16, 
	};
	/// <summary>
	/// Every value is 0, 1 or 2. DummyInit stores the values as mst_class_id.
	/// </summary>
	int[]	NowClassNumTable = {
		2, 1, 2, 0, 1,
		2, 0, 1, 2, 0,
		1, 2, 2,
	};
	/// <summary>
	/// DummyInit stores these values as open_mst_class_id.
	/// </summary>
	int[]	IdolOpenTable = {
		3, 3, 1, 1, 3,
		1, 3, 3, 3, 1,
		1, 1, 1,
	};
	#endregion

	#endregion

	#region Enum
	public enum eCLASS_TYPE
	{
		eCLASS_JS,		// JS
		eCLASS_JC,		// JC
		eCLASS_JK,		// JK
		eCLASS_MAX,
	}

	public enum ePARTS_TYPE
	{
		ePARTS_HEAD,		// 頭
		ePARTS_TOPS,		// 上
		ePARTS_BOTTOMS,		// 下
		ePARTS_MAX,
	}

	/// <summary>
	/// Selects what GetIdolPartsInfo returns for each worn item: eRES_ID asks CCostumeParam for a
	/// resource ID, and ePART_ID reads the part ID from the master wear row.
	/// </summary>
	enum ePARTS_INFO
	{
		eRES_ID,		// リソースID
		ePART_ID,		// パーツID
	}

	/// <summary>
	/// GetSelectIdolStatusSumParam handles all four stats. GetSelectIdoleStatusConf has no
	/// eINFLUENCE case, so that stat falls to default there and returns 0.
	/// </summary>
	public enum eSTATUS_PARAM
	{
		eRHYTHUM,	//センス
		eDANCE,		//ダンス
		eVOCAL,		//ボーカル
		eINFLUENCE,	//精神力
		eMAX,
	}
	#endregion

	#region Data
	/// <summary>
	/// Jagged table with 13 outer entries, each holding three rows of three ints. Several outer
	/// entries hold identical rows.
	/// </summary>
	public static int[][][] ModelNum = new int[][][] 
	{
		//人1
		new int[][]{
			new int[]{12,13,11},
			new int[]{9,10,8},
			new int[]{6,7,5},
		},
		//人2
		new int[][]{
			new int[]{30,31,29},
			new int[]{24,25,23},
			new int[]{27,28,26},
		},

		//人3
		new int[][]{
			new int[]{12,13,11},
			new int[]{9,10,8},
			new int[]{6,7,5},
		},

		//人4
		new int[][]{
			new int[]{12,13,11},
			new int[]{9,10,8},
			new int[]{6,7,5},
		},

		//人5
		new int[][]{
			new int[]{21,22,20},
			new int[]{15,16,14},
			new int[]{18,19,17},
		},

		//人6
		new int[][]{
			new int[]{12,13,11},
			new int[]{9,10,8},
			new int[]{6,7,5},
		},

		//人7
		new int[][]{
			new int[]{39,40,38},
			new int[]{33,34,32},
			new int[]{36,37,35},	
		},

		//人8
		new int[][]{
			new int[]{48,49,47},
			new int[]{42,43,41},
			new int[]{45,46,44},
		},

		//人9
		new int[][]{
			new int[]{57,58,56},
			new int[]{51,52,50},
			new int[]{54,55,53},
		},

		//人10
		new int[][]{
			new int[]{12,13,11},
			new int[]{9,10,8},
			new int[]{6,7,5},
		},

		//人11
		new int[][]{
			new int[]{12,13,11},
			new int[]{9,10,8},
			new int[]{6,7,5},
		},

		//人12
		new int[][]{
			new int[]{12,13,11},
			new int[]{9,10,8},
			new int[]{6,7,5},
		},

		//人13
		new int[][]{
			new int[]{12,13,11},
			new int[]{9,10,8},
			new int[]{6,7,5},
		},
	};

	#endregion

	#region Action
	// デバッグ用ダミーデータ作成
	public void DummyInit()
	{
		// Builds one owned idol per index. User ID strings run "1" to "13", master IDs run 1 to
		// 13, level counts down from 13 to 1, and stamina equals the index. The loop appends
		// without clearing, so a second call adds every ID again.
		for( int i = 0; i < kIDOL_MAX; ++i ) {
			CAsGetMyCharacter	RuntimeData = new CAsGetMyCharacter();

			RuntimeData.usr_character_id				=  (i+1).ToString();
			RuntimeData.mst_character_id				= i + 1;				// アイドル(MST_ID)
			RuntimeData.last_name						= LastCharaName[i];
			RuntimeData.first_name						= FirstCharaName[i];
			RuntimeData.mst_class_id					= NowClassNumTable[i];
			RuntimeData.mst_2d_assetbundle_id			= ThumbnailIDTable[i];	// サムネ
			RuntimeData.max_stamina						= 50;
			RuntimeData.stamina							= i;
			RuntimeData.next_heal_seconds				= 15;					// 回復時刻
			RuntimeData.level							= kIDOL_MAX - i;
			RuntimeData.experience						= 512;
			RuntimeData.next_level_experience			= 2525;
			RuntimeData.open_mst_class_id				= IdolOpenTable[i];
			// Each dummy idol gets five skills with level j+1 and master ID j+10. The user skill
			// IDs "1" to "5" repeat across all the idols.
			int	iSkillMax	= 5;
			RuntimeData.skill_list						= new CAsCharacterSkill[iSkillMax];
			for( int j = 0; j < iSkillMax; ++j ) {
				CAsCharacterSkill stSkillData = new CAsCharacterSkill();

				stSkillData.level						= j+1;
				stSkillData.mst_skill_id				= j+10;
				stSkillData.usr_character_skill_id		= (j+1).ToString();

				RuntimeData.skill_list[j]				= stSkillData;
			}
			m_IdolParam.Add( RuntimeData );
		}

		// Set once after the loop and not tied to any single idol.
		m_iMaxGenkiTime = 300;
	}

	// アイドルパラメータ取得
	public CAsGetMyCharacter GetIdolParam( int a_iIndex )
	{
		// Positional access with no bounds check. An index outside 0 to GetIdolMax()-1 throws
		// ArgumentOutOfRangeException from the list indexer.
		return m_IdolParam[a_iIndex];
	}

	public CAsGetMyCharacter GetIdolParam(string a_usr_character_id)
	{
		// Returns the first idol whose user ID has the same string content. On a miss it logs
		// whether the list is empty or the ID is unknown, then returns null.
		for( int i = 0; i < m_IdolParam.Count; ++i ) {
			if( m_IdolParam[i].usr_character_id == a_usr_character_id ) {
				return m_IdolParam[i];
			}
		}
		if( m_IdolParam != null ) {
			if( m_IdolParam.Count <= 0 ) {
				Debug.LogError("[GetIdolParam(string)] IdolParam Count0 Error" );
			} else {
				Debug.LogError("[GetIdolParam(string)] ID Error:" + a_usr_character_id );
			}
		}
		return null;
	}

	public CAsGetMyCharacter GetIdolParamFromMstID(int a_mst_character_id)
	{
		// Same search, keyed on the master character ID. If several owned idols share one master
		// ID, the one added earliest wins.
		for( int i = 0; i < m_IdolParam.Count; ++i ) {
			if( m_IdolParam[i].mst_character_id == a_mst_character_id ) {
				return m_IdolParam[i];
			}
		}
		if( m_IdolParam != null ) {
			if( m_IdolParam.Count <= 0 ) {
				Debug.LogError("[GetIdolParamFromMstID] IdolParam Count0 Error" );
			} else {
				Debug.LogError("[GetIdolParamFromMstID(string)] ID Error:" + a_mst_character_id.ToString() );
			}
		}
		return null;
	}

	// アイドルパラメータ追加
	public void AddIdolParam( CAsGetMyCharacter a_Param )
	{
		// Adds without checking for an existing user ID. If the ID is already present, lookups
		// keep returning the earlier entry, while SetIdolParam overwrites both.
		m_IdolParam.Add( a_Param );
	}

	// アイドル配布リスト追加
	public void AddNewIdolParam( CAsGetNewCharacter a_Param )
	{
		m_NewIdolParam.Add( a_Param );
	}

	// アイドル配布リスト取得
	public CAsGetNewCharacter GetNewIdolParam( int a_iIdx )
	{
		// An index at or past the end yields null instead of throwing. A negative index still
		// throws from the list indexer.
		if( m_NewIdolParam.Count <= a_iIdx ) {
			return null;
		}
		return m_NewIdolParam[a_iIdx];
	}

	// アイドル配布リスト数取得
	public int GetNewIdolMax()
	{
		return m_NewIdolParam.Count;
	}
	
	// アイドル配布リストクリア
	public void NewIdolParamClear()
	{
		m_NewIdolParam.Clear();
	}

	// アイドルパラメータクリア
	public void IdolParamClear()
	{
		m_IdolParam.Clear();
	}

	// アイドルのリソースIDを取得
	public int[] GetIdolResourceID(string a_usr_character_id,int a_mst_class_id)
	{
		// Resolves the idol's current wear set from its wear_set_num, then asks GetIdolPartsInfo
		// for resource IDs. The idol must be owned, because wear_set_num is read from the lookup
		// result directly.
		CAsGetMyCharacter	IdolParam = GetIdolParam(a_usr_character_id);
		CCostumeParam		CostumeParam = CMonoSingleton<CParamManager>.Instance.m_CostumeParam;
		//衣装セットの取得
		CAsWearSet			SetParam = CostumeParam.GetCostumeSetParamFromSetNum(IdolParam.wear_set_num);

		return GetIdolPartsInfo(ePARTS_INFO.eRES_ID,SetParam,a_usr_character_id,a_mst_class_id);
	}
	//衣装セットを指定して衣装を取得
	public int[] GetIdolResourceID(string a_usr_character_id, int a_mst_class_id,CAsWearSet a_SetParam)
	{
		// The wear set comes from the caller instead of the idol's own record. The master
		// character ID still comes from the stored idol.
		return GetIdolPartsInfo(ePARTS_INFO.eRES_ID,a_SetParam,a_usr_character_id,a_mst_class_id);
	}


	// 選択中のアイドルのリソースIDを取得
	public int[] GetSelectIdolResourceID()
	{
		// Passes the selected idol's own mst_class_id. The selected idol must exist, because its
		// fields are read directly.
		CAsGetMyCharacter	IdolParam = GetSelectIdolParam();
		return GetIdolResourceID( IdolParam.usr_character_id, IdolParam.mst_class_id );
	}

	// アイドルの衣装IDを取得
	public int[] GetIdolWearPartID(string a_usr_character_id,int a_mst_class_id)
	{
		// Same wear-set resolution as GetIdolResourceID, but it asks for part IDs instead of
		// resource IDs.
		CAsGetMyCharacter	IdolParam = GetIdolParam(a_usr_character_id);
		CCostumeParam		CostumeParam = CMonoSingleton<CParamManager>.Instance.m_CostumeParam;
		//衣装セットの取得
		CAsWearSet			SetParam = CostumeParam.GetCostumeSetParamFromSetNum( IdolParam.wear_set_num );

		return GetIdolPartsInfo(ePARTS_INFO.ePART_ID,SetParam,a_usr_character_id,a_mst_class_id);
	}
	//衣装セットを指定して衣装を取得
	public int[] GetIdolWearPartID(string a_usr_character_id,int a_mst_class_id, CAsWearSet a_SetParam)
	{
		return GetIdolPartsInfo(ePARTS_INFO.ePART_ID,a_SetParam,a_usr_character_id,a_mst_class_id);
	}

	/// <summary>
	/// Returns six ints, with slot i of the result matching position i of the wear set's
	/// usr_wear_id_list. Positions whose wear record is missing, and result slots beyond the list's
	/// length, stay 0. Example: a three-item list whose second user wear ID is unknown gives {r0,
	/// 0, r2, 0, 0, 0}.
	/// </summary>
	int[] GetIdolPartsInfo(ePARTS_INFO a_eInfo,CAsWearSet a_WearSet,string a_usr_character_id,int a_mst_class_id)
	{
		CCostumeParam		CostumeParam = CMonoSingleton<CParamManager>.Instance.m_CostumeParam;
		CAsGetMyCharacter	IdolParam = GetIdolParam(a_usr_character_id);

		int[] info_id = new int[6];
		for(int i = 0;i < info_id.Length;i++)
		{
			info_id[i] = 0;
		}

		for(int i = 0;i < a_WearSet.usr_wear_id_list.Length;i++)
		{
			//per user wear id -> wear parameter
			CAsWear			Data = CostumeParam.GetCostumeParameter(a_WearSet.usr_wear_id_list[i]);
			
			if( Data == null ) {
				continue;
			}
			switch(a_eInfo)
			{
				//resource id info
				case ePARTS_INFO.eRES_ID:
					// The resource ID depends on the idol's master character ID, the master wear
					// ID, the wear colour and the class passed in, which need not be the idol's
					// own class.
					info_id[i] = CostumeParam.GetResourceID(IdolParam.mst_character_id,Data.mst_wear_id,a_mst_class_id,Data.mst_wear_color_id );
					break;
				//part id info
				case ePARTS_INFO.ePART_ID:
					// Comes only from the master wear row, so colour and class have no effect on
					// it.
					info_id[i] = CostumeParam.GetMstWear(Data.mst_wear_id).mst_wear_part_id;
					break;
			}			
		}		

		return info_id;
	}
	#endregion

	#region Get-Set

	/// <summary>
	/// Returns null in three cases: the player status is missing, the owned list is empty, or no
	/// idol's user ID equals usr_character_id_main. The last case also logs every owned ID.
	/// </summary>
	public CAsGetMyCharacter GetSelectIdolParam()
	{
		CAsGetNowPlayerStatusAll	PlayerParam = CMonoSingleton<CParamManager>.Instance.m_PlayerParam.GetPlayerParam();
		
		if( PlayerParam != null ) {

			if(m_IdolParam.Count == 0) 
				return null;
			
			for (int i = 0; i < m_IdolParam.Count; ++i)
			{
				//player idol id == idol param·id
				if (m_IdolParam[i].usr_character_id == PlayerParam.usr_character_id_main)
				{
					return m_IdolParam[i];
				}
			}
			//error message 
			//not found selected idol
			Debug.LogWarning("[GetSelectIdolParam] ID Error:PlayerParam.usr_character_id_main=" + PlayerParam.usr_character_id_main);

			for (int i = 0; i < m_IdolParam.Count; ++i)
			{
				Debug.LogWarning("[GetSelectIdolParam] ID Error:this.m_IdolParam["+i+"].usr_character_id=" +m_IdolParam[i].usr_character_id);
			}
			
		}
		return null;
	}

	public void SetSelectIdolParam( CAsGetMyCharacter a_Param )
	{
		// Stores a_Param under the selected idol's ID. Nothing happens if the player status is
		// missing or no owned idol matches, and a_Param's own user ID is never compared.
		CAsGetNowPlayerStatusAll	PlayerParam = CMonoSingleton<CParamManager>.Instance.m_PlayerParam.GetPlayerParam();

		if( PlayerParam != null ) {
			SetIdolParam( PlayerParam.usr_character_id_main, a_Param );
	
		}
	}

	//player id ·player idol data to Set
	public void SetIdolParam( string a_usr_character_id, CAsGetMyCharacter a_Param )
	{
		// Replaces every entry with that ID instead of stopping at the first. With no match the
		// call changes nothing, and a_Param is not added.
		for( int i = 0; i < m_IdolParam.Count; ++i ) {
			if( m_IdolParam[i].usr_character_id == a_usr_character_id ) {
				m_IdolParam[i] = a_Param;
			}
		}

	}

	// 所持中のアイドル数を取得
	public int GetIdolMax()
	{
		return m_IdolParam.Count;
	}
	
	/// <summary>
	/// Writes to the idol that GetIdolParam returns and then stores it under a_CharaID.
	/// </summary>
	public void SetExpandClosetData( string a_CharaID, CAsExpandCloset a_Param )
	{
		CAsGetMyCharacter		IdolParam = GetIdolParam( a_CharaID );
		// a_CharaID must belong to an owned idol. GetIdolParam returns the stored object, so this
		// write already changes the list entry, and SetIdolParam then stores the same reference
		// again.
		IdolParam.max_closet = a_Param.max_closet;
		SetIdolParam( a_CharaID, IdolParam );

		//プレーヤるー石更新
		CAsGetNowPlayerStatusAll	PlayerParam = CMonoSingleton<CParamManager>.Instance.m_PlayerParam.GetPlayerParam();
		// Both stone counts in the response overwrite the player's values. Without player status
		// only the idol changes and a warning is logged.
		if( PlayerParam != null ) {
			PlayerParam.stone_num = a_Param.stone_num;
			PlayerParam.free_stone_num = a_Param.free_stone_num;
			CMonoSingleton<CParamManager>.Instance.m_PlayerParam.SetPlayerParam( PlayerParam );
		} else {
			Debug.LogWarning("[SetExpandClosetData] CAsGetNowPlayerStatusAll null" );
		}
	}

	// 元気を回復した
	public void SetHealStaminaData( string a_CharaID, CAsHealStamina a_Param )
	{
		CAsGetMyCharacter		IdolParam = GetIdolParam( a_CharaID );
		// Stamina is replaced with the response's value, not added to the current value; as above,
		// a_CharaID must be owned.
		IdolParam.stamina = a_Param.stamina;
		SetIdolParam( a_CharaID, IdolParam );

		//プレーヤるー石更新
		CAsGetNowPlayerStatusAll	PlayerParam = CMonoSingleton<CParamManager>.Instance.m_PlayerParam.GetPlayerParam();
		if( PlayerParam != null ) {
			PlayerParam.stone_num = a_Param.stone_num;
			PlayerParam.free_stone_num = a_Param.free_stone_num;
			// Besides both stone counts, the drink count is also copied into the player status.
			PlayerParam.drink_num = a_Param.drink_num;
			CMonoSingleton<CParamManager>.Instance.m_PlayerParam.SetPlayerParam( PlayerParam );
		} else {
			Debug.LogWarning("[SetHealStaminaData] CAsGetNowPlayerStatusAll null"
				);
		}
	}
	public int MaxGenkiTime {
		get{ return m_iMaxGenkiTime; }
		set{ m_iMaxGenkiTime = value;}
	}

	public stSkillData GetNowEquipIdolSkill( CAsGetMyCharacter a_IdolParam )
	{
		// Reads both skill master tables from CTableManager and passes them to the overload.
		return GetNowEquipIdolSkill( a_IdolParam, CMonoSingleton<CTableManager>.Instance.m_MstSkill.mst_skill, CMonoSingleton<CTableManager>.Instance.m_MstSkillDetail.mst_skill_detail );
	}

	public stSkillData GetNowEquipIdolSkill( CAsGetMyCharacter a_IdolParam, CMstSkill.CMstSkillData[] a_SkillData, CMstSkillDetail.CMstSkillDetailData[] a_SkillDetail )
	{
		// A cache keyed on the equipped skill's user ID, master ID and level. Passing different master tables with
		// the same ID returns stale names. The same struct instance is reused by value on every
		// call.
		if( m_stSkillData.IdolSKillID == a_IdolParam.usr_character_skill_id && IsSkillCacheValid( a_IdolParam ) ) {
			return m_stSkillData;
		}

		// On a cache miss every field is reset first. If the equipped ID matches no skill, the
		// result has empty strings, master ID 0 and level 0.
		m_stSkillData.iLv = 0;
		m_stSkillData.sName = string.Empty;
		m_stSkillData.sDetail = string.Empty;
		m_stSkillData.iMstID = 0;
		m_stSkillData.IdolSKillID = string.Empty;

		// 現在装備しているスキル
		for( int j = 0; j < a_IdolParam.skill_list.Length; ++j ) {
			if( a_IdolParam.skill_list[j].usr_character_skill_id == a_IdolParam.usr_character_skill_id ) {
				m_stSkillData.IdolSKillID = a_IdolParam.usr_character_skill_id;
				m_stSkillData.iMstID = a_IdolParam.skill_list[j].mst_skill_id;
				m_stSkillData.iLv = a_IdolParam.skill_list[j].level;
				break;
			}
		}

		// スキル情報取得
		for( int j = 0; j < a_SkillData.Length; ++j ) {
			if( a_SkillData[j].id == m_stSkillData.iMstID ) {
				
				
				

				m_stSkillData.sName = a_SkillData[j].name;
				break;
			}
		}

		// スキル情報取得
		for( int j = 0; j < a_SkillDetail.Length; ++j ) {
			if( m_stSkillData.iMstID == a_SkillDetail[j].mst_skill_id ) {
			

				m_stSkillData.sDetail = a_SkillDetail[j].detail;
				if( m_stSkillData.sDetail != null ) {
					// Replaces each literal backslash-n sequence in the table text with a real
					// newline. A null detail stays null instead of becoming empty.
					m_stSkillData.sDetail = m_stSkillData.sDetail.Replace( "\\n", "\n" );
				}
				break;
			}
		}

		return m_stSkillData;
	}
	/// <summary>
	/// Compares the equipped entry's master ID and level with the cache. A skill that was levelled
	/// up or swapped under the same user skill ID therefore forces a rebuild; with no equipped
	/// entry the result is false.
	/// </summary>
	bool IsSkillCacheValid( CAsGetMyCharacter a_IdolParam )
	{
		for( int j = 0; j < a_IdolParam.skill_list.Length; ++j ) {
			if( a_IdolParam.skill_list[j].usr_character_skill_id == a_IdolParam.usr_character_skill_id ) {
				return a_IdolParam.skill_list[j].mst_skill_id == m_stSkillData.iMstID && a_IdolParam.skill_list[j].level == m_stSkillData.iLv;
			}
		}
		return false;
	}
	/// <summary>
	/// Appends a space, "Lv" and the level; for example, name "X" at level 3 becomes "X Lv3". A
	/// null or empty name, or a level of 0 or below, gives CDefine.kSKILL_NONE instead.
	/// </summary>
	public string SkillNameDispConv( string a_SkillName, int SkillLv )
	{
		string	sName = a_SkillName;
		if( !string.IsNullOrEmpty( a_SkillName ) && SkillLv > 0 ) {
			//最後に空白を埋める
			sName = sName + " "+ "Lv" + SkillLv.ToString();
		} else {
			sName = CDefine.kSKILL_NONE;
		}

		return sName;
	}

	public int GetIdolSkillMax( CAsGetMyCharacter a_IdolParam )
	{
		return a_IdolParam.skill_list.Length;
	}

	// すべてのアイドルのコスチューム数を取得
	public int GetIdolCosNum(string a_usr_character_id)
	{
		// Counts every costume record in CCostumeParam's full list that belongs to this idol,
		// skipping records whose mst_wear_part_id is 12.
		int	iNum = 0;
		for( int i = 0; i < CMonoSingleton<CParamManager>.Instance.m_CostumeParam.GetCostumeMax(); ++i ){
			CAsWear	WearData = CMonoSingleton<CParamManager>.Instance.m_CostumeParam.GetCostumeParameter(i);
			if( WearData.usr_character_id == a_usr_character_id ) {
				if( WearData.mst_wear_part_id != 12 ) {
					iNum++;
				}
			}
		}

		return iNum;
	}

	//スキルを含めた総合値(ダンス、ボーカル、センス、精神)を取得
	public int GetSelectIdolStatusSumParam( eSTATUS_PARAM a_Param )
	{
		// Adds the chosen base stat of the selected idol to the matching note value of each worn
		// item in slots 0 to 4, and an empty slot adds nothing. Example: dance 100 with items
		// giving 5 and 7 dance notes returns 112.
		int iNum = 0;
		CAsGetMyCharacter	IdolParam = GetSelectIdolParam();

		switch( a_Param )
		{
		case eSTATUS_PARAM.eDANCE:
			iNum = iNum + IdolParam.dance;
			// This loop covers slot 0, which GetSelectIdoleStatusConf skips.
			for(int i = 0; i < 5; ++i )
			{
				if( GetSelectIdolCostume((CCharacterBase.CSetupParameter.eResourceType)i) != null )
				 {
					 iNum = iNum + GetSelectIdolCostume((CCharacterBase.CSetupParameter.eResourceType)i).wear_status.dance_notes;
				 }
			}

			break;
		case eSTATUS_PARAM.eINFLUENCE:
			iNum = iNum + IdolParam.influence;
			for(int i = 0; i < 5; ++i )
			{
				if( GetSelectIdolCostume((CCharacterBase.CSetupParameter.eResourceType)i) != null )
				{
					iNum = iNum + GetSelectIdolCostume((CCharacterBase.CSetupParameter.eResourceType)i).wear_status.influence_notes;
				}
			}

			break;
		case eSTATUS_PARAM.eRHYTHUM:
			iNum = iNum + IdolParam.rhythm;
			for(int i = 0; i < 5; ++i )
			{
				if( GetSelectIdolCostume((CCharacterBase.CSetupParameter.eResourceType)i) != null )
				{
					iNum = iNum + GetSelectIdolCostume((CCharacterBase.CSetupParameter.eResourceType)i).wear_status.rhythm_notes;
				}
			}

			break;
		case eSTATUS_PARAM.eVOCAL:
			iNum = iNum + IdolParam.vocal;
			for(int i = 0; i < 5; ++i )
			{
				if( GetSelectIdolCostume((CCharacterBase.CSetupParameter.eResourceType)i) != null )
				{
					iNum = iNum + GetSelectIdolCostume((CCharacterBase.CSetupParameter.eResourceType)i).wear_status.vocal_notes;
				}
			}

			break;
		default:
			break;
		}

		

		return iNum;
	}
	//現在選択している衣装セットのデータ取得
	public CAsWear GetSelectIdolCostume( CCharacterBase.CSetupParameter.eResourceType a_Type )
	{
		CAsGetMyCharacter		IdolParam = GetSelectIdolParam();
		//指定された
		//-> 衣装のデータを取得
		return 	GetIdolCostume( IdolParam, a_Type );
	}

	public CAsWear GetIdolCostume( CAsGetMyCharacter a_IdolParam, CCharacterBase.CSetupParameter.eResourceType a_Type )
	{
		CAsGetMyCharacter		IdolParam = a_IdolParam;

		CCostumeParam			CostumeParam = CMonoSingleton<CParamManager>.Instance.m_CostumeParam;
		CAsWear					stCostumeParam = null;
		// Scans every wear set for one whose num equals the idol's wear_set_num. An unknown set,
		// or a slot past the end of the set's list, leaves the result null. If several sets share
		// the number, the last one wins, because the loop never stops early.
		for( int i = 0; i < CostumeParam.GetCostumeSetMax(); ++i ) {
			//衣装セットパラメータ取得
			CAsWearSet			SetParam = CostumeParam.GetCostumeSetParameter( i );
			//idol life wear set num
			if( SetParam.num != IdolParam.wear_set_num ) {
				continue;
			}

			// 配列のチェック追加
			if( SetParam.usr_wear_id_list.Length > (int)a_Type ) {
				// usr_wear_id_list　：User衣装ID(現在着用中ののユーザー衣装IDのリスト)
				string	sView_Usr_Wear = SetParam.usr_wear_id_list[(int)a_Type];		// 表示されている衣装
				//ユーザーから渡された衣装のパラメータ
				stCostumeParam = CMonoSingleton<CParamManager>.Instance.m_CostumeParam.GetCostumeParameter( sView_Usr_Wear );
			}
		}

		return stCostumeParam;
	}


	public string GetIdolName( string a_usr_character_id, bool a_bSpaceFlag = false )
	{
		// For an unknown ID, GetIdolParam logs an error and this method returns an empty string.
		CAsGetMyCharacter	IdolParam = GetIdolParam( a_usr_character_id );
		string	sName = string.Empty;
		if( IdolParam != null ) {
			sName = GetIdolNameSub( IdolParam, a_bSpaceFlag );
		}

		return sName;
	}

	public string GetIdolNameFromMstID( int a_mst_character_id, bool a_bSpaceFlag = false )
	{
		CAsGetMyCharacter	IdolParam = GetIdolParamFromMstID( a_mst_character_id );
		string	sName = string.Empty;
		if( IdolParam != null ) {
			sName = GetIdolNameSub( IdolParam, a_bSpaceFlag );
		}

		return sName;
	}

	string GetIdolNameSub( CAsGetMyCharacter a_IdolParam, bool a_bSpaceFlag )
	{
		// Surname comes first, then the given name, with one space between them only when
		// a_bSpaceFlag is set. Example: "A" and "B" give "AB", or "A B" with the flag.
		string	sSpace = string.Empty;
		if( a_bSpaceFlag ) {
			sSpace = " ";
		}

		string	sName = string.Empty;
		if( a_IdolParam != null ) {
			// アイドル名称
			sName = a_IdolParam.last_name + sSpace + a_IdolParam.first_name;
		}
		return sName;
	}

	// 現在選択中アイドルが装備しているアクセサリーのパーツID(5番目のパーツ)
	public int[] GetSelectIdolEquipAccessoryPartID()
	{
		CAsGetMyCharacter	IdolParam = GetSelectIdolParam();
		return GetIdolEquipAccessoryPartID( IdolParam );
	}
	// 指定したアイドルが装備しているアクセサリーのパーツID(5番目のパーツ)
	public int[] GetIdolEquipAccessoryPartID( CAsGetMyCharacter a_IdolParam )
	{
		// Index 0 holds accessory slot 1's part ID and index 1 holds slot 2's; an empty slot
		// leaves 0.
		int[] iArr = new int[2];
		iArr[0] = 0;
		iArr[1] = 0;

		// アクセサリー1
		CAsWear stWear = GetIdolCostume( a_IdolParam, CCharacterBase.CSetupParameter.eResourceType.eRT_ACC_1 );
		if( stWear != null ) {
			iArr[0] = stWear.mst_wear_part_id;
		}

		// アクセサリー2
		CAsWear stWear2 = GetIdolCostume( a_IdolParam, CCharacterBase.CSetupParameter.eResourceType.eRT_ACC_2 );
		if( stWear2 != null ) {
			iArr[1] = stWear2.mst_wear_part_id;
		}

		return iArr;
	}

	//----------------------------------------------------------
	//選択中のアイドルのステータス(補正込み)取得
	//----------------------------------------------------------
	public float GetSelectIdoleStatusConf(eSTATUS_PARAM a_Param,int a_GenreID ,CMstGenreConflict a_MstGenreConflict)
	{
		// Adds the base stat to each worn item's notes scaled by (1 + genre conflict factor), then
		// multiplies the total by 0.001. Example: dance 200 plus one item with 100 dance notes and
		// factor 0.5 gives (200 + 150) × 0.001 = 0.35.
		float iNum = 0.0f;
		float fConfCorrect = 0.0f;


		CAsGetMyCharacter	IdolParam	= GetSelectIdolParam();
		CAsWear				WearData	= null;//コスチュームのデータ
		CMstWear.CMstWearData marstWearData = null;//マスターデータ

		switch( a_Param )
		{
		case eSTATUS_PARAM.eDANCE:
			iNum += IdolParam.dance;
			//着ている衣装を調査(アクセサリーを含む)
			for(int i = 1; i < 5; ++i )
			{
				if( GetSelectIdolCostume((CCharacterBase.CSetupParameter.eResourceType)i) != null )
				{
					//存在してるなら
					WearData=GetSelectIdolCostume((CCharacterBase.CSetupParameter.eResourceType)i);
					// The master wear row supplies the genre that is compared with a_GenreID. A
					// factor of 0 leaves the item's notes unchanged.
					marstWearData = CMonoSingleton<CParamManager>.Instance.m_CostumeParam.GetMstWear(WearData.mst_wear_id);
					fConfCorrect = a_MstGenreConflict.GetGenreConflictConf(marstWearData.mst_genre_id,a_GenreID);

					iNum = iNum + (WearData.wear_status.dance_notes * (fConfCorrect+1.0f));
				}
			}
			break;
		case eSTATUS_PARAM.eRHYTHUM:
			iNum += IdolParam.rhythm;
			//着ている衣装を調査(アクセサリーを含む)
			for( int i = 1; i < 5; ++i )
			{
				if( GetSelectIdolCostume((CCharacterBase.CSetupParameter.eResourceType)i) != null )
				{
					WearData=GetSelectIdolCostume((CCharacterBase.CSetupParameter.eResourceType)i);
					marstWearData = CMonoSingleton<CParamManager>.Instance.m_CostumeParam.GetMstWear(WearData.mst_wear_id);
					fConfCorrect = a_MstGenreConflict.GetGenreConflictConf(marstWearData.mst_genre_id,a_GenreID);

					iNum = iNum + (WearData.wear_status.rhythm_notes * (fConfCorrect+1.0f));
				}
			}
			break;
		case eSTATUS_PARAM.eVOCAL:
			iNum += IdolParam.vocal;
			for(int i = 1; i < 5; ++i )
			{
				if( GetSelectIdolCostume((CCharacterBase.CSetupParameter.eResourceType)i) != null )
				{
					WearData=GetSelectIdolCostume((CCharacterBase.CSetupParameter.eResourceType)i);
					marstWearData = CMonoSingleton<CParamManager>.Instance.m_CostumeParam.GetMstWear(WearData.mst_wear_id);
					fConfCorrect = a_MstGenreConflict.GetGenreConflictConf(marstWearData.mst_genre_id,a_GenreID);

					iNum = iNum + (WearData.wear_status.vocal_notes * (fConfCorrect+1.0f));
				}
			}
			break;	
		default:
			break;
		}


		return iNum*0.001f;
	}
	#endregion

	#region Support
	// スキルデータ
	public struct stSkillData {
		public string	IdolSKillID;
		public int		iMstID;
		public int		iLv;
		public string	sName;
		public string	sDetail;
	}


	#endregion

}
