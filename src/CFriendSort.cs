//*************************************************************************************
/*!
 *	@brief	フレンドソートクラス
 */
//*************************************************************************************
public class CFriendSort
{
	/// <summary>
	/// Each value indexes both m_SortCategoryName and m_CategoryList, so eMAX (2) must equal the
	/// length of each.
	/// </summary>
	public enum eSORT_CATEGORY
	{
		eSTATUS = 0,
		eSORT,
		eMAX
	};

	public enum eSORT_STATUS
	{
		eNAME = 0,
		eIDOL,
		eLOGIN,
		eMAX
	};

	public enum eSORT_ORDER
	{
		eUP = 0,
		eDOWN,
		eMAX
	};

	/// <summary>
	/// These are static so the instance initializer of m_CategoryList can use them. The order of
	/// m_StatusList follows eSORT_STATUS, and the order of m_SortList follows eSORT_ORDER.
	/// </summary>
	static private string[]		m_StatusList = new string[] { "名前", "アイドル名", "最終ログイン" };
	static private string[]		m_SortList = new string[] { "昇順", "降順" };
	private string[]			m_SortCategoryName = new string[] { "ソート対象", "並び順" };
	private string[][]			m_CategoryList = new string[][] { m_StatusList, m_SortList };

	//*****************************************************************************
	//	説明	初期化
	//  戻り値	CPopupSort.PopupInitParam[]		ポップアップ初期化パラメータ
	//*****************************************************************************
	public CPopupSort.PopupInitParam[] SetUpSort()
	{		
		// Builds one popup parameter per category in eSORT_CATEGORY order: index 0 gets the sort
		// target names, and index 1 gets the ascending and descending options.
		CPopupSort.PopupInitParam[] PopupInitArray = new CPopupSort.PopupInitParam[(int)eSORT_CATEGORY.eMAX];
		
		for( int i = 0; i < (int)eSORT_CATEGORY.eMAX; i++)
		{
			PopupInitArray[i] = new CPopupSort.PopupInitParam( m_SortCategoryName[i], m_CategoryList[i], 0, true);
		}
		
		return PopupInitArray;
	}

	/*
	 * @brief メニュー名から配列のインデックスを探す
	 * @param a_category 検索するカテゴリ
	 * @param a_str 探したい文字列
	 * @return int 見つかったインデックス(見つからなければ0)
	 */
	public int SearchIndex( eSORT_CATEGORY a_category, string a_str)
	{
		// Returns 0 both for a match at index 0 and for no match. For example, SearchIndex(eSORT,
		// "降順") gives 1, while an unknown string gives 0, the same as "昇順".
		int result = 0;
		// 文字列検索
		for( int i = 0; i < m_CategoryList[(int)a_category].Length; i++)
		{
			if ( a_str == m_CategoryList[(int)a_category][i])
			{
				result = i;
				break;
			}
		}

		return result;
	}

};
