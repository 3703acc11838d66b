/*
 * Builds the row list from the story params: GetSortedStory filters the category's stories by read
 * state and orders them, SetupList turns each one into a dynamic list row, and In shows the list.
 * EntrySort fills the sort popup the first time it opens. The popup's OK callback,
 * CallPopupSortDone, copies the three chosen indices back and rebuilds the list, so the rows
 * change only on In or on OK.
 */
using UnityEngine;
using System.Collections.Generic;

//*****************************************************************
// Viewクラス - 並び替えのできるストーリーリスト
//*****************************************************************
/// <summary>
/// One list of the stories of m_iCategory, filtered and ordered as the sort popup says. A row shows
/// "title　sub_no" as its chapter and the subtitle as its title; tapping a row records the
/// subtitle as the selected panel, which CStoryMain reads.
/// </summary>
public class CStorySortBase : CStoryBase
{
	public enum eSORT_CATEGORY
	{
		eFILTER,		// 表示対象
		eTYPE,			// ソート対象
		eORDER,			// 並び順

		eMAX
	}

	public enum eSORT_FILTER
	{
		eALL,			// すべて
		eUNREAD,		// 未読
		eREAD,			// 既読

		eMAX
	}

	public enum eSORT_TYPE
	{
		eSTORY,			// ストーリー順 (mst_story_id)
		eIDOL,			// アイドル順 (mst_character_id、同じならストーリー順)

		eMAX
	}

	public enum eSORT_ORDER
	{
		eUP,			// 昇順
		eDOWN,			// 降順

		eMAX
	}

	/// <summary>
	/// These are the popup's row labels, one per eSORT_CATEGORY. EntrySort pairs
	/// m_SortCategoryName[i] with m_CategoryList[i], so both arrays must follow the enum order, and
	/// each option array must follow the order of its own enum.
	/// </summary>
	static string[] m_SortCategoryName = new string[ (int)eSORT_CATEGORY.eMAX ] { "表示対象", "ソート対象", "並び順" };
	static string[] m_FilterList = new string[ (int)eSORT_FILTER.eMAX ] { "すべて", "未読", "既読" };
	static string[] m_TypeList = new string[ (int)eSORT_TYPE.eMAX ] { "ストーリー順", "アイドル順" };
	static string[] m_OrderList = new string[ (int)eSORT_ORDER.eMAX ] { "昇順", "降順" };

	// eSORT_CATEGORY の順
	static string[][] m_CategoryList = new string[ (int)eSORT_CATEGORY.eMAX ][] { m_FilterList, m_TypeList, m_OrderList };

	public CDynamicListParam m_ListParam = new CDynamicListParam();
	public CPopupSort m_PopupSort = null;

	protected int m_iCategory = ( int )eSTORY_MAIN_CATEGORY.NONE;
	protected string m_sInAnimName = string.Empty;

	string m_sSelectedPanel = string.Empty;
	/// <summary>
	/// Holds the chosen option of each category, indexed by eSORT_CATEGORY. It starts all zero,
	/// which means all stories, story order, ascending.
	/// </summary>
	int[] m_iSortIndex = new int[ (int)eSORT_CATEGORY.eMAX ];
	bool m_bSortEntry = false;

	//*****************************************************************
	// 表示するカテゴリの設定 (派生クラスは SetupList で上書きする)
	//*****************************************************************
	public void SetCategory( int a_iCategory )
	{
		m_iCategory = a_iCategory;
	}

	public int GetCategory()
	{
		return m_iCategory;
	}

	//*****************************************************************
	// リストを作る
	//*****************************************************************
	protected virtual void SetupList()
	{
		//リストを削除
		DeleteAllChild( m_ListParam.m_Grid.transform );

		List<CAsStory> RetStory = GetSortedStory();
		for( int i = 0; i < RetStory.Count; i++ )
		{
			CAsStory Story = RetStory[ i ];
			// Each row is one story, so its unread count is 1 or 0.
			int iUnreadNum = CStoryMain.IsUnread( Story ) ? 1 : 0;
			string sChapter = Story.title + "　" + Story.sub_no;
			SetDynamicListParam( m_ListParam, iUnreadNum, sChapter, Story.subtitle, Story.mst_story_id, Story.total_word_num );
		}

		//リストの一番上にスクロール
		UIScrollView Scroll = m_ListParam.m_ScrollView.GetComponent< UIScrollView >();
		Scroll.ResetPosition();

		//リストの再設定
		UIGrid Grid = m_ListParam.m_Grid.GetComponent< UIGrid >();
		Grid.Reposition();
	}

	//*****************************************************************
	// 並び替えの条件でストーリーを取り出す
	//*****************************************************************
	public List<CAsStory> GetSortedStory()
	{
		// Takes all stories of the current category. The filter below works on this full list each
		// time, so a stricter filter followed by a looser one gets the rows back.
		List<CAsStory> AllStory = CMonoSingleton< CParamManager >.Instance.m_StoryParam.GetAsStoryArray( m_iCategory, 0, string.Empty, string.Empty, 0 );

		//表示対象
		List<CAsStory> RetStory = new List<CAsStory>();
		foreach( CAsStory Story in AllStory )
		{
			bool bUnread = CStoryMain.IsUnread( Story );
			// eALL has no case and keeps every story; eUNREAD and eREAD skip the stories of the
			// other state.
			switch( (eSORT_FILTER)m_iSortIndex[ (int)eSORT_CATEGORY.eFILTER ] )
			{
			case eSORT_FILTER.eUNREAD:
				if( !bUnread ) continue;
				break;
			case eSORT_FILTER.eREAD:
				if( bUnread ) continue;
				break;
			}
			RetStory.Add( Story );
		}

		//ソート対象・並び順
		bool bIdol = ( m_iSortIndex[ (int)eSORT_CATEGORY.eTYPE ] == (int)eSORT_TYPE.eIDOL );
		// Descending only flips the sign of the whole comparison, so ties on character are
		// reversed too. For example, (char 1, id 5), (char 1, id 20), (char 3, id 10) in idol
		// ascending order becomes (3,10), (1,20), (1,5) in descending order.
		int iSign = ( m_iSortIndex[ (int)eSORT_CATEGORY.eORDER ] == (int)eSORT_ORDER.eDOWN ) ? -1 : 1;
		RetStory.Sort( ( a, b ) =>
		{
			int iRet = 0;
			if( bIdol )
			{
				iRet = a.mst_character_id - b.mst_character_id;
			}
			if( iRet == 0 )
			{
				iRet = a.mst_story_id - b.mst_story_id;
			}
			return iRet * iSign;
		} );
		return RetStory;
	}

	//*****************************************************************
	// 選択されたパネルの逐次処理
	//*****************************************************************
	public void SetSelectedPanel( string a_sLabelText )
	{
		m_sSelectedPanel = a_sLabelText;
	}

	public string GetSelectedPanel()
	{
		return m_sSelectedPanel;
	}

	//*****************************************************************
	// 並び替えポップアップ
	//*****************************************************************
	public void CallPopupSortList()
	{
		EntrySort();
		m_PopupSort.In( false );
	}

	/// <summary>
	/// OK of the sort popup: takes its choices and rebuilds the list.
	/// </summary>
	public void CallPopupSortDone()
	{
		// The popup reports one index per category in eSORT_CATEGORY order. The indices take
		// effect only here, and the rebuilt list scrolls back to the top.
		for( int i = 0; i < (int)eSORT_CATEGORY.eMAX; i++ )
		{
			m_iSortIndex[ i ] = m_PopupSort.GetPopupSortListIndex( i );
		}
		SetupList();
	}

	public int GetSortIndex( eSORT_CATEGORY a_Category )
	{
		return m_iSortIndex[ (int)a_Category ];
	}

	// ポップアップに項目を登録 (初回のみ)
	void EntrySort()
	{
		// Entry runs once per instance, so the selection first handed to the popup is m_iSortIndex
		// at its first open. After that, nothing here reloads the popup's state.
		if( m_bSortEntry )
		{
			return;
		}
		CPopupSort.PopupInitParam[] Param = new CPopupSort.PopupInitParam[ (int)eSORT_CATEGORY.eMAX ];
		for( int i = 0; i < (int)eSORT_CATEGORY.eMAX; i++ )
		{
			Param[ i ] = new CPopupSort.PopupInitParam( m_SortCategoryName[ i ], m_CategoryList[ i ], m_iSortIndex[ i ], false );
		}
		List<EventDelegate> Delegates = new List<EventDelegate>();
		Delegates.Add( new EventDelegate( CallPopupSortDone ) );
		m_PopupSort.Entry( Param, Delegates );
		m_PopupSort.Apply();
		m_bSortEntry = true;
	}

	//*****************************************************************
	//親からの呼び出し
	//*****************************************************************
	public virtual void In()
	{
		// The list is rebuilt on every In, so read states that changed since the last visit show
		// up. The in-animation plays only when a name is set.
		SetupList();
		m_ListParam.m_Parent.SetActive( true );
		if( !string.IsNullOrEmpty( m_sInAnimName ) )
		{
			m_StoryMain.PlayAnimation( m_sInAnimName );
		}
	}

	public void Out()
	{
		m_ListParam.m_Parent.SetActive( false );
	}
}
