/*
 * Drives the activity hub scene with a step counter in Update. It sends the event list request,
 * optionally fades out, and plays the shared menus and the activity panel in. It then waits for a
 * button handler to choose a next scene and passes that choice to CSceneManager. Handlers never
 * change scenes themselves; they only set m_iSceneID and m_bSceneFade, which step 4 polls. The
 * mode field records which panel (main, live fes, live spot, training) is open, so the back button
 * and the exit animation play out the right one. m_CtrlMask blocks input while requests and
 * animations run.
 */
using UnityEngine;


public class CActivityMain : CSceneBase
{
    /// <summary>
    /// Which panel is showing; set by the MainTo* handlers and reset to eMAIN by TouchBackButton.
    /// </summary>
    private enum eACT_MODE
    {
        eMAIN,
        eLIVE_FES,
        eLIVE_SPOT,
        eTRAINING,
    }


    /// <summary>
    /// Passed in by the scene that opens this one; CEventMain sets m_bFade to true when it returns
    /// here.
    /// </summary>
    public class CActivityMainCreateParam : CSceneBase.CCreateSceneParameter
    {
        /// <summary>
        /// When true, step 1 calls FadeOut once the event list request is no longer pending; the
        /// default false skips that call.
        /// </summary>
        public bool m_bFade;

        public CActivityMainCreateParam()
        {
            m_bFade = false;
        }
    }


    [SerializeField]
    private CActivity m_Activity;
    [SerializeField]
    private CLiveFes m_LiveFes;
    [SerializeField]
    private CLiveSpot m_LiveSpot;
    [SerializeField]
    private CTraining m_Training;
    [SerializeField]
    private CActivityNetwork m_Network;
    [SerializeField]
    private GameObject m_CtrlMask;

    /// <summary>
    /// Update stage, 0 to 5. Each stage runs once or waits, then increments. Past 5 no case
    /// matches, so Update does nothing more and step 5 issues the scene change only once.
    /// </summary>
    private int step = 0;
    /// <summary>
    /// -1 means no scene chosen; any other value, set by a button handler, lets step 4 start the
    /// exit.
    /// </summary>
    private int m_iSceneID = -1;
    private eACT_MODE mode = eACT_MODE.eMAIN;

    /// <summary>
    /// True for the street live and event transitions. Step 4 then skips the panel's close
    /// animation, and ChangeScene receives the fade flag.
    /// </summary>
    private bool m_bSceneFade = false;


    private void Update()
    {
        switch( step )
        {
            // The mask is switched on every frame until the request can go out; it is sent only
            // when isRequest reports nothing pending.
            case 0:
                m_CtrlMask.SetActive( true );

                if( m_Network.isRequest() == false )
                {
                    m_Network.Request( (int)CActivityNetwork.eREQUEST_TYPE.eREQUEST_EVENT_LIST );

                    step++;
                }
                break;

            case 1:
                // Waits until isRequest reports false again, so the fade and the in animations
                // start only after the request has finished.
                if( m_Network.isRequest() == false )
                {
                    // The parameter is read only when present; a scene opened without one gets no
                    // FadeOut call here.
                    if( m_CreateParam != null )
                    {
                        CActivityMainCreateParam _param = m_CreateParam as CActivityMainCreateParam;

                        if( _param.m_bFade == true )
                        {
                            CMonoSingleton<CFadeManager>.Instance.FadeOut( 0.2f, iTween.EaseType.easeInQuad );
                        }
                    }

                    step++;
                }
                break;

            // Starts the in animations once; step 3 then polls for their end.
            case 2:
                CMonoSingleton<CIdoleStatus>.Instance.PlayAnimation( true );
                CMonoSingleton<CPlayerStatus>.Instance.PlayAnimation( true );
                CMonoSingleton<CGenki>.Instance.PlayAnimation( true );
                CMonoSingleton<CCommonMenu>.Instance.PlayAnimation( true );
                m_Activity.PlayAnimation( true );

                step ++;
                break;

            case 3:
                // IsEndAnimation returns true only when all four shared menus have finished,
                // and that is the signal used here to hand input back.
                if( IsEndAnimation() == true )
                {
                    m_CtrlMask.SetActive( false );
                    step ++;
                }
                break;
            
            case 4:
                // Waits for a handler to set m_iSceneID. Example: MainToStreetLive sets
                // eMUSIC_SELECT with m_bSceneFade true, so no panel close animation is played, and
                // step 5 proceeds as soon as the shared menus report finished.
                if( m_iSceneID != -1 )
                {
                    m_CtrlMask.SetActive( true );

                    if( m_bSceneFade == false )
                    {
                        // Plays out only the panel recorded in mode.
                        switch( mode )
                        {
                            case eACT_MODE.eMAIN:       m_Activity.PlayAnimation( false );     break;
                            case eACT_MODE.eLIVE_FES:   m_LiveFes.PlayAnimation( false );      break;
                            case eACT_MODE.eLIVE_SPOT:  m_LiveSpot.PlayAnimation( false );     break;
                            case eACT_MODE.eTRAINING:   m_Training.PlayAnimation( false );     break;
                        }                        
                    }

                    step ++;
                }
                break;
                
            case 5:
                // The panel played out in step 4 is not polled; the wait covers only what
                // IsEndAnimation checks.
                if( IsEndAnimation() == true )
                {
                    CSceneBase.CCreateSceneParameter _CreateParam = null;

                    // Profile and idol select receive eACTIVITY as their back scene. Music select
                    // gets no parameter, and the selected event id is first cleared to 0, dropping
                    // any event chosen earlier. Any other scene is changed to with a null
                    // parameter.
                    switch( m_iSceneID )
                    {
                        case (int)CSceneList.eSCENE.ePROFILE:     
                            _CreateParam = new CProfile.CProfileCreateParam(); 
                            (_CreateParam as CProfile.CProfileCreateParam).m_iBackSceneID = (int)CSceneList.eSCENE.eACTIVITY;

                        break;

                        case (int)CSceneList.eSCENE.eIDOL_SELECT: 
                            _CreateParam = new CIdolSelect.CIdolSelectCreateParam(); 
                            (_CreateParam as CIdolSelect.CIdolSelectCreateParam).m_iBackSceneID = (int)CSceneList.eSCENE.eACTIVITY;
                        break;
                        case (int)CSceneList.eSCENE.eMUSIC_SELECT:
                            CMonoSingleton<CParamManager>.Instance.m_EventParam.m_SelectMstEventID = 0;
                        break;
                    }

                    CMonoSingleton<CSceneManager>.Instance.ChangeScene( m_iSceneID, _CreateParam, m_bSceneFade );
                    step ++;
                }
                break;
        }
    }


    // アニメーション再生チェック
    private bool IsEndAnimation( )
    {
        // Checks each shared menu in turn and returns false at the first one still animating.
        if( CMonoSingleton<CCommonMenu>.Instance.IsEndAnimation() == false )   { return false; }
        if( CMonoSingleton<CGenki>.Instance.IsEndAnimation() == false ) { return false; }
        if( CMonoSingleton<CIdoleStatus>.Instance.IsEndAnimation() == false ) { return false; }
        if( CMonoSingleton<CPlayerStatus>.Instance.IsEndAnimation() == false ) { return false; }
        return true;
    }


    // UIボタン関係
    public void TouchBackButton()
    {
        // In eMAIN there is nothing to go back to. In the other modes the activity panel plays
        // back in, the open panel plays out, the back button view hides and mode returns to eMAIN;
        // no scene change happens.
        switch( mode )
        {
            case eACT_MODE.eMAIN:       break;
            // Setup is called only on entry.
            case eACT_MODE.eLIVE_FES:   m_Activity.PlayAnimation( true );       m_LiveFes.PlayAnimation( false );       CMonoSingleton<CBackButtonView>.Instance.PlayViewAnimation( false );     mode = eACT_MODE.eMAIN;     break;
            case eACT_MODE.eLIVE_SPOT:  m_Activity.PlayAnimation( true );   m_LiveSpot.PlayAnimation( false );     CMonoSingleton<CBackButtonView>.Instance.PlayViewAnimation( false );     mode = eACT_MODE.eMAIN;     break;
            case eACT_MODE.eTRAINING:   m_Activity.PlayAnimation( true );   m_Training.PlayAnimation( false );     CMonoSingleton<CBackButtonView>.Instance.PlayViewAnimation( false );     mode = eACT_MODE.eMAIN;     break;
        }
    }

    public void MainToStreetLive()
    {
        // Only records the target; step 4 of Update carries out the change with a fade.
        m_iSceneID = (int)CSceneList.eSCENE.eMUSIC_SELECT;
        m_bSceneFade = true;
    }

    public void MainToLiveFes()
    {
        // Rebuilds the event icons from the event list in CParamManager before the panel plays in.
        m_LiveFes.Setup();
        m_Activity.PlayAnimation( false );
        m_LiveFes.PlayAnimation( true );
        mode = eACT_MODE.eLIVE_FES;
        CMonoSingleton<CBackButtonView>.Instance.PlayViewAnimation( true );
    }

    public void MainToTraining()
    {
        // Swaps the activity panel for the training panel and shows the back button;
        // MainToLiveSpot does the same for the live spot panel.
        m_Activity.PlayAnimation( false );
        m_Training.PlayAnimation( true );
        mode = eACT_MODE.eTRAINING;
        CMonoSingleton<CBackButtonView>.Instance.PlayViewAnimation( true );
    }

    public void MainToLiveSpot()
    {
        m_Activity.PlayAnimation( false );
        m_LiveSpot.PlayAnimation( true );
        mode = eACT_MODE.eLIVE_SPOT;
        CMonoSingleton<CBackButtonView>.Instance.PlayViewAnimation( true );
    }

    public void LiveFesToEvent( CEventIcon a_Icon )
    {
        // Stores the tapped icon's event id in the shared event parameters, where CEventNetwork
        // reads it for its request. It then queues scene 33 with a fade.
        CMonoSingleton<CParamManager>.Instance.m_EventParam.m_SelectMstEventID = a_Icon.GetEventID();
        m_iSceneID = 33;
        m_bSceneFade = true;
    }


    // 共通ボタン関係
    public void ChangeScene( CCommonMenu a_menu )
    {
        // A request for this scene itself is ignored, so m_iSceneID stays -1 and no exit starts.
        if( a_menu.m_SceneID != (int)CSceneList.eSCENE.eACTIVITY )
        {
            m_iSceneID = a_menu.m_SceneID;
            Debug.Log( "Change Scene:" + a_menu.m_SceneID );
        }
    }


    // プレイヤー面のボタン
    public void ChangeProfileScene( CPlayerStatus a_status )
    {
        // Records the profile scene; step 5 gives it eACTIVITY as its back scene.
        m_iSceneID = (int)CSceneList.eSCENE.ePROFILE;
    }

    // アイドル面のボタン
    public void ChangeIdolSelectScene( CIdoleStatus a_status )
    {
        // Records the idol select scene; step 5 gives it eACTIVITY as its back scene.
        m_iSceneID = (int)CSceneList.eSCENE.eIDOL_SELECT;
    }
}
