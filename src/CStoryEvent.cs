/*
 * Shows the event category of stories as two panels: a list of titles and, for the chosen title, a
 * list of its episodes. m_sSelectedTitle alone decides which panel is open. JudgeOpen runs from
 * In, from a title tap through SetSelectedTitlePanel, or from the back button. It rebuilds the
 * needed list from the story parameters, hides both panels and shows the right one. The chosen
 * episode is only stored for callers to read.
 */
using UnityEngine;
using System.Collections;                       //IEnumerator,IEnumeratorで使用 
using System.Collections.Generic;				//Listで使用

//*****************************************************************
// Viewクラス - Storyイベント
//*****************************************************************
public class CStoryEvent : CStoryBase
{
	/// <summary>
	/// The title list; SetupTitle empties and refills its grid each time it opens.
	/// </summary>
	public CDynamicListParam m_EventTitleListParam;
	public CDynamicListParam m_EventStoryListParam;
	public UILabel m_EventStoryTitleLabel;

	/// <summary>
	/// Empty means the title list is shown; any other value opens that title's episode list.
	/// </summary>
	string m_sSelectedTitle = string.Empty;
	string m_sSelectedStory = string.Empty;

	//*****************************************************************
	// リストを設定する
	//*****************************************************************
	public void Setup( string a_sSelectedTitle )
	{
		// Only stores the title; nothing opens until In runs JudgeOpen.
		m_sSelectedTitle = a_sSelectedTitle;
	}

	//*****************************************************************
	// リストのタイトル作成
	//*****************************************************************
	void SetupTitle()
	{
		//リストを削除
		DeleteAllChild( m_EventTitleListParam.m_Grid.transform );

		//登録コンテンツ数を取得
		List<CAsStory> RetStory = CMonoSingleton< CParamManager >.Instance.m_StoryParam.GetAsStoryArray( ( int )eSTORY_MAIN_CATEGORY.eEVENT, 0, string.Empty, string.Empty, 0 );
		// Sorting by mst_story_id lets the loop keep only increasing IDs. iID holds the last
		// accepted ID, so repeated records of one ID are skipped, and IDs of 0 or below never
		// pass.
		RetStory.Sort( ( a, b ) => { return a.mst_story_id - b.mst_story_id; } );
		
		//リストに表示するコンテンツ数分ループ
		int iID = 0;
		for( int i = 0; i < RetStory.Count; i++ )
		{
			//アセットストーリーの情報を取得
			if( RetStory[ i ].mst_story_id > iID )
			{
				iID = RetStory[ i ].mst_story_id;

				//タイトルが重複してなければ追加
				if( !ExistDynamicList( m_EventTitleListParam, RetStory[ i ].title ) )
				{
					int iUnreadNum = m_StoryMain.GetUnreadNum( ( int )eSTORY_MAIN_CATEGORY.eEVENT , 0, RetStory[ i ].title , string.Empty );

					SetDynamicListParam( m_EventTitleListParam, iUnreadNum, RetStory[ i ].category_title, RetStory[ i ].title, iID, RetStory[ i ].total_word_num );
				}
			}
		}

		//リストの一番上にスクロール
		UIScrollView Scroll = m_EventTitleListParam.m_ScrollView.GetComponent< UIScrollView >();
		Scroll.ResetPosition();

		//リストの再設定
		UIGrid Grid = m_EventTitleListParam.m_Grid.GetComponent< UIGrid >();
		Grid.Reposition();
	}

	//*****************************************************************
	//リストのストーリ作成
	//*****************************************************************
	void SetupStory()
	{
		//リストを削除
		DeleteAllChild( m_EventStoryListParam.m_Grid.transform );

		//登録コンテンツ数を取得
		List<CAsStory> RetStory = CMonoSingleton< CParamManager >.Instance.m_StoryParam.GetAsStoryArray( ( int )eSTORY_MAIN_CATEGORY.eEVENT, 0, m_sSelectedTitle, string.Empty, 0 );
		RetStory.Sort( ( a, b ) => { return a.mst_story_id - b.mst_story_id; } );

		//リストに表示するコンテンツ数分ループ
		int iID = 0;
		for( int i = 0; i < RetStory.Count; i++ )
		{
			//アセットストーリーの情報を取得
			if( RetStory[ i ].mst_story_id > iID )
			{
				iID = RetStory[ i ].mst_story_id;

				//サブタイトルが重複してなければ
				if( !ExistDynamicList( m_EventStoryListParam, RetStory[ i ].subtitle ) )
				{
					//未読数取得
					int iUnreadNum = m_StoryMain.GetUnreadNum( ( int )eSTORY_MAIN_CATEGORY.eEVENT, 0, m_sSelectedTitle, RetStory[ i ].subtitle );

					//タイトルと話数から表示タイトルを作成
					string sTitle = RetStory[ i ].title + "　" + RetStory[ i ].sub_no;

					SetDynamicListParam( m_EventStoryListParam, iUnreadNum, sTitle, RetStory[ i ].subtitle, iID, RetStory[ i ].total_word_num );
				}
			}
		}

		//リストの一番上にスクロール
		UIScrollView Scroll = m_EventStoryListParam.m_ScrollView.GetComponent< UIScrollView >();
		Scroll.ResetPosition();

		//リストの再設定
		UIGrid Grid = m_EventStoryListParam.m_Grid.GetComponent< UIGrid >();
		Grid.Reposition();

		//Labelのタイトル切り替え
		m_EventStoryTitleLabel.text = GetEventLabel();
	}

	//*****************************************************************
	//開くパネルの判断
	//*****************************************************************
	void JudgeOpen()
	{
		if( !string.IsNullOrEmpty( m_sSelectedTitle ) )
		{
			OpenStory();
		}
		else
		{
			OpenTitle();
		}
	}

	//*****************************************************************
	// リストのタイトルを表示
	//*****************************************************************
	void OpenTitle()
	{
		// The list is rebuilt first, then CloseAll hides every panel, and only then is this panel
		// shown and its in-animation played.
		SetupTitle();
		CloseAll();
		m_EventTitleListParam.m_Parent.SetActive( true );
		m_StoryMain.PlayAnimation( "StoryEventTitleIn" );
	}

	//*****************************************************************
	// リストのタイトルを閉じる
	//*****************************************************************
	void CloseTitle()
	{
		m_EventTitleListParam.m_Parent.SetActive( false );
	}

	//*****************************************************************
	// リストのストーリを表示
	//*****************************************************************
	void OpenStory()
	{
		SetupStory();
		CloseAll();
		m_EventStoryListParam.m_Parent.SetActive( true );
		m_StoryMain.PlayAnimation( "StoryEventStoryIn" );
	}

	//*****************************************************************
	// リストのストーリを閉じる
	//*****************************************************************
	void CloseStory()
	{
		m_EventStoryListParam.m_Parent.SetActive( false );
	}

	//*****************************************************************
	// 選択されたといパネルの逐次処理
	//*****************************************************************
	public void SetSelectedTitlePanel( string a_sLabelText )
	{
		m_sSelectedTitle = a_sLabelText;
		JudgeOpen();
	}

	//*****************************************************************
	// 選択されたといパネルの情報取得
	//*****************************************************************
	public string GetSelectedTitlePanel()
	{
		return m_sSelectedTitle;
	}

	//*****************************************************************
	// 選択されたでストーリパネルの逐次処理
	//*****************************************************************
	public void SetSelectedStoryPanel( string a_sLabelText )
	{
		// Only records the choice; no panel changes.
		m_sSelectedStory = a_sLabelText;
	}

	//*****************************************************************
	// 選択されたストーリパネルの情報取得
	//*****************************************************************
	public string GetSelectedStoryPanel()
	{
		return m_sSelectedStory;
	}

	//*****************************************************************
	// アセットストーリーの戻るボタンを押した時の処理
	//*****************************************************************
	public bool PressBackButton()
	{
		// Returns true when it stepped back from the episode list to the title list. Returns false
		// when already at the title list, so the caller handles the press.
		bool bRet = true;

		if( !string.IsNullOrEmpty( m_sSelectedTitle ) )
		{
			SetSelectedTitlePanel( string.Empty );
		}
		else
		{
			bRet = false;
		}
		return bRet;
	}

	//*****************************************************************
	// イベントラベルの取得
	//*****************************************************************
	string GetEventLabel()
	{
		// Uses the first record for the selected title, in the order GetAsStoryArray returns them,
		// or an empty string when there is none.
		string sTitle = string.Empty;

		//登録コンテンツ数を取得
		List<CAsStory> RetStory = CMonoSingleton< CParamManager >.Instance.m_StoryParam.GetAsStoryArray( ( int )eSTORY_MAIN_CATEGORY.eEVENT, 0, m_sSelectedTitle, string.Empty, 0 );
		if( RetStory.Count > 0 )
		{
			sTitle = RetStory[ 0 ].title;
		}

		return sTitle;
	}

	//*****************************************************************
	//全Panelを閉じる
	//*****************************************************************
	void CloseAll()
	{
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
	/// <summary>
	/// Hides both panels without touching the stored selection, so the next In reopens the same
	/// list.
	/// </summary>
	public void Out()
	{
		CloseAll();
	}
}
