/*
 * Builds the name and index tables behind a costume sort popup. Each category in m_SortNameList
 * keeps a list of display names alongside a parallel list of enum values; the Add*NameList methods
 * fill these lists. AddCategoryList and AddCategoryNameList then add one popup column and its
 * title, and SetUpSort turns the columns into PopupInitParam entries. Callers map a popup row back
 * to an enum value with GetIdxConvNum, and find a category's column with SearchCategoryIdx. Shelf
 * entries for idols also record the idol's character ID in m_ShelfIdolID.
 */
using System.Collections.Generic;

public class CCostumeListSort
{
	//各カテゴリの名前リスト
	string[] m_SortCategoryName = { "衣装棚", "部位", "ステータス", "並び順", "アクセサリーカテゴリ" };

	//カテゴリ保存リスト
	List<string[]> m_CategoryList = new List<string[]>();
	//カテゴリ追加時の要素変換インデックスリスト
	List<int>	   m_CategoryConvIdxList = new List<int>();
	//カテゴリーリスト
	CCostumeListSortData m_SortCategoryNameList = new CCostumeListSortData();

	//並び順を格納するリスト
	CCostumeListSortData[] m_SortNameList = new CCostumeListSortData[(int)eSORT_CATEGORY.eMAX];

	//シェルフ用のアイドルIDを保管
	List<string> m_ShelfIdolID = new List<string>();

	//衣装棚
	string[] m_ShelfName = { "全衣装棚", "両方の衣装棚", "両方の衣装棚", "共用衣装棚" };

	//ステータスタイプ
	string[] m_StatusName = { "衣装名", "ダンス", "ソング", "リズム", "注目度", "スキル", "スキルLv", "レアリティ", "ジャンル", "衣装Lv", "グレードアップ数" };

	// 昇降順
	string[] m_UpDownName = { "昇順", "降順" };

	//衣装タイプ
	string[] m_CosTypeName = { "すべて", "セット", "トップス", "ボトムス", "アクセ：頭全体", "アクセ：頭", "アクセ：顔", "アクセ：耳", "アクセ：腕", "アクセ：胸・背", "アクセ：腰", "強化素材" };

	//アクセサリータイプ
	string[] m_CosAccName = { "アクセ：全部", "アクセ：頭全体", "アクセ：頭", "アクセ：顔", "アクセ：耳", "アクセ：腕", "アクセ：胸・背", "アクセ：腰" };

	/// <summary>
	/// Each value indexes both m_SortNameList and m_SortCategoryName; eMAX sets the size of the
	/// m_SortNameList array.
	/// </summary>
	public enum eSORT_CATEGORY
	{
		eSHELF,
		eCOSTYPE,
		eSTATUS,
		eUPDOWN,
		eACCESSORY,
		eMAX,				//カテゴリの最大
	};

	public enum eSORT_SHELF
	{
		eALL,				//全部
		eCOMMON_SELECTIDOL,	//決定中のアイドル共用
		eCOMMON_USRSELECTIDOL,	//ユーザーが選択したアイドル共用
		eCOMMON,			//共用
		eMAX,
	};

	public enum eSORT_STATUS
	{
		eCOS_NAME,			//衣装名
		eDANCE,				//ダンス
		eSONG,				//ソング
		eRHYTHUM,			//リズム
		eINFLU,				//注目度
		eSKILL,				//スキル
		eSKILL_LV,			//スキルレベル
		eRARE,				//レアリティ
		eGENRE,				//ジャンル
		eCOS_LV,			//衣装レベル
		eGRADE,				//グレードアップ数

		eMAX,
		eLIST_MAX = 10,		//レベルは含まない
	};

	//昇降順
	public enum eSORT_UP_DOWN
	{
		eUP,				//昇順
		eDOWN,				//降順

		eMAX,				//最大
	};

	//衣装のタイプ
	public enum eSORT_COS_TYPE
	{
		eALL,				//全て表示
		eFULL_BODY,			//セット
		eTOPS,				//トップス
		eBOTTOMS,			//ボトムス
		eACC_HEAD_FULL,		//アクセ：頭全体
		eACC_HEAD,			//アクセ：頭
		eACC_FACE,			//アクセ：顔
		eACC_EAR,			//アクセ：耳
		eACC_ARM,			//アクセ：腕
		eACC_BACK,			//アクセ：胸・背
		eACC_HIP,			//アクセ：腰
		eMATERIAL,			//強化素材

		eMAX,				//衣装の種類
		eLIST_MAX = 12,		//リストカテゴリーに表示で制限する種類
	};

	//アクセサリータイプ
	public enum eSORT_ACC_TYPE
	{
		eACC_ALL,			//アクセ：全部
		eACC_HEAD_FULL,		//アクセ：頭全体
		eACC_HEAD,			//アクセ：頭
		eACC_FACE,			//アクセ：顔
		eACC_EAR,			//アクセ：耳
		eACC_ARM,			//アクセ：腕
		eACC_BACK,			//アクセ：胸・背
		eACC_HIP,			//アクセ：腰

		eMAX,
	};

	/// <summary>
	/// Holds a popup column's rows; m_NameList and m_ConvIdxList stay index-aligned because they
	/// only grow together and clear together.
	/// </summary>
	public class CCostumeListSortData
	{
		//名前リスト
		public List<string> m_NameList = new List<string>();
		//アイテム保存時の要素変換インデックスリスト
		public List<int>	m_ConvIdxList = new List<int>();

		public void AddSortCategoryName( string a_ItemName, int a_iType )
		{
			m_NameList.Add( a_ItemName );
			m_ConvIdxList.Add( a_iType );
		}

		public void ListClear()
		{
			m_NameList.Clear();
			m_ConvIdxList.Clear();
		}

		/// <summary>
		/// Maps a popup row to the enum value stored for it. For example, if eDANCE and then eRARE
		/// were added, row 1 returns 7. A row at or past the count returns -1.
		/// </summary>
		public int GetIdxConvNum( int a_iIdx )
		{
			int iReturn = -1;
			if( a_iIdx < m_ConvIdxList.Count )
			{
				iReturn = m_ConvIdxList[a_iIdx];
			}
			return iReturn;
		}

		//対象のstringが何番目のインデックスか検索
		public int SearchIndex( string a_str )
		{
			// The loop does not stop at a match, so the last matching row wins; with no match the
			// result is 0, the same as the first row.
			int iIndex = 0;
			for( int i = 0; i<m_NameList.Count; ++i )
			{
				if( m_NameList[i] == a_str )
				{
					iIndex = i;
				}
			}
			return iIndex;
		}

		//インデックスから一致するstringを検索
		public string SearchIndexToString( int a_Index )
		{
			// a_Index must be within 0 to Count-1, because the list is indexed directly.
			string str = m_NameList[a_Index];
			return str;
		}
	}

	public void AddCategoryList( eSORT_CATEGORY a_Category )
	{
		// Takes a snapshot of the category's names at the moment of the call, so that category's
		// Add*NameList calls must come first.
		m_CategoryList.Add( m_SortNameList[(int)a_Category].m_NameList.ToArray() );
		m_CategoryConvIdxList.Add( (int)a_Category );
	}

	public void AddCategoryNameList( eSORT_CATEGORY a_eType )
	{
		int iType = (int)a_eType;
		m_SortCategoryNameList.AddSortCategoryName( m_SortCategoryName[iType], iType );
	}

	public void AddStatusNameList( eSORT_STATUS a_eType )
	{
		int iType = (int)a_eType;
		m_SortNameList[(int)eSORT_CATEGORY.eSTATUS].AddSortCategoryName( m_StatusName[iType], iType );
	}

	public void AddUpDownNameList( eSORT_UP_DOWN a_eType )
	{
		int iType = (int)a_eType;
		m_SortNameList[(int)eSORT_CATEGORY.eUPDOWN].AddSortCategoryName( m_UpDownName[iType], iType );
	}

	public void AddCosTypeNameList( eSORT_COS_TYPE a_eType )
	{
		int iType = (int)a_eType;
		m_SortNameList[(int)eSORT_CATEGORY.eCOSTYPE].AddSortCategoryName( m_CosTypeName[iType], iType );
	}

	public void AddAccTypeNameList( eSORT_ACC_TYPE a_eType )
	{
		int iType = (int)a_eType;
		m_SortNameList[(int)eSORT_CATEGORY.eACCESSORY].AddSortCategoryName( m_CosAccName[iType], iType );
	}

	public void AddShelfNameList( eSORT_SHELF a_eType )
	{
		int iType = (int)a_eType;
		// Values at or beyond the length of m_ShelfName, such as eMAX, add nothing.
		if( iType < m_ShelfName.Length )
		{
			m_SortNameList[(int)eSORT_CATEGORY.eSHELF].AddSortCategoryName( m_ShelfName[iType], iType );
		}
	}

	//シェルフ名の追加＆IDの追加（ユーザーが所持しているアイドル分）
	public void AddShelfNameListAllIdol()
	{
		// Adds one shelf per idol the player holds. Its stored value is eMAX plus the loop index,
		// so idol 0 maps to 4 and idol 2 maps to 6.
		for( int i = 0; i<CMonoSingleton<CParamManager>.Instance.m_IdolParam.GetIdolMax(); ++i )
		{
			CAsGetMyCharacter idolParam = CMonoSingleton<CParamManager>.Instance.m_IdolParam.GetIdolParam( i );
			string sName = idolParam.last_name + idolParam.first_name;
			m_SortNameList[(int)eSORT_CATEGORY.eSHELF].AddSortCategoryName( sName + "の衣装棚", (int)eSORT_SHELF.eMAX + i );
			// m_ShelfIdolID grows in the same order as the idol rows, but it holds no entries for
			// the fixed shelves.
			m_ShelfIdolID.Add( idolParam.usr_character_id );
		}
	}

	//シェルフ名の追加＆IDの追加（ユーザーが選択しているアイドルのみ）
	public void AddShelfNameListSelectIdol()
	{
		CAsGetMyCharacter idolParamAll = CMonoSingleton<CParamManager>.Instance.m_IdolParam.GetSelectIdolParam();
		string sName = idolParamAll.last_name + idolParamAll.first_name;
		// The single idol shelf is always stored as eMAX (4), whichever idol is selected.
		m_SortNameList[(int)eSORT_CATEGORY.eSHELF].AddSortCategoryName( sName + "の衣装棚", (int)eSORT_SHELF.eMAX );
		m_ShelfIdolID.Add( idolParamAll.usr_character_id );
	}

	//IDを渡してアイドルのシェルフ名をリストに格納して追加
	public void AddShelfNameListIdolByID( string a_usr_character_id )
	{
		CAsGetMyCharacter idolParamAll = CMonoSingleton<CParamManager>.Instance.m_IdolParam.GetIdolParam( a_usr_character_id );
		string sName = idolParamAll.last_name + idolParamAll.first_name;
		// Works like AddShelfNameListSelectIdol, except that the idol is looked up by the given
		// character ID.
		m_SortNameList[(int)eSORT_CATEGORY.eSHELF].AddSortCategoryName( sName + "の衣装棚", (int)eSORT_SHELF.eMAX );
		m_ShelfIdolID.Add( idolParamAll.usr_character_id );
	}

	//キー取得
	public string GetSheldIdolID( int a_iShelf )
	{
		// a_iShelf is a position in m_ShelfIdolID. A position past its end returns string.Empty.
		string sGetKey = string.Empty;

		if( m_ShelfIdolID.Count > a_iShelf )
		{
			sGetKey = m_ShelfIdolID[a_iShelf];
		}

		return sGetKey;
	}
	
	//コンストラクタ
	public CCostumeListSort()
	{
		// The array starts filled with null, so each category gets its own data object here before
		// any Add call uses it.
		for( int i = 0; i<m_SortNameList.Length; ++i )
		{
			m_SortNameList[i] = new CCostumeListSortData();
		}
	}

	//リスト削除
	public void ClearCategoryList()
	{
		// Resets the columns, the titles, the category order and every category's rows;
		// m_ShelfIdolID is not cleared here.
		m_CategoryList.Clear();
		m_SortCategoryNameList.ListClear();
		m_CategoryConvIdxList.Clear();

		foreach( CCostumeListSortData cList in m_SortNameList )
		{
			cList.ListClear();
		}
	}

	//ポップアップ用の初期化配列を作成
	public CPopupSort.PopupInitParam[] SetUpSort()
	{
		// Returns null when no category has been added yet.
		if( m_CategoryList.Count <= 0 )
		{
			return null;
		}

		CPopupSort.PopupInitParam[] sReturnList = new CPopupSort.PopupInitParam[m_CategoryList.Count];
		for( int i = 0; i < m_CategoryList.Count; ++i )
		{
			// Column i takes the title at position i, so AddCategoryNameList must be called in the
			// same order and at least as many times as AddCategoryList. Each column starts on row
			// 0.
			sReturnList[i] = new CPopupSort.PopupInitParam( m_SortCategoryNameList.m_NameList[i], m_CategoryList[i], 0, true );
		}
		return sReturnList;
	}

	//対象のstringが何番目のインデックスか検索(外部から呼び出す際はこちらの関数を使用）
	public int SearchIndex( eSORT_CATEGORY a_category, string a_str )
	{
		int iIndex = m_SortNameList[(int)a_category].SearchIndex( a_str );
		return iIndex;
	}

	//インデックスから一致するstringを検索(外部から呼び出す際はこちらの関数を使用）
	public string SearchIndexToString( eSORT_CATEGORY a_category, int a_Index )
	{
		string str = m_SortNameList[(int)a_category].SearchIndexToString( a_Index );
		return str;
	}
	
	//変換後の番号を取得する
	public int GetIdxConvNum( eSORT_CATEGORY a_category, int a_Index )
	{
		return m_SortNameList[(int)a_category].GetIdxConvNum( a_Index );
	}

	/// <summary>
	/// Returns the popup column position of a category, using its first occurrence, or -1 if that
	/// category was never added.
	/// </summary>
	public int SearchCategoryIdx( eSORT_CATEGORY a_Type )
	{
		int iReturn = -1;
		for( int i = 0; i<m_CategoryConvIdxList.Count; ++i )
		{
			if( m_CategoryConvIdxList[i] == (int)a_Type )
			{
				iReturn = i;
				break;
			}
		}
		return iReturn;
	}
}
