/*
 * Runs the manage scene as a per-frame state machine. Update plays the in-animations of the shared
 * menus and m_Manage, runs tutorial 7 and then releases the input mask. It waits in eMAIN until a
 * click handler sets m_iSceneID. It then masks input again, plays the exit animations and changes
 * scene with m_Param.
 */
using UnityEngine;

// アイテム メイン画面

public class CManageMain : CSceneBase
{
	/// <summary>
	/// Update mostly advances with m_State++, so the order of these members matters.
	/// </summary>
	enum eSTATE
	{
		eMENU_START = 0,
		eMENU_IN,
		eMENU_IN_WAIT,
		eMENU_TUTORIAL,
		eMENU_TUTORIAL_WAIT,
		eMAIN,
		eMENU_OUT,
		eMENU_OUT_WAIT,
		eCHANGE_SCENE,
		eMAX,
	}
	/// <summary>
	/// Stored as an int and compared against casts of eSTATE.
	/// </summary>
	int				m_State		= (int)eSTATE.eMENU_START;
	/// <summary>
	/// -1 means no destination is chosen yet; eMAIN waits until a handler sets it.
	/// </summary>
	int				m_iSceneID			= -1;					// 遷移先のシーンID
	CSceneBase.CCreateSceneParameter	m_Param	= null;	// パラメータ格納

	[SerializeField]
	CManage	m_Manage		= null;


	void Start()
	{
		// Input stays masked through the intro and the tutorial and is released in
		// eMENU_TUTORIAL_WAIT.
		CMonoSingleton<CControlMask>.Instance.SetActive( true );
	}

	void Update()
	{

		switch( m_State ){
		case (int)eSTATE.eMENU_START:		// メニュー 開始
			m_State++;
			break;
		case (int)eSTATE.eMENU_IN:		// メニュー 下段共通メニュー イン アニメ
			AllAnimation( true );
			m_State++;
			break;
		case (int)eSTATE.eMENU_IN_WAIT:	// メニュー 下段共通メニュー イン アニメ待ち
			if( IsAllAnimation() ){
				m_State++;
			}
			break;
		case (int)eSTATE.eMENU_TUTORIAL:	// メニュー 下段共通メニュー チュートリアル
			CMonoSingleton< CTutorialMain >.Instance.TutorialStart(7);
			m_State++;
			break;
		case (int)eSTATE.eMENU_TUTORIAL_WAIT:	// メニュー 下段共通メニュー チュートリアル Wait
			if( CMonoSingleton< CTutorialMain >.Instance.IsEnd() == false ) break;
			CMonoSingleton<CControlMask>.Instance.SetActive( false );
			m_State++;
			break;
		case (int)eSTATE.eMAIN:				// メイン
			if( m_iSceneID != -1 ){
				CMonoSingleton<CControlMask>.Instance.SetActive( true );
				m_State++;
			}
			break;
		case (int)eSTATE.eMENU_OUT:		// メニュー 
			// 下段共通メニュー アウトアニメ
			m_Manage.PlayAnimation( false );
			// Costume destinations wait for the exit animations. Any other destination goes
			// straight to eCHANGE_SCENE, which waits only for m_Manage. The status bars exit only
			// for the destinations isCommonOut accepts.
			if( isItemScene() == true ){
				if( isCommonOut() == true ){
					CMonoSingleton<CPlayerStatus>.Instance.PlayAnimation( false );
					CMonoSingleton<CIdoleStatus>.Instance.PlayAnimation( false );
					CMonoSingleton<CGenki>.Instance.PlayAnimation( false );
				}
				m_State = (int)eSTATE.eMENU_OUT_WAIT;
			}else{
				m_State = (int)eSTATE.eCHANGE_SCENE;
			}
			break;
		case (int)eSTATE.eMENU_OUT_WAIT:	// メニュー 下段共通メニュー アウトアニメ待ち
			// Also waits on bars that were not told to exit; their IsEndAnimation must already
			// report finished.
			if(	CMonoSingleton<CPlayerStatus>.Instance.IsEndAnimation() &&
				CMonoSingleton<CIdoleStatus>.Instance.IsEndAnimation() &&
				CMonoSingleton<CGenki>.Instance.IsEndAnimation() &&
				m_Manage.IsEndAnimation()
			){
				m_State++;
			}
			break;
		case (int)eSTATE.eCHANGE_SCENE:	// メニュー メイン画面へ
			// Waits for m_Manage's exit animation, and changes scene once before moving past the
			// last listed state.
			if( m_Manage.IsEndAnimation() ){
				CMonoSingleton<CSceneManager>.Instance.ChangeScene( m_iSceneID, m_Param );
				m_State++;
			}
			break;
		}

	}

	/// <summary>
	/// Picks the destination from the clicked object's name. An unknown name leaves m_iSceneID
	/// unchanged but still replaces m_Param. Only "CostumeChange" sets the costume scene id in
	/// Param.
	/// </summary>
	public void ItemClick( GameObject a_Obj )
	{
		CCostume.CCostumeCreateParam Param = new CCostume.CCostumeCreateParam();

		switch( a_Obj.name ){
		case "CostumeChange":
			Param.m_SceneID = CCostume.eCOS_SCENE_ID.eCOS_CHANGE;
			m_iSceneID		= (int)CSceneList.eSCENE.eCOSTUME;
			break;
		case "CostumeManage":
			m_iSceneID	= (int)CSceneList.eSCENE.eCOSTUME_STRENGTHENING;
			break;
		case "CostumeList":
			m_iSceneID = (int)CSceneList.eSCENE.eCOSTUME_LIST;
			break;
		case "IdolStatus":
			m_iSceneID		= (int)CSceneList.eSCENE.eCOSTUME_IDOL_STATUS;
			break;
		}

		m_Param			= Param;
	}

	/// <summary>
	/// True for the four costume destinations only.
	/// </summary>
	private bool isItemScene()
	{
		bool bRet = false;

		switch( (CSceneList.eSCENE)m_iSceneID ){
		case CSceneList.eSCENE.eCOSTUME_IDOL_STATUS:
		case CSceneList.eSCENE.eCOSTUME_LIST:
		case CSceneList.eSCENE.eCOSTUME_STRENGTHENING:
		case CSceneList.eSCENE.eCOSTUME:
			bRet = true;
			break;
		default: 
			break;
		}
		return bRet;
	}

	/// <summary>
	/// True only for idol status and costume change; all other destinations, including unknown
	/// ones, give false.
	/// </summary>
	private bool isCommonOut()
	{
		bool bRet = false;

		switch( (CSceneList.eSCENE)m_iSceneID ){
		case CSceneList.eSCENE.eCOSTUME_IDOL_STATUS:
		case CSceneList.eSCENE.eCOSTUME:
			bRet = true;
			break;
		case CSceneList.eSCENE.eCOSTUME_LIST:
		case CSceneList.eSCENE.eCOSTUME_STRENGTHENING:
			bRet = false;
			break;
		default: 
			break;
		}
		return bRet;
	}

	/// <summary>
	/// A click on the current scene is ignored; otherwise the menu's clicks are disabled so it
	/// cannot fire again.
	/// </summary>
	public void ChangeScene( CCommonMenu a_menu )
	{
		if( CMonoSingleton< CSceneManager >.Instance.IsSameScene( a_menu.m_SceneID ) == true ) return;
		m_iSceneID		= a_menu.m_SceneID;
		a_menu.SetClickActive( false );
		Debug.Log( "Change Scene:" + a_menu.m_SceneID );
	}

	/// <summary>
	/// Passes eMANAGE as the back scene id in a new profile parameter.
	/// </summary>
	public void ChangeProfileScene( CPlayerStatus a_status )
	{
		m_iSceneID		= (int)CSceneList.eSCENE.ePROFILE;
		m_Param		= new CProfile.CProfileCreateParam();
		((CProfile.CProfileCreateParam)m_Param).m_iBackSceneID		= (int)CSceneList.eSCENE.eMANAGE;
		Debug.Log( "Change ProfileScene" );
	}

	public void ChangeIdolSelectScene( CIdoleStatus a_status )
	{
		m_iSceneID		= (int)CSceneList.eSCENE.eIDOL_SELECT;
		m_Param		= new CIdolSelect.CIdolSelectCreateParam();
		((CIdolSelect.CIdolSelectCreateParam)m_Param).m_iBackSceneID		= (int)CSceneList.eSCENE.eMANAGE;
		Debug.Log( "Change IdolSelectScene" );
	}

	/// <summary>
	/// With true, starts all four shared singletons and m_Manage; with false, only m_Manage.
	/// </summary>
	private void AllAnimation( bool a_bIn )
	{
		if( a_bIn == true ){
			CMonoSingleton<CCommonMenu>.Instance.PlayAnimation( a_bIn );
			CMonoSingleton<CPlayerStatus>.Instance.PlayAnimation( a_bIn );
			CMonoSingleton<CIdoleStatus>.Instance.PlayAnimation( a_bIn );
			CMonoSingleton<CGenki>.Instance.PlayAnimation( a_bIn );
		}
		m_Manage.PlayAnimation( a_bIn );
	}

	/// <summary>
	/// Stops at the first unfinished animation; m_Manage is not checked here.
	/// </summary>
	private bool IsAllAnimation()
	{
		bool bRet = true;

		if( CMonoSingleton<CCommonMenu>.Instance.IsEndAnimation() == false ){
			bRet = false;
		}else if( CMonoSingleton<CPlayerStatus>.Instance.IsEndAnimation() == false ){
			bRet = false;
		}else if( CMonoSingleton<CIdoleStatus>.Instance.IsEndAnimation() == false ){
			bRet = false;
		}else if( CMonoSingleton<CGenki>.Instance.IsEndAnimation() == false ){
			bRet = false;
		}

		return bRet;
	}

}
