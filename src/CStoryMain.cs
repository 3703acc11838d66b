/*
 * Runs the story scene as a state machine stepped once per Update. It requests the story list,
 * loads the story master table, prepares the views and opens either the top or a category, then
 * lifts the input mask after the optional fade and polls the views for taps. A chosen story is
 * looked up in the master table, and its script IDs go to the Adventure scene together with a
 * parameter that reopens the same list on return. m_iOpenCategory, NONE for the top, decides which
 * view is polled and what Back does.
 */
using UnityEngine;
using System.Collections.Generic;

//*****************************************************************
// Sceneクラス - ストーリー
//*****************************************************************
/// <summary>
/// The Story scene: fetches the story list, loads the story master, opens the top (four
/// categories) and the list of the chosen category, and starts the Adventure scene with the
/// scripts of the story chosen in a list. Each view only records what was tapped; this class reads
/// those selections every frame.
/// </summary>
public class CStoryMain : CSceneBase
{
	/// <summary>
	/// CAsStory.status の値
	/// </summary>
	public enum eSTORY_STATUS
	{
		eUNREAD = 0,	// 未読
		eREAD,			// 既読
	}

	/// <summary>
	/// 生成パラメータ。カテゴリ・クラス・タイトルは開くリスト (アドベンチャーからの戻り先)。
	/// </summary>
	public class CStoryMainCreateParam : CCreateSceneParameter
	{
		public bool m_bFadeOut;		// 開始時にフェードアウト(画面を見せる)
		public int m_iCategory;		// 開くカテゴリ (eSTORY_MAIN_CATEGORY)
		public int m_iClass;		// 開くクラス (eSTORY_SCHOOL_CATEGORY)
		public string m_sTitle;		// 開くタイトル

		public CStoryMainCreateParam()
		{
			m_bFadeOut = false;
			m_iCategory = (int)eSTORY_MAIN_CATEGORY.NONE;
			m_iClass = (int)eSTORY_SCHOOL_CATEGORY.SCHOOL_CATEGORY_NONE;
			m_sTitle = string.Empty;
		}
	}

	/// <summary>
	/// States advance with m_iState++, so their order is the flow.
	/// </summary>
	private enum eSTATE
	{
		eSTART,
		eNETWORK,
		eNETWORK_WAIT,
		eLOAD_TABLE,
		eLOAD_TABLE_WAIT,
		eSETUP,
		eFADE_OUT,
		eFADE_OUT_WAIT,
		eACTIVE,
		eCHANGE_SCENE,
		eEND,
	}

	[SerializeField]
	private CStoryNetwork m_Network = null;
	[SerializeField]
	private Animator m_Animator = null;

	public CStoryTop m_StoryTop = null;
	public CStorySchool m_StorySchool = null;
	public CStoryIdol m_StoryIdol = null;
	public CStoryEvent m_StoryEvent = null;
	public CStorySortBase m_StorySpecial = null;

	/// <summary>
	/// Update advances this one step per frame; StartStory and OnClickBack instead jump straight to
	/// eCHANGE_SCENE.
	/// </summary>
	private eSTATE m_iState = eSTATE.eSTART;
	/// <summary>
	/// NONE while the top is shown; otherwise the category whose view CheckSelect polls.
	/// </summary>
	private int m_iOpenCategory = (int)eSTORY_MAIN_CATEGORY.NONE;
	private int m_iNextScene = -1;
	private CCreateSceneParameter m_NextParam = null;

	//*****************************************************************
	// 開始
	//*****************************************************************
	void Start()
	{
		// A missing or foreign parameter is replaced by the defaults, which open the top without a
		// fade; the later casts to CStoryMainCreateParam rely on this.
		if( !( m_CreateParam is CStoryMainCreateParam ) )
		{
			m_CreateParam = new CStoryMainCreateParam();
		}

		m_StoryTop.m_StoryMain = this;
		m_StorySchool.m_StoryMain = this;
		m_StoryIdol.m_StoryMain = this;
		m_StoryEvent.m_StoryMain = this;
		m_StorySpecial.m_StoryMain = this;
		m_StorySpecial.SetCategory( (int)eSTORY_MAIN_CATEGORY.eSPECIAL );

		// 操作無効化
		CMonoSingleton<CControlMask>.Instance.SetActive( true );
	}

	//*****************************************************************
	// 更新
	//*****************************************************************
	void Update()
	{
		switch( m_iState )
		{
		case eSTATE.eSTART:
			m_iState++;
			break;

		case eSTATE.eNETWORK:
			m_Network.Request( (int)CStoryNetwork.eREQUEST_TYPE.eREQUEST_STORY_LIST );
			m_iState++;
			break;

		case eSTATE.eNETWORK_WAIT:
			if( !m_Network.isRequest() )
			{
				m_iState++;
			}
			break;

		case eSTATE.eLOAD_TABLE:
			CMonoSingleton<CTableManager>.Instance.LoadRequest( CTableManager.eTABLE_TYPE.eMST_STORY );
			m_iState++;
			break;

		case eSTATE.eLOAD_TABLE_WAIT:
			if( !CMonoSingleton<CTableManager>.Instance.isLoad( CTableManager.eTABLE_TYPE.eMST_STORY ) )
			{
				m_iState++;
			}
			break;

		case eSTATE.eSETUP:
			Setup();
			m_iState++;
			break;

		case eSTATE.eFADE_OUT:
			if( ( (CStoryMainCreateParam)m_CreateParam ).m_bFadeOut )
			{
				// Without m_bFadeOut no fade starts, so the next state lifts the mask as soon as
				// IsFade is false.
				CMonoSingleton<CFadeManager>.Instance.FadeOut( 0.2f, (int)CFadeManager.eTYPE.eNORMAL );
			}
			m_iState++;
			break;

		case eSTATE.eFADE_OUT_WAIT:
			if( !CMonoSingleton<CFadeManager>.Instance.IsFade() )
			{
				CMonoSingleton<CControlMask>.Instance.SetActive( false );
				m_iState++;
			}
			break;

		case eSTATE.eACTIVE:
			CheckSelect();
			break;

		case eSTATE.eCHANGE_SCENE:
			// Runs once: it masks input, releases the story master and asks for the change with a
			// fade, after which eEND does nothing while the scene is replaced.
			CMonoSingleton<CControlMask>.Instance.SetActive( true );
			CMonoSingleton<CTableManager>.Instance.ReleaseTable( CTableManager.eTABLE_TYPE.eMST_STORY );
			CMonoSingleton<CSceneManager>.Instance.ChangeScene( m_iNextScene, m_NextParam, true );
			m_iState++;
			break;

		case eSTATE.eEND:
			break;
		}
	}

	//*****************************************************************
	// 各Viewの準備と最初に開くリスト
	//*****************************************************************
	void Setup()
	{
		CStoryMainCreateParam Param = (CStoryMainCreateParam)m_CreateParam;
		int iCategory = Param.m_iCategory;
		int iClass = Param.m_iClass;
		string sTitle = Param.m_sTitle;

		// リザルトで解放されたストーリーがあればそのリストを開く
		CStoryParam StoryParam = CMonoSingleton<CParamManager>.Instance.m_StoryParam;
		// Any story ID left in m_SelectedStoryMstID overrides the parameter's list, and it is
		// reset to -1 so it is used only once.
		CAsStory Selected = StoryParam.GetAsStoryFromMstID( StoryParam.m_SelectedStoryMstID );
		if( Selected != null )
		{
			iCategory = Selected.mst_story_category_id;
			iClass = Selected.mst_class_id;
			sTitle = Selected.title;
			StoryParam.m_SelectedStoryMstID = -1;
		}

		// The school view gets the class and title only when the school category opens, and the
		// event view gets the title only for the event category; otherwise they receive none and
		// an empty string.
		m_StorySchool.Setup( ( iCategory == (int)eSTORY_MAIN_CATEGORY.eSCHOOL ) ? iClass : (int)eSTORY_SCHOOL_CATEGORY.SCHOOL_CATEGORY_NONE,
							( iCategory == (int)eSTORY_MAIN_CATEGORY.eSCHOOL ) ? sTitle : string.Empty );
		m_StoryEvent.Setup( ( iCategory == (int)eSTORY_MAIN_CATEGORY.eEVENT ) ? sTitle : string.Empty );

		CloseAll();
		// NONE and eMAX are exclusive bounds, so a default or out-of-range category falls back to
		// the top.
		if( iCategory > (int)eSTORY_MAIN_CATEGORY.NONE && iCategory < (int)eSTORY_MAIN_CATEGORY.eMAX )
		{
			OpenCategory( iCategory );
		}
		else
		{
			OpenTop();
		}
	}

	//*****************************************************************
	// 選択の確認
	//*****************************************************************
	void CheckSelect()
	{
		// トップ: カテゴリの選択
		if( m_iOpenCategory == (int)eSTORY_MAIN_CATEGORY.NONE )
		{
			// While the top view returns NONE nothing happens; any other value opens that
			// category.
			int iCategory = m_StoryTop.GetSelectedCategory();
			if( iCategory != (int)eSTORY_MAIN_CATEGORY.NONE )
			{
				OpenCategory( iCategory );
			}
			return;
		}

		// カテゴリ: ストーリーの選択
		List<CAsStory> RetStory = null;
		CStoryParam StoryParam = CMonoSingleton<CParamManager>.Instance.m_StoryParam;
		// Each view keeps its tapped panel until it is cleared; clearing it right after the lookup
		// makes one tap start only one story.
		switch( (eSTORY_MAIN_CATEGORY)m_iOpenCategory )
		{
		case eSTORY_MAIN_CATEGORY.eSCHOOL:
			if( !string.IsNullOrEmpty( m_StorySchool.GetSelectedStoryPanel() ) )
			{
				// Only the school branch passes a class; the event branch passes 0, and the sort
				// views pass neither a class nor a title.
				RetStory = StoryParam.GetAsStoryArray( m_iOpenCategory, m_StorySchool.GetSelectedClassPanel(), m_StorySchool.GetSelectedTitlePanel(), m_StorySchool.GetSelectedStoryPanel(), 0 );
				m_StorySchool.SetSelectedStoryPanel( string.Empty );
			}
			break;
		case eSTORY_MAIN_CATEGORY.eEVENT:
			if( !string.IsNullOrEmpty( m_StoryEvent.GetSelectedStoryPanel() ) )
			{
				RetStory = StoryParam.GetAsStoryArray( m_iOpenCategory, 0, m_StoryEvent.GetSelectedTitlePanel(), m_StoryEvent.GetSelectedStoryPanel(), 0 );
				m_StoryEvent.SetSelectedStoryPanel( string.Empty );
			}
			break;
		default:
			CStorySortBase View = GetSortView( m_iOpenCategory );
			if( !string.IsNullOrEmpty( View.GetSelectedPanel() ) )
			{
				// The category comes from the view itself, not from m_iOpenCategory; Start sets
				// the special view's category to eSPECIAL.
				RetStory = StoryParam.GetAsStoryArray( View.GetCategory(), 0, string.Empty, View.GetSelectedPanel(), 0 );
				View.SetSelectedPanel( string.Empty );
			}
			break;
		}

		if( RetStory != null )
		{
			if( RetStory.Count > 0 )
			{
				// Only the first match is started.
				StartStory( RetStory[ 0 ] );
			}
			else
			{
				Debug.LogError( "CStoryMain: no story for the selected panel" );
			}
		}
	}

	//*****************************************************************
	// ストーリー開始 (アドベンチャーへ)
	//*****************************************************************
	void StartStory( CAsStory a_Story )
	{
		CMstStory.CMstStoryData Mst = GetMstStory( a_Story.mst_story_id );
		if( Mst == null )
		{
			Debug.LogError( "CStoryMain: mst_story has no id " + a_Story.mst_story_id );
			return;
		}

		// Stored in the shared story parameter, which Setup reads on its next run to open this
		// story's list.
		CMonoSingleton<CParamManager>.Instance.m_StoryParam.m_SelectedStoryMstID = a_Story.mst_story_id;

		// 戻ってきたときに同じリストを開く
		CStoryMainCreateParam BackParam = new CStoryMainCreateParam();
		// ChangeScene with a fade leaves the screen covered until the new scene fades out, so the
		// return parameter asks for that fade-out.
		BackParam.m_bFadeOut = true;
		BackParam.m_iCategory = m_iOpenCategory;
		if( m_iOpenCategory == (int)eSTORY_MAIN_CATEGORY.eSCHOOL )
		{
			BackParam.m_iClass = m_StorySchool.GetSelectedClassPanel();
			BackParam.m_sTitle = m_StorySchool.GetSelectedTitlePanel();
		}
		else if( m_iOpenCategory == (int)eSTORY_MAIN_CATEGORY.eEVENT )
		{
			BackParam.m_sTitle = m_StoryEvent.GetSelectedTitlePanel();
		}

		CAdventure.CAdventureCreateParam AdvParam = new CAdventure.CAdventureCreateParam();
		AdvParam.m_iScriptID = Mst.script_resource_id;
		AdvParam.m_iWordsID = Mst.script_word_resource_id;
		AdvParam.m_iStoryID = a_Story.mst_story_id;
		AdvParam.m_iBackSceneID = (int)CSceneList.eSCENE.eSTORY;
		AdvParam.m_BackSceneParam = BackParam;

		m_iNextScene = (int)CSceneList.eSCENE.eADVENTURE;
		m_NextParam = AdvParam;
		// Setting the state instead of changing scene here lets the next Update mask input and
		// release the table first.
		m_iState = eSTATE.eCHANGE_SCENE;
	}

	CMstStory.CMstStoryData GetMstStory( int a_iMstStoryID )
	{
		CMstStory MstStory = CMonoSingleton<CTableManager>.Instance.m_MstStory;
		// Gives null when the table is not loaded, and StartStory then logs an error and stays in
		// the list.
		if( MstStory == null || MstStory.mst_story == null )
		{
			return null;
		}
		foreach( CMstStory.CMstStoryData Data in MstStory.mst_story )
		{
			if( Data.id == a_iMstStoryID )
			{
				return Data;
			}
		}
		return null;
	}

	//*****************************************************************
	// トップ・カテゴリの開閉
	//*****************************************************************
	void OpenTop()
	{
		m_iOpenCategory = (int)eSTORY_MAIN_CATEGORY.NONE;
		m_StoryTop.Reset();
		m_StoryTop.Setup( (int)eSTORY_MAIN_CATEGORY.NONE );
		m_StoryTop.gameObject.SetActive( true );
		PlayAnimation( "StoryTopIn" );
	}

	void OpenCategory( int a_iCategory )
	{
		// All list views are closed first, so only the chosen one is shown while the top is
		// deactivated.
		CloseAll();
		m_iOpenCategory = a_iCategory;
		m_StoryTop.gameObject.SetActive( false );

		switch( (eSTORY_MAIN_CATEGORY)a_iCategory )
		{
		case eSTORY_MAIN_CATEGORY.eSCHOOL:
			m_StorySchool.In();
			break;
		case eSTORY_MAIN_CATEGORY.eEVENT:
			m_StoryEvent.In();
			break;
		default:
			GetSortView( a_iCategory ).In();
			break;
		}
	}

	void CloseAll()
	{
		m_StorySchool.Out();
		m_StoryEvent.Out();
		m_StoryIdol.Out();
		m_StorySpecial.Out();
	}

	CStorySortBase GetSortView( int a_iCategory )
	{
		// eIDOL maps to the idol view and every other value to the special view, including
		// categories that have no view of their own.
		return ( a_iCategory == (int)eSTORY_MAIN_CATEGORY.eIDOL ) ? (CStorySortBase)m_StoryIdol : m_StorySpecial;
	}

	/// <summary>
	/// 戻るボタン: リストを一段戻り、トップではホームへ。
	/// </summary>
	public void OnClickBack()
	{
		// Ignored outside eACTIVE, so Back does nothing during loading, fading or an already
		// requested scene change.
		if( m_iState != eSTATE.eACTIVE )
		{
			return;
		}

		bool bStay = false;
		switch( (eSTORY_MAIN_CATEGORY)m_iOpenCategory )
		{
		case eSTORY_MAIN_CATEGORY.NONE:
			CHome.CHomeCreateParam HomeParam = new CHome.CHomeCreateParam();
			HomeParam.m_bFade = true;
			m_iNextScene = (int)CSceneList.eSCENE.eHOME;
			m_NextParam = HomeParam;
			m_iState = eSTATE.eCHANGE_SCENE;
			return;
		case eSTORY_MAIN_CATEGORY.eSCHOOL:
			// True from PressBackButton means the view stepped back inside itself; false leads to
			// the top.
			bStay = m_StorySchool.PressBackButton();
			break;
		case eSTORY_MAIN_CATEGORY.eEVENT:
			bStay = m_StoryEvent.PressBackButton();
			break;
		}

		// bStay stays false for the idol and special views, so Back always returns from them to
		// the top.
		if( !bStay )
		{
			CloseAll();
			OpenTop();
		}
	}

	//*****************************************************************
	// 未読数 (空文字・0 の条件は絞り込まない)
	//*****************************************************************
	public int GetUnreadNum( int a_iCategory, int a_iClass, string a_sTitle, string a_sStory )
	{
		int iNum = 0;
		List<CAsStory> RetStory = CMonoSingleton<CParamManager>.Instance.m_StoryParam.GetAsStoryArray( a_iCategory, a_iClass, a_sTitle, a_sStory, 0 );
		foreach( CAsStory Story in RetStory )
		{
			if( IsUnread( Story ) )
			{
				iNum++;
			}
		}
		return iNum;
	}

	public static bool IsUnread( CAsStory a_Story )
	{
		// Any status other than eUNREAD counts as read.
		return a_Story.status == (int)eSTORY_STATUS.eUNREAD;
	}

	//*****************************************************************
	// アニメーション再生
	//*****************************************************************
	public void PlayAnimation( string a_sName )
	{
		m_Animator.Play( a_sName );
	}

	public int GetOpenCategory()
	{
		return m_iOpenCategory;
	}
}
