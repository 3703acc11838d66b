/*
 * Shows school stories in three levels: a grid of classes, the titles of the chosen class, and the
 * episodes of the chosen title. With no class selected the grid is shown; with a class but no
 * title, the title list; with both, the episode list. Panel buttons call the SetSelected methods,
 * which store the choice and rerun JudgeOpen, and PressBackButton undoes one level at a time.
 * Lists are rebuilt from the story parameters each time they open, while class badges are
 * refreshed only by Setup.
 */
using UnityEngine;
using System.Collections;						//IEnumerator,IEnumeratorで使用 
using System.Collections.Generic;				//Listで使用

//*****************************************************************
// Viewクラス - 学校ストーリー
//*****************************************************************
public class CStorySchool : CStoryBase
{
	/// <summary>
	/// Indexed by the class offset from SCHOOL_CATEGORY_1, so it needs at least SCHOOL_CATEGORY_NUM
	/// entries.
	/// </summary>
	public CFixedListParam[] m_SchoolClassPanel = null;
	public GameObject m_SchoolClassParent = null;
	public CDynamicListParam m_SchoolTitleListParam;
	public UILabel m_SchoolTitleClassLabel;
	public CDynamicListParam m_SchoolStoryListParam;
	public UILabel m_SchoolStoryClassLabel;

	/// <summary>
	/// SCHOOL_CATEGORY_NONE means no class is chosen and the class grid is shown.
	/// </summary>
	int m_iSelectSchoolClass = (int)eSTORY_SCHOOL_CATEGORY.SCHOOL_CATEGORY_NONE;
	string m_sSelectSchoolTitle = string.Empty;
	/// <summary>
	/// Set by episode buttons and read back through GetSelectedStoryPanel; it affects no panel.
	/// </summary>
	string m_sSelectSchoolStory = string.Empty;

	//*****************************************************************
	// リストを設定する
	//*****************************************************************
	public void Setup( int a_iSelectedClass, string a_sSelectedTitle )
	{
		// Stores both levels and refreshes the class badges; the panel itself opens only when In
		// runs JudgeOpen.
		m_iSelectSchoolClass = a_iSelectedClass;
		m_sSelectSchoolTitle = a_sSelectedTitle;

		SetupClass();
	}

	//*****************************************************************
	//選択されたクラスパネルの逐次処理
	//*****************************************************************
	public void SetSelectedClassPanel( int a_iCategory )
	{
		// The stored title is left as it is, so with a title still set, choosing a class opens the
		// episode list directly.
		m_iSelectSchoolClass = a_iCategory;
		JudgeOpen();
	}

	//*****************************************************************
	//選択されたクラスパネルの情報取得
	//*****************************************************************
	public int GetSelectedClassPanel()
	{
		return m_iSelectSchoolClass;
	}

	//*****************************************************************
	//選択されたタイトルパネルの逐次処理
	//*****************************************************************
	public void SetSelectedTitlePanel( string a_sLabelText )
	{
		m_sSelectSchoolTitle = a_sLabelText;
		JudgeOpen();
	}

	//*****************************************************************
	//選択されたタイトルパネルの情報取得
	//*****************************************************************
	public string GetSelectedTitlePanel()
	{
		return m_sSelectSchoolTitle;
	}

	//*****************************************************************
	//選択されたストーリパネルの逐次処理
	//*****************************************************************
	public void SetSelectedStoryPanel( string a_sLabelText )
	{
		// Only records the episode choice; no panel changes.
		m_sSelectSchoolStory = a_sLabelText;
	}

	//*****************************************************************
	//選択されたストーリパネルの情報取得
	//*****************************************************************
	public string GetSelectedStoryPanel()
	{
		return m_sSelectSchoolStory;
	}

	//*****************************************************************
	//開くパネルの判断
	//*****************************************************************
	void JudgeOpen()
	{
		// The class is checked first, so a stored title with no class still shows the class grid.
		if ( m_iSelectSchoolClass != (int)eSTORY_SCHOOL_CATEGORY.SCHOOL_CATEGORY_NONE )
		{
			if( !string.IsNullOrEmpty( m_sSelectSchoolTitle ) )
			{
				OpenStory();
			}
			else
			{
				OpenTitle();
			}
		}
		else
		{
			OpenClass();
		}
	}

	//*****************************************************************
	//クラスのtitle数をセット
	//*****************************************************************
	void SetupClass()
	{
		// Index i maps to class SCHOOL_CATEGORY_1 + i. The unread badge is shown only for a
		// positive count, and its label keeps its old text while hidden. The button is active only
		// if the class has at least one story.
		for( int i = 0; i < ( int )eSTORY_SCHOOL_CATEGORY.SCHOOL_CATEGORY_NUM; i++ )
		{
			int iClass = ( int )eSTORY_SCHOOL_CATEGORY.SCHOOL_CATEGORY_1 + i;
			int iUnreadNum = m_StoryMain.GetUnreadNum( ( int )eSTORY_MAIN_CATEGORY.eSCHOOL, iClass , string.Empty , string.Empty );
			bool bUnreadFlag = ( iUnreadNum > 0 );
			if ( bUnreadFlag == true ) 
			{
				m_SchoolClassPanel[i].m_UnreadLabel.text = iUnreadNum.ToString();
			}
			m_SchoolClassPanel[i].m_UnreadObj.SetActive( bUnreadFlag );

			//登録コンテンツ数を取得
			List<CAsStory> RetStory = CMonoSingleton< CParamManager >.Instance.m_StoryParam.GetAsStoryArray( ( int )eSTORY_MAIN_CATEGORY.eSCHOOL, iClass, string.Empty, string.Empty, 0 );
			m_SchoolClassPanel[i].m_Panel.SetButtonActive( RetStory.Count != 0 );
		}
	}

	//*****************************************************************
	//クラス一覧を表示
	//*****************************************************************
	void OpenClass()
	{
		//パネル削除
		CloseAll();

		//クラスPanelOn
		m_SchoolClassParent.SetActive( true );

		//逐次処理
		m_StoryMain.PlayAnimation( "StorySchoolClassIn" );
	}

	//*****************************************************************
	//クラス一覧を非表示
	//*****************************************************************
	void CloseClass()
	{
		m_SchoolClassParent.SetActive( false );
	}

	//*****************************************************************
	// リストのタイトル作成
	//*****************************************************************
	void SetupTitle()
	{
		//リストを削除
		DeleteAllChild( m_SchoolTitleListParam.m_Grid.transform );

		//登録コンテンツ数を取得
		List<CAsStory> RetStory = CMonoSingleton< CParamManager >.Instance.m_StoryParam.GetAsStoryArray( ( int )eSTORY_MAIN_CATEGORY.eSCHOOL, m_iSelectSchoolClass, string.Empty, string.Empty, 0 );
		// Filtered like the event view: after sorting by mst_story_id, only IDs above the last
		// accepted one pass, so repeats and IDs of 0 or below are dropped. Titles that
		// ExistDynamicList reports present are also skipped.
		RetStory.Sort( (a , b) => { return a.mst_story_id - b.mst_story_id; } );

		//リストに表示するコンテンツ数分ループ
		int iID = 0;
		for( int i = 0; i < RetStory.Count; i++ )
		{
			//アセットストーリーの情報を取得
			if( RetStory[ i ].mst_story_id > iID )
			{
				iID = RetStory[ i ].mst_story_id;

				//タイトルが重複してなければ追加
				if( !ExistDynamicList( m_SchoolTitleListParam, RetStory[ i ].title ) )
				{
					// The unread count is per title within the selected class.
					int iUnreadNum = m_StoryMain.GetUnreadNum( ( int )eSTORY_MAIN_CATEGORY.eSCHOOL, m_iSelectSchoolClass, RetStory[ i ].title, string.Empty );

					SetDynamicListParam( m_SchoolTitleListParam, iUnreadNum, RetStory[ i ].category_title, RetStory[ i ].title, iID, RetStory[ i ].total_word_num );
				}
			}
		}

		//リストの一番上にスクロール
		UIScrollView Scroll = m_SchoolTitleListParam.m_ScrollView.GetComponent< UIScrollView >();
		Scroll.ResetPosition();

		//リストの再設定
		UIGrid Grid = m_SchoolTitleListParam.m_Grid.GetComponent< UIGrid >();
		Grid.Reposition();

		//Labelのタイトル切り替え
		m_SchoolTitleClassLabel.text = GetClassLabel( m_iSelectSchoolClass );
	}

	//*****************************************************************
	// リストのタイトルを表示
	//*****************************************************************
	void OpenTitle()
	{
		// The order is: rebuild the list, hide every panel, then show this one and play its
		// in-animation.
		SetupTitle();
		CloseAll();
		m_SchoolTitleListParam.m_Parent.SetActive( true );
		m_StoryMain.PlayAnimation( "StorySchoolTitleIn" );
	}

	//*****************************************************************
	// リストのタイトルを閉じる
	//*****************************************************************
	void CloseTitle()
	{
		m_SchoolTitleListParam.m_Parent.SetActive( false );
	}

	//*****************************************************************
	//リストのストーリ作成
	//*****************************************************************
	void SetupStory()
	{
		//リストを削除
		DeleteAllChild( m_SchoolStoryListParam.m_Grid.transform );

		//登録コンテンツ数を取得
		List<CAsStory> RetStory = CMonoSingleton< CParamManager >.Instance.m_StoryParam.GetAsStoryArray( ( int )eSTORY_MAIN_CATEGORY.eSCHOOL, m_iSelectSchoolClass, m_sSelectSchoolTitle, string.Empty, 0 );
		// Episodes pass the same ID filter but are deduplicated by subtitle, and each row reads
		// title, a full-width space, then sub_no.
		RetStory.Sort( (a , b) => { return a.mst_story_id - b.mst_story_id; } );

		//リストに表示するコンテンツ数分ループ
		int iID = 0;
		for( int i = 0; i < RetStory.Count; i++ )
		{
			//アセットストーリーの情報を取得
			if( RetStory[ i ].mst_story_id > iID )
			{
				iID = RetStory[ i ].mst_story_id;

				//サブタイトルが重複してなければ
				if( !ExistDynamicList( m_SchoolStoryListParam, RetStory[ i ].subtitle ) )
				{
					//未読数取得
					int iUnreadNum = m_StoryMain.GetUnreadNum( ( int )eSTORY_MAIN_CATEGORY.eSCHOOL, m_iSelectSchoolClass, m_sSelectSchoolTitle, RetStory[ i ].subtitle );

					//タイトルと話数から表示タイトルを作成
					string sTitle = RetStory[ i ].title + "　" + RetStory[ i ].sub_no;

					SetDynamicListParam( m_SchoolStoryListParam, iUnreadNum, sTitle, RetStory[ i ].subtitle, iID, RetStory[ i ].total_word_num );
				}
			}
		}

		//リストの一番上にスクロール
		UIScrollView Scroll = m_SchoolStoryListParam.m_ScrollView.GetComponent< UIScrollView >();
		Scroll.ResetPosition();

		//リストの再設定
		UIGrid Grid = m_SchoolStoryListParam.m_Grid.GetComponent< UIGrid >();
		Grid.Reposition();

		//Labelのタイトル切り替え
		m_SchoolStoryClassLabel.text = GetClassLabel( m_iSelectSchoolClass );
	}

	//*****************************************************************
	// リストのストーリを表示
	//*****************************************************************
	void OpenStory()
	{
		SetupStory();
		CloseAll();
		m_SchoolStoryListParam.m_Parent.SetActive( true );
		m_StoryMain.PlayAnimation( "StorySchoolStoryIn" );
	}

	//*****************************************************************
	// リストのストーリを閉じる
	//*****************************************************************
	void CloseStory()
	{
		m_SchoolStoryListParam.m_Parent.SetActive(false);
	}

	//*****************************************************************
	// クラスラベルの取得
	//*****************************************************************
	string GetClassLabel( int a_iClass )
	{
		// Reached only from the title and episode lists, where a class is set. Class value 1 reads
		// IdolClassPrefix[0], so the value must be at least 1 and within the array.
		return "クラス " + CDefine.IdolClassPrefix[a_iClass - 1];
	}

	//*****************************************************************
	// アセットストーリーの戻るボタンを押した時の処理
	//*****************************************************************
	public bool PressBackButton()
	{
		// Undoes one level per press. From the episode list of class 2 with title X, the first
		// press clears the title and opens the title list. The second clears the class and opens
		// the grid, and the third returns false so the caller handles it.
		bool bRet = true;

		if( !string.IsNullOrEmpty( m_sSelectSchoolTitle ) )
		{
			SetSelectedTitlePanel( string.Empty );
		}
		else if( m_iSelectSchoolClass != (int)eSTORY_SCHOOL_CATEGORY.SCHOOL_CATEGORY_NONE )
		{
			SetSelectedClassPanel( ( int )eSTORY_SCHOOL_CATEGORY.SCHOOL_CATEGORY_NONE );
		}
		else
		{
			bRet = false;
		}
		return bRet;
	}

	//*****************************************************************
	//全Panelを閉じる
	//*****************************************************************
	void CloseAll()
	{
		// Hides all three panels but keeps the stored selection, so Out followed by In reopens the
		// same level.
		CloseClass();
		CloseTitle();
		CloseStory();
	}

	//*****************************************************************
	//親からの呼び出し
	//*****************************************************************
	public void In()
	{
		JudgeOpen();
	}
	public void Out()
	{
		CloseAll();
	}
}
