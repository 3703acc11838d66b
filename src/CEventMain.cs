/*
 * Runs the event top scene as a state machine in Update. It requests the selected event's data,
 * loads three atlases named by that data, fills sprites and labels, fades in, runs this scene's
 * tutorial and then idles in eACTIVE. Button handlers turn on the control mask, record
 * m_iNextScene and jump straight to eCHANGE_SCENE. That state unloads the atlases and hands a
 * scene-specific create parameter to CSceneManager. An item list window with a web view opens and
 * closes through two coroutines that wait on the window's Animator.
 */
using UnityEngine;
using System.Collections;

public class CEventMain : CSceneBase
{
    /// <summary>
    /// Slots in m_AtlasHandle; eMAX is the slot count.
    /// </summary>
    private enum eATLAS_HANDLE
    {
        eBACK,
        ePOINT,
        eDECORATION,
        eMAX,
    }

    /// <summary>
    /// Most states advance with m_State++, so their order here is the order they run in; inserting
    /// a value shifts every later step.
    /// </summary>
    private enum eSTATE
    {
        eSTART,
        eNETWORK,
        eNETWORK_END,
        eLOAD,
        eLOAD_WAIT,
        eFADE_OUT,
        eFADE_OUT_WAIT,
        eTUTORIAL,
        eTUTORIAL_WAIT,
        eACTIVE,
        eCHANGE_SCENE,
        eEND,
    }

    [SerializeField]
    private CEventNetwork m_Network;

    [SerializeField]
    private UISprite m_SprBack;
    [SerializeField]
    private UISprite m_SprScoreBack;
    [SerializeField]
    private UISprite[] m_SprStarPrev;
    [SerializeField]
    private UISprite[] m_SprStarAfter;
    [SerializeField]
    private UILabel m_EventTitle;
    [SerializeField]
    private UILabel m_EventPeriod;
    [SerializeField]
    private UILabel m_NowPointLabel;
    [SerializeField]
    private UILabel m_NextPointLabel;
    [SerializeField]
    private UILabel m_NextItemLabel;

    [SerializeField]
    private CAthorMenu m_AthorMenu;
    [SerializeField]
    private CBackButtonView m_BackButton;

    // HTML
    [SerializeField]
    private GameObject m_HTML;
    [SerializeField]
    private CWebView m_WebView;

    /// <summary>
    /// Holds an eSTATE value as an int.
    /// </summary>
    private int m_State = 0;
    /// <summary>
    /// Resource handles; -1 marks a slot with nothing loaded, and eCHANGE_SCENE uses that to skip
    /// unloading.
    /// </summary>
    private int[] m_AtlasHandle = new int[(int)eATLAS_HANDLE.eMAX];
    /// <summary>
    /// Target scene for eCHANGE_SCENE; -1 until a button sets it.
    /// </summary>
    private int m_iNextScene = -1;


    private void Start()
    {
        for( int i=0; i<(int)eATLAS_HANDLE.eMAX; i++ )
        {
            m_AtlasHandle[i] = -1;
        }

        // Input stays blocked until eTUTORIAL_WAIT sees the tutorial end.
        CMonoSingleton<CControlMask>.Instance.SetActive( true );
    }


    private void Update()
    {
        switch( m_State )
        {
            case (int)eSTATE.eSTART:
                m_AthorMenu.PlayAnimation( true, false, false );
                m_BackButton.PlayViewAnimation( true );
                m_State ++;
            break;
        
            case (int)eSTATE.eNETWORK:
                if( m_Network.isRequest() == false )
                {
                    // 0 is eREQUEST_EVENT_DATA in CEventNetwork.
                    m_Network.Request( 0 );
                    m_State ++;
                }
            break;

            case (int)eSTATE.eNETWORK_END:
                if( m_Network.isRequest() == false )
                {
                    m_State ++;
                }
            break;

            case (int)eSTATE.eLOAD:
                CAsGetEventList _Data = CMonoSingleton<CParamManager>.Instance.m_EventParam.GetEventData();

                // Both error paths jump to eFADE_OUT, skipping the loads and Setup. The scene
                // still fades in with sprites and labels left as they were, and every handle stays
                // -1.
                if( _Data == null )
                {
                    Debug.LogError( "Event List Is Null. Go To End" );
                    m_State = (int)eSTATE.eFADE_OUT;
                    break;
                }

                // A resource id of 0 in any of the three fields is treated as missing.
                if( _Data.resource_id == 0 || _Data.point_resource_id == 0 || _Data.decoration_resource_id == 0 )
                {
                    Debug.LogError( "Event AtlasID Is 0. Go To End" );
                    m_State = (int)eSTATE.eFADE_OUT;
                    break;
                }

                m_AtlasHandle[(int)eATLAS_HANDLE.eBACK]       = CMonoSingleton<CResourceManager>.Instance.Load( (int)CDefine.FILE_CATEGORY.k2D, _Data.resource_id );
                m_AtlasHandle[(int)eATLAS_HANDLE.ePOINT]      = CMonoSingleton<CResourceManager>.Instance.Load( (int)CDefine.FILE_CATEGORY.k2D, _Data.point_resource_id );
                m_AtlasHandle[(int)eATLAS_HANDLE.eDECORATION] = CMonoSingleton<CResourceManager>.Instance.Load( (int)CDefine.FILE_CATEGORY.k2D, _Data.decoration_resource_id );

                m_State ++;
            break;
            
            // Stops at the first handle not yet loaded and tries again next frame. Setup runs only
            // once all three are ready, because it reads each loaded object.
            case (int)eSTATE.eLOAD_WAIT:
                bool _bLoadEnd = true;

                for( int i=0; i<(int)eATLAS_HANDLE.eMAX; i++ )
                {
                    if( CMonoSingleton<CResourceManager>.Instance.IsLoadEnd( m_AtlasHandle[i] ) == false )
                    {
                        _bLoadEnd = false;
                        break;
                    }
                }

                if( _bLoadEnd == false )
                {
                    break;
                }

                Setup();
                m_State ++;
            break;

            case (int)eSTATE.eFADE_OUT:
                // The fade runs for 0.5 seconds; the next state polls IsFade until it ends.
                CMonoSingleton<CFadeManager>.Instance.FadeOut( 0.5f, iTween.EaseType.easeInQuad );
                m_State ++;
            break;

            case (int)eSTATE.eFADE_OUT_WAIT:
                if( CMonoSingleton<CFadeManager>.Instance.IsFade() == false )
                {
                    m_State ++;
                }
            break;

            case (int)eSTATE.eTUTORIAL:
                // The tutorial for eEVENT_TOP is started once; eTUTORIAL_WAIT polls until it
                // reports done and then releases the mask.
                CMonoSingleton<CTutorialMain>.Instance.TutorialStart( (int)CSceneList.eSCENE.eEVENT_TOP );
                m_State ++;
            break;
        
            case (int)eSTATE.eTUTORIAL_WAIT:
                if( CMonoSingleton<CTutorialMain>.Instance.IsEnd() == true )
                {
                    CMonoSingleton<CControlMask>.Instance.SetActive( false );
                    m_State ++;
                }
            break;

            case (int)eSTATE.eACTIVE:
                // Idles until a button handler moves m_State to eCHANGE_SCENE.
                break;

            case (int)eSTATE.eCHANGE_SCENE:
                // Releases the atlases before leaving; slots still at -1 are skipped, so after an
                // error path nothing is unloaded.
                for( int i=0; i<(int)eATLAS_HANDLE.eMAX; i++ )
                {
                    if( m_AtlasHandle[i] != -1 )
                    {
                        CMonoSingleton<CResourceManager>.Instance.Unload( m_AtlasHandle[i] );
                        m_AtlasHandle[i] = -1;
                    }
                }

                // Each target gets its own create parameter. Activity gets m_bFade true, so
                // CActivityMain fades out after its list request. Music select is flagged with
                // m_bEvent. Profile and idol select get eACTIVITY as back scene and m_bOutFade
                // set. Any other value issues no change.
                switch( (CSceneList.eSCENE)m_iNextScene )
                {
                    case CSceneList.eSCENE.eACTIVITY:
                        CActivityMain.CActivityMainCreateParam _MainParam = new CActivityMain.CActivityMainCreateParam();
                        _MainParam.m_bFade = true;
                        CMonoSingleton<CSceneManager>.Instance.ChangeScene( (int)CSceneList.eSCENE.eACTIVITY, _MainParam, true );
                    break;

                    case CSceneList.eSCENE.eMUSIC_SELECT:
                        CMusicSelectMain.CMusicSelectMainCreateParam _MusicParam = new CMusicSelectMain.CMusicSelectMainCreateParam();
                        _MusicParam.m_bEvent = true;
                        CMonoSingleton<CSceneManager>.Instance.ChangeScene( (int)CSceneList.eSCENE.eMUSIC_SELECT, _MusicParam, true );
                    break;

                    case CSceneList.eSCENE.ePROFILE:
                        CProfile.CProfileCreateParam _PlayerParam = new CProfile.CProfileCreateParam();
                        _PlayerParam.m_iBackSceneID = (int)CSceneList.eSCENE.eACTIVITY;
                        _PlayerParam.m_bOutFade = true;
                        CMonoSingleton<CSceneManager>.Instance.ChangeScene( (int)CSceneList.eSCENE.ePROFILE, _PlayerParam, true );
                    break;

                    case CSceneList.eSCENE.eIDOL_SELECT:
                        CIdolSelect.CIdolSelectCreateParam _IdolParam = new CIdolSelect.CIdolSelectCreateParam();
                        _IdolParam.m_iBackSceneID = (int)CSceneList.eSCENE.eACTIVITY;
                        _IdolParam.m_bOutFade = true;
                        CMonoSingleton<CSceneManager>.Instance.ChangeScene( (int)CSceneList.eSCENE.eIDOL_SELECT, _IdolParam, true );
                    break;
                }

                // eEND does nothing, so the change is issued only once.
                m_State ++;
            break;
            
            case (int)eSTATE.eEND:
                break;
        }
    }


    // UIボタン
    public void OnLiveStartClick()
    {
        // Like the other buttons, blocks input and jumps straight to eCHANGE_SCENE from whatever
        // state is current.
        CMonoSingleton<CControlMask>.Instance.SetActive( true );
        m_iNextScene = (int)CSceneList.eSCENE.eMUSIC_SELECT;
        m_State = (int)eSTATE.eCHANGE_SCENE;
    }


    /// <summary>
    /// Called from eLOAD_WAIT after all three handles report loaded. Each handle's data is taken as
    /// a GameObject carrying a UIAtlas. Sprite names come from the selected event's data, and the
    /// labels from m_TopData.
    /// </summary>
    public void Setup( )
    {
        GameObject _AtlasObj = null;
        UIAtlas _Atlas = null;

        _AtlasObj = CMonoSingleton<CResourceManager>.Instance.GetData( m_AtlasHandle[(int)eATLAS_HANDLE.eBACK] ) as GameObject;
        _Atlas = _AtlasObj.GetComponent<UIAtlas>();
        m_SprBack.atlas = _Atlas;
        m_SprBack.spriteName = CMonoSingleton<CParamManager>.Instance.m_EventParam.GetEventData().sprite_name;

        _AtlasObj = CMonoSingleton<CResourceManager>.Instance.GetData( m_AtlasHandle[(int)eATLAS_HANDLE.ePOINT] ) as GameObject;
        _Atlas = _AtlasObj.GetComponent<UIAtlas>();
        m_SprScoreBack.atlas = _Atlas;
        m_SprScoreBack.spriteName = CMonoSingleton<CParamManager>.Instance.m_EventParam.GetEventData().point_sprite_name;

        _AtlasObj = CMonoSingleton<CResourceManager>.Instance.GetData( m_AtlasHandle[(int)eATLAS_HANDLE.eDECORATION] ) as GameObject;
        _Atlas = _AtlasObj.GetComponent<UIAtlas>();

        // Every star sprite, before and after, uses the decoration atlas and the same sprite name.
        for( int i=0; i<m_SprStarPrev.Length; i++ )
        {
            m_SprStarPrev[i].atlas = _Atlas;
            m_SprStarPrev[i].spriteName = CMonoSingleton<CParamManager>.Instance.m_EventParam.GetEventData().decoration_sprite_name;
        }

        for( int i=0; i<m_SprStarAfter.Length; i++ )
        {
            m_SprStarAfter[i].atlas = _Atlas;
            m_SprStarAfter[i].spriteName = CMonoSingleton<CParamManager>.Instance.m_EventParam.GetEventData().decoration_sprite_name;
        }

        CAsGetEventTopData _TopData = CMonoSingleton<CParamManager>.Instance.m_EventParam.m_TopData;
        m_NowPointLabel.text           = _TopData.point.ToString();
        m_NextPointLabel.text          = _TopData.next_reward_point.ToString();
        m_NextItemLabel.text           = _TopData.next_reward_name;
        m_EventTitle.text              = _TopData.event_name;
        // The period reads start time, a wave dash, then close time, each in ConvertDateTime's
        // format.
        m_EventPeriod.text             = ConvertDateTime( _TopData.start_datetime ) + " ～ " + ConvertDateTime( _TopData.close_datetaime );
    }


    public string ConvertDateTime( System.DateTime a_Time )
    {
        // Gives year/month/day hour:minute, where only the minute is zero-padded to two digits.
        // For hour 9 and minute 5 the time part is 9:05; month, day and hour are not padded.
        string string_time = ((System.DateTime)a_Time).Year   + "/" +
                            ((System.DateTime)a_Time).Month    + "/" +
                            ((System.DateTime)a_Time).Day      + " " +
                            ((System.DateTime)a_Time).Hour     + ":" +
                            string.Format("{0:D2}" ,((System.DateTime)a_Time).Minute);

        return string_time;
    }


    public void OnBackClick()
    {
        CMonoSingleton<CControlMask>.Instance.SetActive( true );
        // The activity scene receives a fade flag in eCHANGE_SCENE.
        m_iNextScene = (int)CSceneList.eSCENE.eACTIVITY;
        m_State = (int)eSTATE.eCHANGE_SCENE;
    }

    // プレイヤー面のボタン
    public void ChangeProfileScene( CPlayerStatus a_status )
    {
        CMonoSingleton<CControlMask>.Instance.SetActive( true );
        m_iNextScene = (int)CSceneList.eSCENE.ePROFILE;
        m_State = (int)eSTATE.eCHANGE_SCENE;
    }
    
    // アイドル面のボタン
    public void ChangeIdolScene( CIdoleStatus a_status )
    {
        CMonoSingleton<CControlMask>.Instance.SetActive( true );
        m_iNextScene = (int)CSceneList.eSCENE.eIDOL_SELECT;
        m_State = (int)eSTATE.eCHANGE_SCENE;
    }

    // HTML
    public void OnItemListOpen()
    {
        // Without an assigned window object the request is logged and dropped.
        if( m_HTML == null )
        {
            Debug.Log( "open:Not EventMain HTML Set!!" );
            return;
        }

        StartCoroutine( WindowIn() );
    }


    public void OnItemListClose()
    {
        if( m_HTML == null )
        {
            Debug.Log( "close:Not EventMain HTML Set!!" );
            return;
        }

        StartCoroutine( WindowOut() );
    }


    // フレームインスタート
    private IEnumerator WindowIn()
    {
        // The mask blocks input for the whole open sequence and is released only after the web
        // view is shown.
        CMonoSingleton<CControlMask>.Instance.SetActive( true );

        m_HTML.SetActive( true );
        Animator _Anim = m_HTML.GetComponent<Animator>();
        _Anim.Play( "WindowIn" );
        // Waits one frame so the Animator has switched to WindowIn before its state is read.
        yield return 0;

        while( true )
        {
            AnimatorStateInfo _Info = _Anim.GetCurrentAnimatorStateInfo(0);

            // normalizedTime reaches 1.0 when the state has played through once.
            if( _Info.normalizedTime >= 1.0f )
            {
                break;
            }

            yield return 0;
        }

        _Anim.Play( "WindowWait" );
        // Relative URL; the selected event id and the player id are appended as the event and id
        // query parameters.
        string new_url = "php/event/?template=index";
        
        // ゲーム側セッションからイベントマスターを取得する
        new_url += "&event=" + CMonoSingleton<CParamManager>.Instance.m_EventParam.m_SelectMstEventID;

        // プレイヤーIDをURLで渡す
        new_url += "&id=" + CMonoSingleton<CParamManager>.Instance.m_LoginParam.PlayerID;

        m_WebView.LoadUrl( new_url );
        m_WebView.SetVisible( true );

        CMonoSingleton<CControlMask>.Instance.SetActive( false );
    }


    // フレームアウトスタート
    private IEnumerator WindowOut()
    {
        CMonoSingleton<CControlMask>.Instance.SetActive( true );

        // The web view is hidden before the close animation starts.
        m_WebView.SetVisible( false );

        Animator _Anim = m_HTML.GetComponent<Animator>();
        _Anim.Play( "WindowOut" );
        yield return 0;

        while( true )
        {
            AnimatorStateInfo _Info = _Anim.GetCurrentAnimatorStateInfo(0);

            if( _Info.normalizedTime >= 1.0f )
            {
                break;
            }

            yield return 0;
        }
        
        // The window object is deactivated only after WindowOut has played through.
        m_HTML.SetActive( false );
        CMonoSingleton<CControlMask>.Instance.SetActive( false );
    }
}
