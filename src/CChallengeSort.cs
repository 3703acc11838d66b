/// <summary>
/// Holds the option labels for the challenge sort popup and builds its init parameters. There are
/// three categories (filter, sort key and order), each listing its options in enum order, so a
/// chosen option index maps directly to the matching enum value.
/// </summary>
public class CChallengeSort {
	private string[] m_SortCategoryName = new string[ (int)eSORT_CATEGORY.eMAX ] {
		"表示対象",
		"ソート対象",
		"並び順",
	};

	/// <summary>
	/// Static so that the m_CategoryList initializer can use them, since a C# field initializer
	/// cannot read instance fields.
	/// </summary>
	private static string[] m_FilterList = new string[ (int)eSORT_FILTER.eMAX ] {
		"すべて",
		"未達成",
		"報酬未受取",
		"報酬受取済"
	};

	private static string[] m_StatusList = new string[ (int)eSORT_STATUS.eMAX ] {
		"チャレンジ名",
		"達成条件",
		"報酬内容",
		"進捗状況"
	};

	private static string[] m_SortList = new string[ (int)eSORT_ORDER.eMAX ] {
		"昇順",
		"降順"
	};

	/// <summary>
	/// Order must follow eSORT_CATEGORY.
	/// </summary>
	private string[][] m_CategoryList = new string[ (int)eSORT_CATEGORY.eMAX ][] {
		m_FilterList,
		m_StatusList,
		m_SortList
	};

	public enum eSORT_CATEGORY {
		eFILTER,
		eSTATUS,
		eSORT,

		eMAX
	}

	public enum eSORT_FILTER {
		eALL,
		eNOT_ACHIEVED,
		eNOT_RECEIVE,
		eCLEAR,

		eMAX
	}

	public enum eSORT_STATUS {
		eNAME = 0,
		eACHIEVE,
		eREWARD,
		ePROGRESS,

		eMAX
	}

	public enum eSORT_ORDER {
		eUP   = 0,
		eDOWN = 1,
		eMAX
	}

	/// <summary>
	/// Every category starts at option 0 with saving enabled; CChallenge then replaces these
	/// defaults with the saved indices.
	/// </summary>
	public CPopupSort.PopupInitParam[] SetUpSort() {
		CPopupSort.PopupInitParam[] param = new CPopupSort.PopupInitParam[ (int)eSORT_CATEGORY.eMAX ];

		for( int i = 0; i < (int)eSORT_CATEGORY.eMAX; i++ ) {
			param[ i ] = new CPopupSort.PopupInitParam( m_SortCategoryName[ i ],
									m_CategoryList[ i ],
									0,			// 初期選択肢インデックス.
									true );		// セーブフラグ.
		}

		return param;
	}

	/**
	 * ソート種類から、指定の文字列のインデックスを返す。
	 */
	public int SearchIndex( eSORT_CATEGORY a_category, string a_str ) {
		// A string that matches no option also yields 0, the same result as the first option.
		int index = 0;
		for( int i = 0; i < m_CategoryList[(int)a_category].Length; i++ ) {
			if( a_str == m_CategoryList[(int)a_category][i] ) {
				index = i;
				break;
			}
		}
		return index;
	}
}
