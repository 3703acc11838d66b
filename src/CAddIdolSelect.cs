/*
 * Runs a Unity scene where the player picks one idol from a server-supplied list of new idols,
 * confirms the choice in a popup, registers it, and moves on to another scene. Each frame, Update
 * calls the handler in m_ExecTable chosen by m_iMainProgress. Each handler is a small state
 * machine driven by m_iSubProgress, and Update resets that to 0 whenever a handler writes a new
 * main phase through its ref argument. The phases run as start (requests, table, JSON and
 * thumbnail loads, then UI setup and fade), tutorial, main selection loop, and registration with
 * the scene change. The button callbacks only update shared fields (the selection, the page,
 * m_bEnter), which the state machine reads on later frames.
 */
using System.Collections.Generic;
using UnityEngine;
using JsonFx.Json;

public class CAddIdolSelect : CSceneBase {

	/// <summary>
	/// Creation parameter for this scene. NextSceneExec sends m_iUseItem to the server along with
	/// the chosen ID. A value of 0 leads to the home scene afterwards, and any other value leads to
	/// the item list.
	/// </summary>
	public class CAddIdolSelectCreateParam : CSceneBase.CCreateSceneParameter{
		public int			m_iUseItem;
		public CAddIdolSelectCreateParam(){
			m_iUseItem				= 0;
		}
	}

	/// <summary>
	/// Phase handler signature. A handler writes the next main phase into the ref argument, and
	/// leaving it unchanged keeps the current phase running next frame.
	/// </summary>
	private delegate void	ExecProc (ref int a_iMainProgress );

	/// <summary>
	/// Phases in run order; Update casts m_iMainProgress to this type to index m_ExecTable. eMAX
	/// has no handler entry.
	/// </summary>
	enum eMAIN_PROGRESS {
		eSTART			,
		eTUTORIAL		,
		eUPDATE			, 
		eNEXT_SCENE		,
		eMAX
	}

	/// <summary>
	/// Which half of the thumbnail list is on screen; OnArrowButtonClick uses it to ignore presses
	/// toward the page already shown.
	/// </summary>
	enum eTHUMB_PAGE_TYPE	{
		eLEFT 			, 
		eRIGHT			, 
	}

	/// <summary>
	/// Cast to int for ArrowButtonColorChange, whose cases 0, 1 and 2 follow this order.
	/// </summary>
	enum eARROW_BUTTON_COLOR {
		eALL_HIDE 		,
		eLEFT_HIDE		,
		eRIGHT_HIDE		,
	}

	//--------------------------------

	private int				m_iMainProgress				= 0;
	/// <summary>
	/// Step inside the current main phase. Update zeroes it on a phase change, and handlers also
	/// set it directly to retry or jump, e.g. MainUpdateExec goes from 1 to 3 on OK.
	/// </summary>
	private int				m_iSubProgress				= 0;

	/// <summary>
	/// Resource load handles for thumbnails, in the same order as GetNewIdolParam indices; added in
	/// StartExec case 1 and read in case 2 and by GetLoadThumbIdx.
	/// </summary>
	private List<int>		m_iThumbLoadTarget			= new List<int>();
	private Animator		m_IconListAnim;

	public CAddIdolSelectNetwork m_AddIdolSelectNetwork;
	public CAddIdolSelectRight m_AddIdolSelectRight;
	public CAddIdolSelectLeft m_AddIdolSelectLeft;
	public UISprite m_ArrowButtonR;
	public UISprite m_ArrowButtonL;
	public GameObject m_SelectRing;
	public GameObject m_IconList;
	public CPopup m_Popup;

	/// <summary>
	/// Enabled only when character ID 13 appears among the new idols.
	/// </summary>
	[SerializeField]	private	UISprite	m_TynBase;

	/// <summary>
	/// Set by OnEnterButtonClick and read by MainUpdateExec case 0; cleared only after the popup is
	/// answered No.
	/// </summary>
	private bool			m_bEnter					= false;
	private eTHUMB_PAGE_TYPE m_ePage 					= eTHUMB_PAGE_TYPE.eLEFT;
	/// <summary>
	/// Master character ID of the highlighted idol, where 0 or less means none. StartExec case 1
	/// sets it to the first new idol, and OnThumbClick changes it later.
	/// </summary>
	private int				m_iSelectMstCharacterID		= 0;

	private int				m_iSampleVoiceLoadTarget	= 0;
	private CSampleVoiceList m_SampleVoiceList;

	/// <summary>
	/// Handle of the last sample voice played, or -1 before any play; used to stop that voice
	/// before another starts.
	/// </summary>
	private int				m_iVoiceHandle				= -1;
	/// <summary>
	/// Load handle of the add-idol setting list JSON; NextSceneExec unloads it.
	/// </summary>
	private int				m_iLoadIdx					= 0;

	private CAddIdolSelectSettingList m_SettingList;

	/// <summary>
	/// Master character IDs of the new idols in list order, rebuilt in StartExec case 1.
	/// </summary>
	private List<int>		m_MstCharaID	=	new List<int>();

	Dictionary<eMAIN_PROGRESS, ExecProc> m_ExecTable = new Dictionary<eMAIN_PROGRESS, ExecProc>();

	//--------------------------------

	// Use this for initialization
	void Start () {
		// Keeps a parameter handed over by the previous scene if it has this scene's type.
		// Otherwise it installs a default with m_iUseItem 0, so the casts in NextSceneExec never
		// yield null.
		if(CSceneBase.m_CreateParam is CAddIdolSelect.CAddIdolSelectCreateParam ){
		}else{
			CSceneBase.m_CreateParam	= new CAddIdolSelect.CAddIdolSelectCreateParam();
		}
		CMonoSingleton<CSaveDataManager>.Instance.Load<CUserParameter> ( CSaveDataManager.eDATA_TYPE.eUSER_DATA );

		// The left page is shown first, so only the right arrow starts active.
		ArrowButtonColorChange((int)eARROW_BUTTON_COLOR.eLEFT_HIDE);
		m_IconListAnim	=m_IconList.GetComponent<Animator>();

		// Start runs before the first Update in Unity, so the table is complete before Update
		// indexes it.
		m_ExecTable[eMAIN_PROGRESS.eSTART]			= StartExec;
		m_ExecTable[eMAIN_PROGRESS.eTUTORIAL]		= TutorialExec;
		m_ExecTable[eMAIN_PROGRESS.eUPDATE]			= MainUpdateExec;
		m_ExecTable[eMAIN_PROGRESS.eNEXT_SCENE]		= NextSceneExec;
	}
	
	void Update () {
		// The handler gets a copy, so comparing afterwards detects a phase change and resets the
		// sub progress exactly once.
		int iProgress = m_iMainProgress;
		m_ExecTable[(eMAIN_PROGRESS)m_iMainProgress](ref iProgress );

		if ( m_iMainProgress != iProgress ){
			m_iMainProgress = iProgress;
			m_iSubProgress = 0;
		}
	}

	//特定の矢印ボタンを非表示にする処理
	private void ArrowButtonColorChange(int a_iType){
		// A disabled arrow has its UIButton turned off and its RGB set to dark grey, while an
		// enabled arrow becomes white. Only r, g and b change, so each sprite keeps its alpha.
		// Values other than 0 to 2 do nothing.
		switch ( a_iType ){
			case 0:
				m_ArrowButtonL.gameObject.GetComponent<UIButton>().enabled = false;
				m_ArrowButtonR.gameObject.GetComponent<UIButton>().enabled = false;
				Color l_Buttoncolor = m_ArrowButtonL.color;
				l_Buttoncolor.r = 0.19607843f;
				l_Buttoncolor.g = 0.19607843f;
				l_Buttoncolor.b = 0.19607843f;
				m_ArrowButtonL.color = l_Buttoncolor;
				l_Buttoncolor = m_ArrowButtonR.color;
				l_Buttoncolor.r = 0.19607843f;
				l_Buttoncolor.g = 0.19607843f;
				l_Buttoncolor.b = 0.19607843f;
				m_ArrowButtonR.color = l_Buttoncolor;
				break;
			case 1:
				m_ArrowButtonL.gameObject.GetComponent<UIButton>().enabled = false;
				m_ArrowButtonR.gameObject.GetComponent<UIButton>().enabled = true;
				l_Buttoncolor = m_ArrowButtonL.color;
				l_Buttoncolor.r = 0.19607843f;
				l_Buttoncolor.g = 0.19607843f;
				l_Buttoncolor.b = 0.19607843f;
				m_ArrowButtonL.color = l_Buttoncolor;
				l_Buttoncolor = m_ArrowButtonR.color;
				l_Buttoncolor.r = 1.0f;
				l_Buttoncolor.g = 1.0f;
				l_Buttoncolor.b = 1.0f;
				m_ArrowButtonR.color = l_Buttoncolor;

				break;
			case 2:
				m_ArrowButtonL.gameObject.GetComponent<UIButton>().enabled = true;
				m_ArrowButtonR.gameObject.GetComponent<UIButton>().enabled = false;
				l_Buttoncolor = m_ArrowButtonL.color;
				l_Buttoncolor.r = 1.0f;
				l_Buttoncolor.g = 1.0f;
				l_Buttoncolor.b = 1.0f;
				m_ArrowButtonL.color = l_Buttoncolor;
				l_Buttoncolor = m_ArrowButtonR.color;
				l_Buttoncolor.r = 0.19607843f;
				l_Buttoncolor.g = 0.19607843f;
				l_Buttoncolor.b = 0.19607843f;
				m_ArrowButtonR.color = l_Buttoncolor;
				break;
		}
	}

	//ボタン押したら通信を開始する↓
	public void		OnEnterButtonClick(){
		//ゲーム説明の表示ダイアログが生きている、または選択されたアイドルが0以下の場合は処理しない
		if ( !m_AddIdolSelectRight.GetOpendFlag() && m_iSelectMstCharacterID > 0 ){
			m_bEnter = true;			//ボタンを押したら通信を開始する
		}

		if ( m_iSelectMstCharacterID <= 0 ){
			Debug.LogError( "[OnEnterButtonClick] m_iSelectMstCharacterID Error!:" + m_iSelectMstCharacterID );
		}
	}

	public void		PlaySampleVoice(){
		// The class index from the left panel picks the cue list: 0 uses JSQue, 1 uses JCQue and 2
		// uses JKQue. Any other value leaves iQue at -1, and that value is still passed to Play.
		int iClass = m_AddIdolSelectLeft.GetSelectClass();
		int iQue = -1;

		// Only the first entry whose IdoleID matches the selection plays, because of the break. If
		// no entry matches, nothing plays.
		for (int i = 0; i < m_SampleVoiceList.SampleVoiceListData.Length; ++i){
			CSampleVoiceList.CSampleVoiceListData listData = m_SampleVoiceList.SampleVoiceListData[i];

			if ( listData.IdoleID == m_iSelectMstCharacterID ){
				switch( iClass ){
					case 0:
						iQue = CDefine.Random<int>(listData.QueList.JSQue );
						break;
					case 1:
						iQue = CDefine.Random<int>(listData.QueList.JCQue );
						break;
					case 2:
						iQue = CDefine.Random<int>(listData.QueList.JKQue );
						break;
				}

				// サンプルボイス出力
				if( m_iVoiceHandle > -1 && CSoundManager.Instance.IsPlaying( CSoundManager.eSoundType.eST_VOICE, m_iVoiceHandle ) ){
					CSoundManager.Instance.Stop( CSoundManager.eSoundType.eST_VOICE, m_iVoiceHandle );
				}

				Debug.Log ( "VoicePackID:" + listData.VoicePackID );
				Debug.Log ( "Que:" + iQue );

				m_iVoiceHandle = CSoundManager.Instance.Play( CSoundManager.eSoundType.eST_VOICE, listData.VoicePackID, iQue);
				break;
			}
		}
	}

	public void		OnThumbClick( GameObject a_Obj ){
		// Thumbnail GameObjects are named with the master character ID, the same name StartExec
		// case 2 searches for. A non-numeric name makes int.Parse throw.
		int iTargetMstIdol	=int.Parse(a_Obj.name);

        bool hit = false;
        // Clicks on thumbnails whose ID is not in the fetched new-idol list are ignored.
        for (int i = 0, j = CMonoSingleton<CParamManager>.Instance.m_IdolParam.GetNewIdolMax(); i < j; i++)
        {
            CAsGetNewCharacter new_chara = CMonoSingleton<CParamManager>.Instance.m_IdolParam.GetNewIdolParam(i);

            if (new_chara != null && new_chara.new_character.mst_character_id == iTargetMstIdol)
            {
                hit = true;
                break;
            }
        }
        if (!hit)
        {
            return;
        }

		// Clicking the current selection again plays no sound and changes nothing.
		if( m_iSelectMstCharacterID == iTargetMstIdol )return;

		CSoundManager.Instance.Play( CSoundManager.eSoundType.eST_SE, 8);

		m_iSelectMstCharacterID = iTargetMstIdol;

		// Reparents the ring under the clicked thumbnail and zeroes its local x and y to center
		// it; z is kept.
		m_SelectRing.transform.parent				=a_Obj.transform;
		Vector3 localPos 							= m_SelectRing.transform.localPosition;
		localPos.x = 0;
		localPos.y = 0;
		m_SelectRing.transform.localPosition 		= localPos;

		// Both panels are rebuilt to show the newly selected idol.
		m_AddIdolSelectLeft.DispDataSetup(0,true);
		m_AddIdolSelectRight.DispDataSetup(0);
	}

	//アイドルサムネロード対象IDを取得
	public int GetLoadThumbIdx( int a_iIdolIdx ){
		// The index is a position in the new-idol list; this throws until StartExec case 1 has
		// filled the list.
		return m_iThumbLoadTarget[a_iIdolIdx];
	}

	public int GetSelectIdolMstID(){
		return m_iSelectMstCharacterID;
	}

	public void		OnArrowButtonClick( GameObject a_Obj ){
		// Dispatches on the clicked object's name, so other names do nothing. Pressing the arrow
		// for the page already shown returns early and does not replay the slide animation.
		switch ( a_Obj.name) {
			case "ArrowButtonR":			//右矢印
				if (m_ePage==eTHUMB_PAGE_TYPE.eRIGHT) return;

				m_IconListAnim.Play("LeftToRight");
				ArrowButtonColorChange ((int)eARROW_BUTTON_COLOR.eRIGHT_HIDE);
				m_ePage=eTHUMB_PAGE_TYPE.eRIGHT;	
				break;

			case "ArrowButtonL":			//左矢印
				if (m_ePage==eTHUMB_PAGE_TYPE.eLEFT) return;

				m_IconListAnim.Play("RightToLeft");
				ArrowButtonColorChange ((int)eARROW_BUTTON_COLOR.eLEFT_HIDE);
					m_ePage=eTHUMB_PAGE_TYPE.eLEFT;	
				break;
		}
	}

	private void StartExec( ref int a_iMainProgress ){
		switch ( m_iSubProgress ){
			case 0:
				Debug.Log ( "[StartExec] case:0 start" );

				// Waits here while any earlier request is still in flight.
				if ( m_AddIdolSelectNetwork.isRequest() )return;

				//初等部アイドル一括取得
				m_AddIdolSelectNetwork.Request(0);
				// Table, setting JSON and sample voice JSON loads start alongside the request;
				// StartExec case 2 waits for all of them.
				CTableManager.Instance.LoadRequest( CTableManager.eTABLE_TYPE.eMST_CHARACTER );
				CTableManager.Instance.LoadRequest( CTableManager.eTABLE_TYPE.eMST_CONSTELLATION );
				m_iLoadIdx = CResourceManager.Instance.Load( (int)CDefine.FILE_CATEGORY.kJSON, (int)CResourcePathManager.FILE_APACK_JSON.add_idol_setting_list );

				CBackGroundObject.Instance.SetCommonMode(true);
				CBackGroundObject.Instance.Attach(true);

				m_iSampleVoiceLoadTarget = CResourceManager.Instance.Load( (int)CDefine.FILE_CATEGORY.kJSON, (int)CResourcePathManager.FILE_APACK_JSON.add_idol_sample_voice_list );

				Debug.Log ( "[StartExec] case:0 end" );
				m_iSubProgress++;
				break;

			case 1:
				if ( m_AddIdolSelectNetwork.isRequest() ) return;

				Debug.Log( "[StartExec] case:1 start" );
				// If the first status code is not OK, the step goes back to case 0 to send the
				// request again. An empty status list counts as success.
				if ( m_AddIdolSelectNetwork.GetStatusCodes().Count > 0 && m_AddIdolSelectNetwork.GetStatusCodes()[0] != (int)RestKit.STATUS_OK ){
					m_iSubProgress = 0;
					break;
				}

				// 初期Focus設定
				if ( CMonoSingleton<CParamManager>.Instance.m_IdolParam.GetNewIdolParam(0) != null){
					m_iSelectMstCharacterID = CMonoSingleton<CParamManager>.Instance.m_IdolParam.GetNewIdolParam(0).new_character.mst_character_id;
				}else{
					Debug.LogError( "[StartExec] GetNewIdolParam Error!!" );
				}

				//アイドルサムネロード対象をまとめる
				Debug.Log ( "[StartExec] case:1 thumb load" );
				// Thumbnail loads are asynchronous; each handle goes into m_iThumbLoadTarget at
				// the same index as its idol.
				m_MstCharaID.Clear();
				for (int i=0 ; i < CMonoSingleton<CParamManager>.Instance.m_IdolParam.GetNewIdolMax();++i) {
					CAsGetNewCharacter new_character = CMonoSingleton<CParamManager>.Instance.m_IdolParam.GetNewIdolParam(i);
					m_MstCharaID.Add(new_character.new_character.mst_character_id);
					int iidx = new_character.new_character.mst_2d_assetbundle_id;
					int iThumbId = CResourceManager.Instance.Load( (int)CDefine.FILE_CATEGORY.k2D, iidx );
					m_iThumbLoadTarget.Add( iThumbId );
				}

				Debug.Log ( "[StartExec] case:1 end" );
				m_iSubProgress++;
				break;

			case 2:
				Debug.Log ( "[StartExec] case:2 start" );

				//サムネ・データが取得完了したら、サイドバーを初期化
				for (int i=0 ; i < CMonoSingleton<CParamManager>.Instance.m_IdolParam.GetNewIdolMax();++i) {
					if ( !CResourceManager.Instance.IsLoadEnd(m_iThumbLoadTarget[i] ) ) return;
				}

				Debug.Log ( "[StartExec] case:2 SampleVoiceJsonLoadWait" );
				if( !CResourceManager.Instance.IsLoadEnd( m_iSampleVoiceLoadTarget ) ) return;

				if ( !CResourceManager.Instance.IsLoadEnd(m_iLoadIdx)) break;

				Debug.Log ( "[StartExec] case:2 MstCharaJsonLoadWait" );
				// isLoad stays true while master tables are still loading.
				if( CTableManager.Instance.isLoad() ) return;

				Debug.Log ( "[StartExec] case:2 LoadAllEnd" );
				// サンプルボイスのリストをフォーマットする
				string sampleVoiceJson			=  CResourceManager.Instance.GetTableData(m_iSampleVoiceLoadTarget);
				// Deserialized only after the load checks above, so GetTableData has finished
				// data.
				m_SampleVoiceList				= JsonReader.Deserialize<CSampleVoiceList>(sampleVoiceJson);

				string sSetting						= CResourceManager.Instance.GetTableData(m_iLoadIdx );
				m_SettingList						= JsonReader.Deserialize<CAddIdolSelectSettingList>( sSetting );

				//画像・ID表示設定
				Debug.Log ( "[StartExec] case:2 disp setup start" );

				bool bTynSetupFlag = false;

				for (int i=0 ; i < CMonoSingleton<CParamManager>.Instance.m_IdolParam.GetNewIdolMax();++i) {
					//ロードしたデータをFormat
					GameObject Obj = CResourceManager.Instance.GetData(m_iThumbLoadTarget[i]) as GameObject;
					UIAtlas atlas = Obj.GetComponent<UIAtlas>();
					List<UISpriteData> listSprite = atlas.spriteList;
					//表示位置に設定
					int ID = CMonoSingleton<CParamManager>.Instance.m_IdolParam.GetNewIdolParam(i).new_character.mst_character_id;

					// Marks that m_TynBase must be shown once the loop ends.
					if ( ID == 13 ) bTynSetupFlag = true;


					// Each idol needs a child of m_IconList named by its ID with a "Thumbnail"
					// child. The sprite used is index 6 of the loaded atlas, so the atlas must
					// hold at least seven sprites.
					GameObject ThumbnailObj = GameObjectExtensions.FindDeep( m_IconList, ID.ToString(), true );
					GameObject TargetObj= GameObjectExtensions.FindDeep( ThumbnailObj, "Thumbnail", true );
					UISprite Thumbnail = TargetObj.GetComponent<UISprite>();
					Thumbnail.atlas = atlas;
					Thumbnail.spriteName = listSprite[6].name;
				}

				if ( bTynSetupFlag ){
					m_TynBase.enabled = true;
				}

				//プロフィール表示設定
				Debug.Log ( "[StartExec] case:2 disp setup end" );
				// Panels are set up only after every load above has finished.
				m_AddIdolSelectLeft.DispDataSetup(0,true);//左パネル
				Debug.Log ( "[StartExec] case:2 call m_AddIdolSelectLeft.DispDataSetup" );
				m_AddIdolSelectRight.DispDataSetup(0);//右パネル

				Debug.Log ( "[StartExec] case:2 end" );

				// BGM 再生
				CSoundManager.Instance.Play( CSoundManager.eSoundType.eST_BGM, 6, 1, true );

				m_iSubProgress++;
				break;
			// Steps 3 and 4 start the fade and then poll IsFade each frame until it ends.
			case 3:
				Debug.Log ( "[StartExec] case:3 start" );

				//シーン移行完了
				CFadeManager.Instance.FadeOut( 0.2f );
				m_iSubProgress++;
				break;

			case 4:
				//Fade監視
				if( CFadeManager.Instance.IsFade() ) break;

				// Moving to the tutorial phase makes Update reset the sub progress to 0.
				a_iMainProgress = ( int) eMAIN_PROGRESS.eTUTORIAL;
				break;
		}
	}

	private void TutorialExec( ref int a_iMainProgress ){
		switch ( m_iSubProgress ){
			case 0:

				// The tutorial is started once for the idol select scene.
				Debug.Log ( "[TutorialExec] case:0 start" );

				// チュートリアル開始( 初期アイドル選択 )
				CTutorialMain.Instance.TutorialStart( (int)CSceneList.eSCENE.eIDOL_SELECT );

				Debug.Log ( "[TutorialExec] case:0 end" );
				m_iSubProgress++;
				break;

			case 1:
				// Case 1 switches to eUPDATE on its first frame whatever IsEnd returns. Update
				// then resets m_iSubProgress to 0, discarding the increment.
				if(  CTutorialMain.Instance.IsEnd() ){
					m_iSubProgress++;
				}
				a_iMainProgress = ( int) eMAIN_PROGRESS.eUPDATE;
				break;
		}
	}

	private void MainUpdateExec( ref int a_iMainProgress ){

		switch ( m_iSubProgress ){
			case 0:
				//ボタン押されたか？押された場合、確認ポップアップを出す
				if ( m_bEnter ){
					Debug.Log ( "[MainUpdateExec] case0:Start" );

					// Builds "last first" from the character table and finds the constellation
					// name by its ID. If no row matches, the names stay empty in the popup text.
					string	mstCharaName, mstConsteName;
					mstCharaName	= string.Empty;
					mstConsteName	= string.Empty;
					int mstConstellationId = 0;

					foreach ( var list in CTableManager.Instance.m_MstCharacter.mst_character ){
						if ( list.id == m_iSelectMstCharacterID  ){
							mstCharaName = list.last_name + " " + list.first_name;
							mstConstellationId = list.mst_constellation_id;
							break;
						}
					}

					foreach ( var list in CTableManager.Instance.m_MstConstellation.mst_constellation ){
						if ( list.id == mstConstellationId ){
							mstConsteName = list.name;
							break;
						}
					}

					string popup_msg = "<" + mstConsteName + "> <" + mstCharaName + ">" + "のマネージメントを\n開始します。よろしいですか？\n" +
						      "※マネージメントは初等部の状態から\n開始となります。";

					// A Yes/No popup is opened and its result is polled in case 1.
					m_Popup.Create( popup_msg ,CPopup.ePOPUP_TYPE.ePOPUP_TYPE_YESNO);
					m_Popup.PlayViewAnimation( true );
				
					Debug.Log ( "[MainUpdateExec] case0:end" );
					m_iSubProgress++;
				}
				break;

			case 1:
				// Polled every frame; any other result keeps waiting. OK leads to case 3 and No
				// leads to case 2, each after starting the close animation.
				if( m_Popup.GetPushButton() == CPopup.ePOPUP_BUTTON_RET.BUTTON_RET_OK ){
					m_Popup.PlayViewAnimation( false );
                    m_iSubProgress = 3;
				}else if ( m_Popup.GetPushButton() == CPopup.ePOPUP_BUTTON_RET.BUTTON_RET_NO ){
					m_Popup.PlayViewAnimation( false );
					m_iSubProgress = 2;
				}
				break;

			case 2:
				//黒フィルタが消えるまで待ってから処理を戻す
				if ( !m_Popup.IsEndAnimation() ) break;

				// Clearing m_bEnter lets the Enter button open the popup again.
				m_iSubProgress = 0;
				m_bEnter = false;
				break;

			case 3:
				// The phase changes only once the popup's close animation has finished.
				if ( !m_Popup.IsEndAnimation() ) break;

				a_iMainProgress = ( int) eMAIN_PROGRESS.eNEXT_SCENE;
				break;
		}
	}

	private void NextSceneExec ( ref int a_iMainProgress ){
		switch ( m_iSubProgress ){
			case 0:

				// Non-null because Start guaranteed this parameter type.
				CAddIdolSelect.CAddIdolSelectCreateParam l_SetParam = (CSceneBase.m_CreateParam as CAddIdolSelect.CAddIdolSelectCreateParam);
				m_AddIdolSelectNetwork.SetNewCharacterArg( m_iSelectMstCharacterID, l_SetParam.m_iUseItem );
				// Request 1 registers the selected idol together with the use-item value.
				m_AddIdolSelectNetwork.Request(1);
				m_iSubProgress++;
				break;

			case 1:
				if ( m_AddIdolSelectNetwork.isRequest() ) break;

				// On a non-OK first status, the step returns to case 0, which sends the
				// registration again.
				if ( m_AddIdolSelectNetwork.GetStatusCodes().Count > 0 && m_AddIdolSelectNetwork.GetStatusCodes()[0] != (int)RestKit.STATUS_OK ){
					m_iSubProgress = 0;
				}else{
					m_iSubProgress++;
				}
				break;

			case 2:
				//テーブル一括保存開放
				CTableManager.Instance.ReleaseTable( CTableManager.eTABLE_TYPE.eMST_CHARACTER);
				CTableManager.Instance.ReleaseTable( CTableManager.eTABLE_TYPE.eMST_CONSTELLATION);
				// Releases what StartExec loaded for the popup and sample voices before leaving
				// the scene.
				CResourceManager.Instance.Unload(m_iSampleVoiceLoadTarget);
				CResourceManager.Instance.Unload(m_iLoadIdx);

				CAddIdolSelect.CAddIdolSelectCreateParam SetParam = (CSceneBase.m_CreateParam as CAddIdolSelect.CAddIdolSelectCreateParam);
				// m_iUseItem 0 goes to the home scene and any other value to the item list, both
				// with a fade.
				if ( SetParam.m_iUseItem == 0 ){
					// シーン移行
					CHome.CHomeCreateParam param = new CHome.CHomeCreateParam();
					param.m_bFade = true;
					CSceneManager.Instance.ChangeScene( (int)CSceneList.eSCENE.eHOME, param );
				}else{

					CItemList.CItemListCreateParam param1		= new CItemList.CItemListCreateParam();
					param1.m_bIsFade							= true;
					CSceneManager.Instance.ChangeScene( (int)CSceneList.eSCENE.eITEM_LIST, param1);
				}
				

				// Case 3 has no handler, so this phase stays idle until the scene change takes
				// over.
				m_iSubProgress++;
				break;
		}
	}

	/// <summary>
	/// Null until StartExec case 2 has deserialized the setting JSON.
	/// </summary>
	public CAddIdolSelectSettingList GetSettingList(){
		return m_SettingList;
	}
}
