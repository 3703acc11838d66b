/*
 * Runs the title scene as a per-frame state machine: Update looks up the handler for the current
 * main step in m_ExecTable, and each handler advances its own sub-step in m_iSubProgress until it
 * writes a new main step through its ref argument. The usual path is start-up loading, tap wait
 * and server status check, then name input for new players or take-over, login and a scene change.
 * Maintenance, app update, terms and failed checks branch off, and most failures return to eSTART.
 * UI callbacks only set flags or sub-steps that the handlers read on later frames.
 */
using UnityEngine;
using System.Collections.Generic;
using JsonFx.Json;

public class CTitle : CSceneBase {

	/**定数enum**/
	private enum eLOAD_TYPE {

		/// <summary>
		/// Indexes into m_iLoadIdx; eMAX sizes that array.
		/// </summary>
		eJASRAC_CODE = 0,
		eCHARA_RES_JSON,
		eMAX
	}

	/// <summary>
	/// シーンの進行
	/// </summary>
	private enum eMAIN_PROGRESS {
		/// <summary>
		/// Values are cast to and from m_iMainProgress; every value except eMAX gets a handler in
		/// Start, and Update would throw KeyNotFoundException on a step without one.
		/// </summary>
		eSTART = 0,					//起動開始
		eSERVER_STATUS_CHECK,
		eTAP_WAIT,
		eAPP_UPDATE_CHECK,
		eMAINTENANCE,
		eLOGIN,						//アカウント登録処理進行
		ePLAYER_NAME_INPUT,			//プレイヤー名入力
		eTERMS,						//利用規約の確認
		eTAKE_OVER,					//データ引継ぎ
		eNEXT_SCENE,				//シーン切り替え

		eMAX,
	}

	// 2D (CDefine.FILE_CATEGORY.k2D) のデータID
	private enum IN_UI {
		JASRAC_COD = 1,				//JASRACコードのアトラス
	}

	// システムSE (CSoundManager.eSe.eSE_SE) のキューID
	private enum IN_SE {
		STRT = 1,					//タップしてスタート (決定音)
		PLAYER_NAME_CRIATE = 12,	//プレイヤー名入力を開く
	}

	/// <summary>
	/// Sub-steps of StartExec; each load step skips to the next when its file is missing or was
	/// already loaded on an earlier pass.
	/// </summary>
	private enum eSTART_PROG {
		eSTART = 0,
		eJASRAC_CODE_LOAD,
		eJASRAC_CODE_WAIT,
		eCHARA_RES_JSON_LOAD,
		eCHARA_RES_JSON_WAIT,
		eEND,
	}

	/// <summary>
	/// Sub-steps of TakeOverExec; eUPDATE does nothing itself and is left only when
	/// OnDataTakeOverButtonClick writes eOK_WAIT or eEND.
	/// </summary>
	private enum eTAKEOVER_PROG {
		eSTART = 0,
		eSTART_WAIT,
		eUPDATE,
		eOK_WAIT,
		eDATA_ERROR,
		eNET_WAIT,
		eSUCCESS,
		eOUT_PERIOD,
		ePASS_REMOVE,
		eEND
	}

	/// <summary>
	/// Tap seen on the title screen; set by OnScreenClick or OnDataTakeOverClick, read by
	/// TapWaitExec, and reset to eNONE on every path that returns to eSTART.
	/// </summary>
	private enum eTAP_TYPE {
		eNONE = 0,
		eNORMAL,
		eTAKE_OVER,
		eMAX
	}

	/// <summary>
	/// Last button pressed in the terms window, consumed and cleared by TermsExec in its eUPDATE
	/// step.
	/// </summary>
	private enum eTERMS_BUTTON_TYPE {
		eNONE = 0,
		eOK,
		eNO,
		eTERMS,
	}

	private enum eTERMS_PROG {

		eSTART = 0,			
		eSTART_WAIT,
		eUPDATE,
		eNO_WAIT,
		eCHECK,
		eCHECK_RETURN,
		eEND,
	}

	/// <summary>
	/// シーン生成パラメータ
	/// </summary>
	public class CTitleCreateParam : CSceneBase.CCreateSceneParameter {
		/// <summary>
		/// When true, Start releases backgrounds, tables, resources, actors and cue sheets left by
		/// earlier scenes and fades out.
		/// </summary>
		public bool m_bIsFade;

		public CTitleCreateParam() {
			m_bIsFade = false;
		}
	}

	/**Inspectorからのパブリック変数**/
	[SerializeField] private CTitleNetwork m_TitleNetwork;			//ネットワーク
	[SerializeField] private GameObject m_TitleObj;					//タイトルオブジェクト
	[SerializeField] private GameObject m_NameInputObj;				//名前入力オブジェクト
	[SerializeField] private GameObject m_TitleLogo;				//タイトルロゴ
	[SerializeField] private UILabel m_VersionLabel;				//バージョン
	[SerializeField] private UILabel m_IDLabel;						//IDラベル
	[SerializeField] private UISprite m_JasLog;						//JASRACログ
	[SerializeField] private CPopup m_Popup;						//ポップアップ
	[SerializeField] private CMaintenance m_Maintenance;			//メンテナンス
	[SerializeField] private CDataTakeOver m_DataTakeOver;			//データ引継ぎ
	[SerializeField] private CInfoWindow m_TermsWin;				//利用規約ウィンドウ
	[SerializeField] private CWindowBase m_TermsCheckWin;			//利用規約確認ウィンドウ

	/**プライベート変数**/
	private int m_iMainProgress = 0;
	/// <summary>
	/// Sub-step of whichever Exec handler is active; Update resets it to 0 whenever the main step
	/// changes, and the button callbacks write it directly.
	/// </summary>
	private int m_iSubProgress = 0;
	/// <summary>
	/// Main step to resume after the terms step, saved by TapWaitExec.
	/// </summary>
	private int m_iBackProgress = 0;

	private eTAP_TYPE m_eTap;

	/// <summary>
	/// True when the saved user data has firstFlag 0; leads to name input, skips loading the saved
	/// resource version at login and forces the download scene.
	/// </summary>
	private bool m_bFirst = false;

	private eTERMS_BUTTON_TYPE m_eTermsTap;

	private CCharaResource[] m_CharaRes;
	/// <summary>
	/// Number of title voices played since the last eSTART; OnScreenClick calls TitleCall only
	/// while it is 0.
	/// </summary>
	private int m_iCallCnt;
	/// <summary>
	/// Set by TapWaitExec so a successful server status check leads to take-over instead of login.
	/// </summary>
	private bool m_bTakeOverFlag;

	/**Execテーブル**/
	private delegate void ExecProc( ref int a_iMainProgress );
	private Dictionary<eMAIN_PROGRESS, ExecProc> m_ExecTable = new Dictionary<eMAIN_PROGRESS, ExecProc>();

	/**プライベート変数**/
	#region private変数

	private int m_iBGMHandle = -1;

	#region ロード処理関連

	/// <summary>
	/// Resource manager handles per eLOAD_TYPE, -1 while not loaded; StartExec and NextSceneExec
	/// test for -1 to skip loading or unloading.
	/// </summary>
	private int[]											m_iLoadIdx = new int[(int)eLOAD_TYPE.eMAX];

	#endregion

	#endregion

	/**CSceneBase関数**/

	/// <summary>
	/// 初期化
	/// </summary>
	private void Start() {

		#region システム系初期化

		// 予期できないExit要求が来た時に送信するバグ情報を初期化
		CBugTrace.Init();

		// パーティアクセス解析の初期化
		CPartyTrack.InitPartyTrack();

		#endregion

		//ユーザーデータの作成
		CMonoSingleton<CSaveDataManager>.Instance.CreateData();

		//バージョン表示
		m_VersionLabel.text = "Ver. " + "1.0.0";

		/**Execテーブル**/
		#region Execテーブル

		//起動開始
		m_ExecTable[eMAIN_PROGRESS.eSTART] = StartExec;
		//サーバーステータスチェック
		m_ExecTable[eMAIN_PROGRESS.eSERVER_STATUS_CHECK] = ServerStatusCheckExec;
		//タップ待ち
		m_ExecTable[eMAIN_PROGRESS.eTAP_WAIT] = TapWaitExec;
		//アプリバージョンチェク
		m_ExecTable[eMAIN_PROGRESS.eAPP_UPDATE_CHECK] = VersionUpCheckExec;
		//メンテナンス
		m_ExecTable[eMAIN_PROGRESS.eMAINTENANCE] = MaintenanceExec;
		//ログイン処理進行
		m_ExecTable[eMAIN_PROGRESS.eLOGIN] = LoginExec;
		//プレイヤー名入力
		m_ExecTable[eMAIN_PROGRESS.ePLAYER_NAME_INPUT] = NameInputExec;
		//利用規約
		m_ExecTable[eMAIN_PROGRESS.eTERMS] = TermsExec;
		//シーン切り替え
		m_ExecTable[eMAIN_PROGRESS.eNEXT_SCENE] = NextSceneExec;
		//データ引継ぎ
		m_ExecTable[eMAIN_PROGRESS.eTAKE_OVER] = TakeOverExec;

		#endregion

		// Marks both loads as not started before StartExec runs.
		for( int i = 0; i < m_iLoadIdx.Length; i++ ) m_iLoadIdx[i] = -1;

		// A missing parameter, or one of another type, is replaced by defaults, so m_bIsFade is
		// false and the cast below cannot fail.
		if( !( m_CreateParam is CTitleCreateParam ) ){
			m_CreateParam = new CTitleCreateParam();
		}
		//フェードのパラメータ取得
		if( ((CTitleCreateParam)m_CreateParam).m_bIsFade ){
			// Returning with a fade: drop what earlier scenes left loaded and reset the idol view
			// selection before fading out.
			CMonoSingleton<CBackGroundObject>.Instance.Release();
			CMonoSingleton<CTableManager>.Instance.ReleaseAll();
			CMonoSingleton<CResourceManager>.Instance.UnloadAll();
			CMonoSingleton<CResourceManager>.Instance.ReleaseDataList();
			CMonoSingleton<CActorManager>.Instance.DetachAll();
			CMonoSingleton<CSoundManager>.Instance.DeleteAllCueSheet();
			CMonoSingleton<CParamManager>.Instance.m_LocalParam.GetIdolStatusViewParam().m_iLoadIdx = -1;
			CMonoSingleton<CParamManager>.Instance.m_LocalParam.GetIdolStatusViewParam().m_iSelectIdolMstID = -1;;
			CMonoSingleton<CFadeManager>.Instance.FadeOut(0.5f);
		}

		//背景のクリーンアップ処理
		CMonoSingleton<CBackGroundObject>.Instance.SetObjectActive( false );
	}

	private void Update() {

		// Handlers change the main step only through the ref copy; a changed value is stored and
		// the sub-step restarts at 0. Example: ServerStatusCheckExec at sub-step 1 writes eLOGIN,
		// and on the next frame LoginExec starts at its case 0.
		int nMain = m_iMainProgress;
		m_ExecTable[(eMAIN_PROGRESS)m_iMainProgress]( ref nMain );
		if( m_iMainProgress != nMain ) {
			m_iMainProgress = nMain;
			m_iSubProgress = 0;
		}
	}

	#region シーン固有処理
	public void TitleCall(){

		// Nothing to play until StartExec has deserialized the character JSON.
		if( m_CharaRes == null ){
			return;
		}

		CMonoSingleton<CSaveDataManager>.Instance.Load<CAppEndParameter>( CSaveDataManager.eDATA_TYPE.eAPPEND_DATA );
		CAppEndParameter _AppEndParam = CMonoSingleton<CSaveDataManager>.Instance.GetData<CAppEndParameter>( CSaveDataManager.eDATA_TYPE.eAPPEND_DATA );
		if( _AppEndParam != null ) {
			

			int _iSelectCharaID = _AppEndParam.selectCharaID;
			int _iSelectClassID = _AppEndParam.selectClassID;

			// Finds the character whose IdoleID matches the saved selection, then its entry with
			// the saved class; only the first matching character is searched, and if no class
			// matches nothing plays and m_iCallCnt stays 0.
			foreach( CCharaResource _CharaData in m_CharaRes ){

				if( _CharaData.IdoleID == _iSelectCharaID ){

					foreach( CCharaResource.CDataList _Data in _CharaData.DataList ){
				
						if( _Data.ClassID == _iSelectClassID ){

							//タイトル時呼び出し
							CMonoSingleton<CSoundManager>.Instance.Play( CSoundManager.eSoundType.eST_VOICE, _Data.TitleCallVoicePackID, _Data.TitleCallVoiceCueID );
							// Counting the call keeps OnScreenClick from playing the voice again.
							m_iCallCnt++;

							break;
						}
					}

					break;
				}
			}
		}

	}

	/// <summary>
	/// 画面タップ処理
	/// </summary>
	public void OnScreenClick() {
		if( m_iMainProgress == (int)eMAIN_PROGRESS.eTAP_WAIT ) {
			m_eTap = eTAP_TYPE.eNORMAL;
			// While the logo is still in its first animation state, the tap only jumps the logo to
			// the next state and is cancelled, so starting needs another tap once the logo has
			// left that state.
			if( m_TitleLogo.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("efs_02tit_F_TIT_00") ){
				m_TitleLogo.GetComponent<Animator>().Play("efs_02tit_F_TIT_01");
				m_eTap = eTAP_TYPE.eNONE;
				if( m_iCallCnt <= 0 ){
					TitleCall();
				}
			}
		}
	}

	private void TitleVisible( bool a_bVisible ) {
		m_TitleLogo.SetActive( a_bVisible );
		m_TitleObj.SetActive( a_bVisible );
	}

	public void OnDataTakeOverButtonClick( GameObject a_Obj ) {
		// m_iSubProgress is shared by all Exec handlers, so this write steers TakeOverExec only
		// while the take-over step is active; either button hides the take-over window.
		switch (a_Obj.name ) {
			case "OK":
				m_iSubProgress = (int)eTAKEOVER_PROG.eOK_WAIT;
			break;
			case "Cancel":
				m_iSubProgress = (int)eTAKEOVER_PROG.eEND;
			break;
		}
		m_DataTakeOver.PlayAnimation( false );
	}

	public void OnTermsButton( GameObject a_Obj ) {
		// Buttons are told apart by GameObject name; any other name leaves m_eTermsTap unchanged.
		switch( a_Obj.name ) {
			case "Yes":
			m_eTermsTap = eTERMS_BUTTON_TYPE.eOK;
			break;
			case "No":
			m_eTermsTap = eTERMS_BUTTON_TYPE.eNO;
			break;
			case "Terms":
			m_eTermsTap = eTERMS_BUTTON_TYPE.eTERMS;
			break;
		}
	}

	public void OnDataTakeOverClick() {
		if( m_iMainProgress == (int)eMAIN_PROGRESS.eTAP_WAIT ) {
			m_eTap = eTAP_TYPE.eTAKE_OVER;
		}
	}
	#endregion

	#region Exec処理

	#region 起動開始
	private void StartExec( ref int a_iMainProgress ) {
		#region 処理での代入
		#endregion
		switch( m_iSubProgress ) {
			case (int)eSTART_PROG.eSTART:
			#region 表記
			// The logo is held on its first state with speed 0 until loading finishes at eEND.
			m_TitleLogo.GetComponent<Animator>().Play("efs_02tit_F_TIT_00");
			m_TitleLogo.GetComponent<Animator>().speed = 0;
			// Resetting the count lets TitleCall play again after the flow restarts.
			m_iCallCnt = 0;
			CUserParameter _UserParam = CMonoSingleton<CSaveDataManager>.Instance.GetData<CUserParameter>( CSaveDataManager.eDATA_TYPE.eUSER_DATA );
			if( _UserParam != null ) {
				// If no user data is returned, m_bFirst keeps its previous value.
				m_bFirst = ( _UserParam.firstFlag == 0 );
			}

			CMonoSingleton<CParamManager>.Instance.m_LoginParam.PlayerID = _UserParam.playerID;
			CMonoSingleton<CParamManager>.Instance.m_LoginParam.Password = _UserParam.password;

			if (string.IsNullOrEmpty(CMonoSingleton<CParamManager>.Instance.m_LoginParam.PlayerID)) {
				m_IDLabel.text = string.Empty;
			}
			else {
				m_IDLabel.text = "ID:" + CMonoSingleton<CParamManager>.Instance.m_LoginParam.GetPlayerIDToCommaConv();
			}
			
			#endregion
			// The BGM handle persists across restarts, so the music starts only on the first pass.
			if( m_iBGMHandle == -1 ){
				m_iBGMHandle = CMonoSingleton<CSoundManager>.Instance.Play( CSoundManager.eSoundType.eST_BGM, 6, 1, true );
			}
			m_iSubProgress = (int)eSTART_PROG.eJASRAC_CODE_LOAD;
			break;
			case (int)eSTART_PROG.eJASRAC_CODE_LOAD:
			// Loads the atlas only if the file exists and no earlier pass loaded it; otherwise the
			// JSON step follows directly.
			if( ( CMonoSingleton<CResourceManager>.Instance.isFileExists( (int)CDefine.FILE_CATEGORY.k2D, (int)IN_UI.JASRAC_COD ) ) && ( m_iLoadIdx[(int)eLOAD_TYPE.eJASRAC_CODE] == -1 ) ){
				m_iLoadIdx[(int)eLOAD_TYPE.eJASRAC_CODE] = CMonoSingleton<CResourceManager>.Instance.Load( (int)CDefine.FILE_CATEGORY.k2D, (int)IN_UI.JASRAC_COD );
				m_iSubProgress = (int)eSTART_PROG.eJASRAC_CODE_WAIT;
			}
			else {
				m_iSubProgress = (int)eSTART_PROG.eCHARA_RES_JSON_LOAD;
			}
			break;
			case (int)eSTART_PROG.eJASRAC_CODE_WAIT:
			if( !CMonoSingleton<CResourceManager>.Instance.IsLoadEnd( m_iLoadIdx[(int)eLOAD_TYPE.eJASRAC_CODE] ) ){
				break;
			}
			// The first sprite of the loaded atlas is shown in m_JasLog at its native pixel size.
			if( CMonoSingleton<CResourceManager>.Instance.GetData( m_iLoadIdx[(int)eLOAD_TYPE.eJASRAC_CODE] ) != null ){
				GameObject _Prefab = CMonoSingleton<CResourceManager>.Instance.GetData( m_iLoadIdx[(int)eLOAD_TYPE.eJASRAC_CODE] ) as GameObject;
				List<UISpriteData> _atlasList = _Prefab.GetComponent<UIAtlas>().spriteList;
				m_JasLog.atlas = _Prefab.GetComponent<UIAtlas>();
				m_JasLog.spriteName = _atlasList[0].name;
				m_JasLog.MakePixelPerfect();
			}
			m_iSubProgress = (int)eSTART_PROG.eCHARA_RES_JSON_LOAD;
			break;
			case (int)eSTART_PROG.eCHARA_RES_JSON_LOAD:
			if( ( CMonoSingleton<CResourceManager>.Instance.isFileExists( (int)CDefine.FILE_CATEGORY.kJSON, (int)CResourcePathManager.FILE_APACK_JSON.sys_voice ) ) && ( m_iLoadIdx[(int)eLOAD_TYPE.eCHARA_RES_JSON] == -1 ) ) {
				m_iLoadIdx[(int)eLOAD_TYPE.eCHARA_RES_JSON] = CMonoSingleton<CResourceManager>.Instance.Load( (int)CDefine.FILE_CATEGORY.kJSON, (int)CResourcePathManager.FILE_APACK_JSON.sys_voice );
				m_iSubProgress = (int)eSTART_PROG.eCHARA_RES_JSON_WAIT;
			}
			else {
				m_iSubProgress = (int)eSTART_PROG.eEND;
			}
			break;
			case (int)eSTART_PROG.eCHARA_RES_JSON_WAIT:
			if( !CMonoSingleton<CResourceManager>.Instance.IsLoadEnd( m_iLoadIdx[(int)eLOAD_TYPE.eCHARA_RES_JSON] ) ) {
				break;
			}
			string _sDataStr = CMonoSingleton<CResourceManager>.Instance.GetTableData( m_iLoadIdx[(int)eLOAD_TYPE.eCHARA_RES_JSON] );
			// m_CharaRes is what TitleCall searches for the title voice.
			m_CharaRes = JsonReader.Deserialize<CCharaResource[]>( _sDataStr );
			m_iSubProgress = (int)eSTART_PROG.eEND;
			break;
			case (int)eSTART_PROG.eEND:
			#region 処理終了時代入
			m_TitleLogo.GetComponent<Animator>().speed = 1;
			// The logo animation resumes and the flow waits for a tap.
			a_iMainProgress = (int)eMAIN_PROGRESS.eTAP_WAIT;
			#endregion
			break;
		}
	}
	#endregion

	#region タップ待ち
	private void TapWaitExec( ref int a_iMainProgress ) {
		#region 処理での代入
		// m_eTap is not cleared here; it stays set until the flow returns to eSTART.
		switch( m_eTap ) {
			case eTAP_TYPE.eNORMAL:
			m_bTakeOverFlag = false;
			CMonoSingleton<CSoundManager>.Instance.Play( CSoundManager.eSoundType.eST_SE, (int)CSoundManager.eSe.eSE_SE, (int)IN_SE.STRT );
			a_iMainProgress = (int)eMAIN_PROGRESS.eSERVER_STATUS_CHECK;
			break;
			case eTAP_TYPE.eTAKE_OVER:
			m_bTakeOverFlag = true;
			a_iMainProgress = (int)eMAIN_PROGRESS.eSERVER_STATUS_CHECK;
			break;
		}

		// A first launch with no player ID whose terms have not been accepted detours through
		// eTERMS, saving the chosen next step. Example: a normal tap picks eSERVER_STATUS_CHECK,
		// which goes into m_iBackProgress while eTERMS runs first.
		if (m_bFirst && m_eTap != eTAP_TYPE.eNONE && !CMonoSingleton<CParamManager>.Instance.m_LocalParam.TermsCheck && string.IsNullOrEmpty(CMonoSingleton<CParamManager>.Instance.m_LoginParam.PlayerID) ){
			m_iBackProgress = a_iMainProgress;
			a_iMainProgress = (int)eMAIN_PROGRESS.eTERMS;
		}
		#endregion
	}
	#endregion

	#region サーバーステータスチェック
	private void ServerStatusCheckExec( ref int a_iMainProgress ) {
		#region 処理での代入
		#endregion
		switch( m_iSubProgress ) {
			case 0:
			m_TitleNetwork.Request( CTitleNetwork.REQUEST_TYPE.SERVER_STATUS_CHECK );
			m_iSubProgress++;
			break;
			case 1:
			// Polled each frame until isRequest returns false.
			if( m_TitleNetwork.isRequest() ) {
				break;
			}
			int _iStatusCode = m_TitleNetwork.GetServerStatusCodes();
			if( _iStatusCode == CHTTPRequest.HTTPRESPONSE_STATUS_CODES.MAINTENANCE_START ){
				m_Maintenance.PlayMaintenance( true );
				a_iMainProgress = (int)eMAIN_PROGRESS.eMAINTENANCE;
			}
			else if (_iStatusCode == CHTTPRequest.HTTPRESPONSE_STATUS_CODES.APP_UPDATE) {
				//アプリバージョン更新の確認
				a_iMainProgress = (int)eMAIN_PROGRESS.eAPP_UPDATE_CHECK;
			}
			else if( _iStatusCode == (int)CHTTPRequest.HTTPRESPONSE_STATUS_CODES.SUCCEED ){
				// After success: take-over if it was requested, name input for a first launch
				// without a player ID, otherwise login.
				if( m_bTakeOverFlag ){
					a_iMainProgress = (int)eMAIN_PROGRESS.eTAKE_OVER;
				}
				else if( m_bFirst && string.IsNullOrEmpty( CMonoSingleton<CParamManager>.Instance.m_LoginParam.PlayerID ) ) {
					CMonoSingleton<CSoundManager>.Instance.Play( CSoundManager.eSoundType.eST_SE, (int)CSoundManager.eSe.eSE_SE, (int)IN_SE.PLAYER_NAME_CRIATE );
					a_iMainProgress = (int)eMAIN_PROGRESS.ePLAYER_NAME_INPUT;
				}
				else {
					a_iMainProgress = (int)CTitle.eMAIN_PROGRESS.eLOGIN;
				}
			}
			else {
				// Any other status code clears the tap and restarts the title flow.
				m_eTap = eTAP_TYPE.eNONE;
				a_iMainProgress = (int)CTitle.eMAIN_PROGRESS.eSTART;
			}
			break;
		}
		#region 処理終了時代入
		#endregion
	}
	#endregion

	#region バージョンアップチェック
	private void VersionUpCheckExec( ref int a_iMainProgress ) {
		#region 処理での代入
		#endregion
		switch( m_iSubProgress ) {
			case 0:
			m_Popup.Create( "新しいバージョンのアプリケーションが公開されています。\n" +
				"ゲームで遊ぶにはアプリケーションの更新が必要です。\n",
				CPopup.ePOPUP_TYPE.ePOPUP_TYPE_OK );
			m_Popup.PlayViewAnimation( true );
			m_iSubProgress++;
			break;
			case 1:
			// OK opens the store URL from CAppSetting and quits; sub-step 2 has no case, so the
			// handler idles afterwards.
			if( m_Popup.GetPushButton() == CPopup.ePOPUP_BUTTON_RET.BUTTON_RET_OK ){
				string _sURL = CMonoSingleton<CAppSetting>.Instance.AppStoreURL;
				Application.OpenURL( _sURL );
				Application.Quit();
				m_iSubProgress++;
			}
			break;
		}
		#region 処理終了時代入
		#endregion
	}
	#endregion

	#region ログイン処理進行
	private void LoginExec( ref int a_iMainProgress ) {
		#region 処理での代入
		#endregion
		switch( m_iSubProgress ) {
			case 0:
			// Returning players send the resource version saved on the device; first launches keep
			// whatever CAppSetting already holds.
			if( !m_bFirst ){
				CMonoSingleton<CSaveDataManager>.Instance.Load<CResourceParameter>( CSaveDataManager.eDATA_TYPE.eRESOURCE_DATA );
				CResourceParameter _ResParam = CMonoSingleton<CSaveDataManager>.Instance.GetData<CResourceParameter>( CSaveDataManager.eDATA_TYPE.eRESOURCE_DATA );
				if( _ResParam != null ) {
					CMonoSingleton<CAppSetting>.Instance.ResVersion = _ResParam.version;
				}
			}
			// Cleared before the request, so a true value read in case 1 was set during this
			// login.
			CMonoSingleton<CParamManager>.Instance.m_LocalParam.NeedResourceUpdate = false;
			m_TitleNetwork.Request( CTitleNetwork.REQUEST_TYPE.LOGIN );
			m_iSubProgress++;
			break;
			case 1:
			if( m_TitleNetwork.isRequest() ) {
				break;
			}
			// A resource update is needed: log in again with ResVersion 0 and wait for it in case
			// 2.
			if( CMonoSingleton<CParamManager>.Instance.m_LocalParam.NeedResourceUpdate ) {
				CMonoSingleton<CAppSetting>.Instance.ResVersion = 0; //初期化を確認する
				m_TitleNetwork.Request( CTitleNetwork.REQUEST_TYPE.LOGIN );
				m_iSubProgress++;
			}
			else {
				m_iSubProgress = 3;
			}
			break;
			case 2:
			if( m_TitleNetwork.isRequest() ) {
				break;
			}
			m_iSubProgress++;
			break;
			case 3:
			// Recovery: clear the download lists, set ResVersion and the saved resource version to
			// 1, mark an update as needed, then wait for the download manager before sending
			// RECOVERY_RESOURCE.
			if( CMonoSingleton<CParamManager>.Instance.m_LocalParam.RecoveryFlag ) {
				CMonoSingleton<CDownloadManager>.Instance.DeleteAllResourceList();
				CMonoSingleton<CAppSetting>.Instance.ResVersion = 1; //初期化を確認する
				CMonoSingleton<CParamManager>.Instance.m_LocalParam.NeedResourceUpdate = true;
				CMonoSingleton<CSaveDataManager>.Instance.Load<CResourceParameter>( CSaveDataManager.eDATA_TYPE.eRESOURCE_DATA );
				CResourceParameter _Param = CMonoSingleton<CSaveDataManager>.Instance.GetData<CResourceParameter>( CSaveDataManager.eDATA_TYPE.eRESOURCE_DATA );
				if( _Param != null ) {
					_Param.version = 1;
					CMonoSingleton<CSaveDataManager>.Instance.Save( CSaveDataManager.eDATA_TYPE.eRESOURCE_DATA );
				}
				m_iSubProgress++;
			}
			else {
				m_iSubProgress = 5;
			}
			break;
			case 4:
			if( CMonoSingleton<CDownloadManager>.Instance.IsEnd() ) {
				m_TitleNetwork.Request( CTitleNetwork.REQUEST_TYPE.RECOVERY_RESOURCE );
				CMonoSingleton<CParamManager>.Instance.m_LocalParam.RecoveryFlag = false;
				m_iSubProgress++;
			}
			break;

			case 5:
			if( m_TitleNetwork.isRequest() ) {
				break;
			}
			// NeedResourceUpdate, if set above, sends NextSceneExec to the download scene.
			a_iMainProgress = (int)eMAIN_PROGRESS.eNEXT_SCENE;
			m_iSubProgress++;
			break;
		}
		#region 処理終了時代入
		#endregion
	}
	#endregion

	#region メンテナンス
	private void MaintenanceExec( ref int a_iMainProgress ) {
		#region 処理での代入
		// Restarts from eSTART, with the tap cleared, once IsPlayMaintenance returns true.
		if (m_Maintenance.IsPlayMaintenance()) {
			m_eTap = eTAP_TYPE.eNONE;
			a_iMainProgress = (int)eMAIN_PROGRESS.eSTART;
		}
		#endregion
	}
	#endregion

	#region 利用規約
	private void TermsExec( ref int a_iMainProgress ) {
		#region 処理での代入
		#endregion
		switch (m_iSubProgress) {
			case (int)eTERMS_PROG.eSTART:
			m_TermsCheckWin.PlayAnimation( true );
			m_iSubProgress = (int)eTERMS_PROG.eSTART_WAIT;
			break;

			case (int)eTERMS_PROG.eSTART_WAIT:
			if( !m_TermsCheckWin.IsEndAnimation() ) {
				break;
			}
			m_iSubProgress = (int)eTERMS_PROG.eUPDATE;
			break;

			case (int)eTERMS_PROG.eUPDATE:
			// Presses are consumed only in this step; one made earlier waits here, and the clear
			// below drops each press after one frame. The Terms button shows the terms text while
			// staying in eUPDATE.
			if( m_eTermsTap == eTERMS_BUTTON_TYPE.eOK ){
				CMonoSingleton<CParamManager>.Instance.m_LocalParam.TermsCheck = true;
				m_TermsCheckWin.PlayAnimation( false );
				m_iSubProgress = (int)eTERMS_PROG.eEND;
			}
			else if( m_eTermsTap == eTERMS_BUTTON_TYPE.eNO ){
				//確認ボックス出現
				m_TermsCheckWin.PlayAnimation( false );
				m_iSubProgress = (int)eTERMS_PROG.eNO_WAIT;
			}
			else if( m_eTermsTap == eTERMS_BUTTON_TYPE.eTERMS ){
				//利用規約表示
				m_TermsWin.PlayViewAnimation( true );
			}

			m_eTermsTap = eTERMS_BUTTON_TYPE.eNONE;
			break;

			case (int)eTERMS_PROG.eNO_WAIT:
			if( !m_TermsCheckWin.IsEndAnimation() ) {
				break;
			}
			// Declining the terms asks whether to quit the game.
			m_Popup.Create( "ゲームを終了します。\nよろしいですか？", CPopup.ePOPUP_TYPE.ePOPUP_TYPE_YESNO );
			m_Popup.PlayViewAnimation( true );
			m_iSubProgress = (int)eTERMS_PROG.eCHECK;
			break;

			case (int)eTERMS_PROG.eCHECK:
			if (m_Popup.GetPushButton() == CPopup.ePOPUP_BUTTON_RET.BUTTON_RET_OK){
				Application.Quit();
			}
			else if(m_Popup.GetPushButton() == CPopup.ePOPUP_BUTTON_RET.BUTTON_RET_NO){
				m_iSubProgress = (int)eTERMS_PROG.eCHECK_RETURN;
				m_Popup.PlayViewAnimation( false );
			}
			break;

			case (int)eTERMS_PROG.eCHECK_RETURN:
			if( !m_Popup.IsEndAnimation() ) {
				break;
			}
			// Staying returns to the title start, so the next tap meets the terms step again.
			m_eTap = eTAP_TYPE.eNONE;
			a_iMainProgress = (int)eMAIN_PROGRESS.eSTART;
			break;

			case (int)eTERMS_PROG.eEND:
			if( !m_TermsCheckWin.IsEndAnimation() ){
				break;
			}
			// Resumes the step saved by TapWaitExec; TermsCheck is now set, so TapWaitExec will
			// not detour again.
			a_iMainProgress = m_iBackProgress;
			break;
		}
	}
	#endregion

	#region プレイヤー名入力
	private void NameInputExec( ref int a_iMainProgress ) {
		#region 処理での代入
		#endregion
		switch( m_iSubProgress ) {
			case 0:
			CMonoSingleton<CFadeManager>.Instance.FadeIn(0.2f);
			m_iSubProgress++;
			break;
			case 1:
			if( !CMonoSingleton<CFadeManager>.Instance.IsFade() ){
				//名前入力のビュー呼び出し
				TitleVisible( false );
				// Disp resets the name input and clears its m_bEnd, which case 2 waits on.
				m_NameInputObj.GetComponent<CPlayerNameInput>().Disp();
				CMonoSingleton<CFadeManager>.Instance.FadeOut(0.2f);
				m_iSubProgress++;
			}
			break;
			case 2:
			if( !CMonoSingleton<CFadeManager>.Instance.IsFade() && m_NameInputObj.GetComponent<CPlayerNameInput>().m_bEnd ){
				m_iSubProgress++;
			}
			break;
			case 3:
			//インプット終了処理が終わったら名前を代入する
			m_TitleNetwork.SetNewPlayerIDArg(m_NameInputObj.GetComponent<CPlayerNameInput>().GetEditName() );
			m_TitleNetwork.Request( CTitleNetwork.REQUEST_TYPE.CHECK_NAME );
			m_iSubProgress++;
			break;

			case 4:
			if( m_TitleNetwork.isRequest() ) {
				break;
			}

			// Any non-success code reopens the name input and waits for a new name; an empty code
			// list counts as success.
			if( m_TitleNetwork.GetStatusCodes().Count > 0 ){
				foreach( int _iStatusCode in m_TitleNetwork.GetStatusCodes() ) {
					if( _iStatusCode != CHTTPRequest.HTTPRESPONSE_STATUS_CODES.SUCCEED ){
						m_NameInputObj.GetComponent<CPlayerNameInput>().Disp();
						m_iSubProgress = 2;
						return;
					}
				}
			}
			a_iMainProgress = (int)eMAIN_PROGRESS.eLOGIN;
			break;
		}
		#region 処理終了時代入
		#endregion
	}
	#endregion

	#region シーン切り替え
	private void NextSceneExec( ref int a_iMainProgress ) {
		#region 処理での代入
		#endregion
		switch( m_iSubProgress ) {
			case 0:
			// Only handles set by StartExec are unloaded.
			if( m_iLoadIdx[(int)eLOAD_TYPE.eJASRAC_CODE] != -1 && CMonoSingleton<CResourceManager>.Instance.GetData( m_iLoadIdx[(int)eLOAD_TYPE.eJASRAC_CODE] ) != null ){
				CMonoSingleton<CResourceManager>.Instance.Unload( m_iLoadIdx[(int)eLOAD_TYPE.eJASRAC_CODE] );
			}

			if( m_iLoadIdx[(int)eLOAD_TYPE.eCHARA_RES_JSON] != -1 ){
				CMonoSingleton<CResourceManager>.Instance.Unload( m_iLoadIdx[(int)eLOAD_TYPE.eCHARA_RES_JSON] );
			}

			// First launches and logins that flagged a resource update go to the download scene.
			if( m_bFirst || CMonoSingleton<CParamManager>.Instance.m_LocalParam.NeedResourceUpdate ) {
				CMonoSingleton<CSceneManager>.Instance.ChangeScene( (int)CSceneList.eSCENE.eRESOURCE_DOWNLOAD );
			}
			else {
				CMonoSingleton<CSceneManager>.Instance.ChangeScene( (int)CSceneList.eSCENE.eAFTER_TITLE );
			}
			// Sub-step 1 has no case, so nothing more runs while the scene changes.
			m_iSubProgress++;
			break;
		}
		#region 処理終了時代入
		#endregion
	}
	#endregion

	#region データ引継ぎ
	private void TakeOverExec( ref int a_iMainProgress ) {
		#region 処理での代入
		#endregion
		switch( m_iSubProgress ) {
			case (int)eTAKEOVER_PROG.eSTART:
			m_DataTakeOver.PlayAnimation( true );
			m_iSubProgress = (int)eTAKEOVER_PROG.eSTART_WAIT;
			break;

			case (int)eTAKEOVER_PROG.eSTART_WAIT:
			if( m_DataTakeOver.IsEndAnimation() ){
				m_iSubProgress = (int)eTAKEOVER_PROG.eUPDATE;
			}
			break;
			// Waits here for OnDataTakeOverButtonClick.
			case (int)eTAKEOVER_PROG.eUPDATE:
			break;

			case (int)eTAKEOVER_PROG.eOK_WAIT:
			if( m_DataTakeOver.IsEndAnimation() ){
				// Sends the user ID and password from the take-over window once its close
				// animation ends.
				m_TitleNetwork.SetTakeOverArg( m_DataTakeOver.m_sUserID, m_DataTakeOver.m_sPass );
				m_TitleNetwork.Request( CTitleNetwork.REQUEST_TYPE.TAKE_OVER );
				m_iSubProgress = (int)eTAKEOVER_PROG.eNET_WAIT;
			}
			break;

			case (int)eTAKEOVER_PROG.eNET_WAIT:
			if( m_TitleNetwork.isRequest() ) {
				break;
			}
			// Only the first status code is checked; an empty list is treated as success.
			if (m_TitleNetwork.GetStatusCodes().Count > 0 && m_TitleNetwork.GetStatusCodes()[0] == CHTTPRequest.HTTPRESPONSE_STATUS_CODES.INVALID_TAKE_OVER_PARAM){
				//不正な引継ぎパラメータ
				m_iSubProgress = (int)eTAKEOVER_PROG.eDATA_ERROR;
			}
			else if (m_TitleNetwork.GetStatusCodes().Count > 0 && m_TitleNetwork.GetStatusCodes()[0] == CHTTPRequest.HTTPRESPONSE_STATUS_CODES.INVALID_TAKE_OVER_PARAM) {
				m_iSubProgress = (int)eTAKEOVER_PROG.eOUT_PERIOD;
			}
			else if (m_TitleNetwork.GetStatusCodes().Count > 0 && m_TitleNetwork.GetStatusCodes()[0] != CHTTPRequest.HTTPRESPONSE_STATUS_CODES.SUCCEED) {
				m_iSubProgress = (int)eTAKEOVER_PROG.eDATA_ERROR;
			}
			else {
				m_Popup.Create("引継ぎが完了しました！\nアプリを再起動します。", CPopup.ePOPUP_TYPE.ePOPUP_TYPE_OK);
				m_Popup.PlayViewAnimation(true);
				m_iSubProgress = (int)eTAKEOVER_PROG.eSUCCESS;
			}
			break;
			case (int)eTAKEOVER_PROG.eSUCCESS:
			if (m_Popup.GetPushButton() == CPopup.ePOPUP_BUTTON_RET.BUTTON_RET_OK ) {
				// After a successful take-over, log in with ResVersion 0, then send PASS_REMOVE
				// once that login finishes.
				CMonoSingleton<CAppSetting>.Instance.ResVersion = 0;
				m_TitleNetwork.Request( CTitleNetwork.REQUEST_TYPE.LOGIN );
				m_iSubProgress = (int)eTAKEOVER_PROG.ePASS_REMOVE;
				m_Popup.PlayViewAnimation( false );
			}
			break;

			case (int)eTAKEOVER_PROG.eDATA_ERROR:
			m_iSubProgress = (int)eTAKEOVER_PROG.eEND;
			break;

			case (int)eTAKEOVER_PROG.eOUT_PERIOD:
			m_iSubProgress = (int)eTAKEOVER_PROG.eEND;
			break;

			case (int)eTAKEOVER_PROG.ePASS_REMOVE:
			if (m_TitleNetwork.isRequest()) {
				break;
			}
			m_TitleNetwork.Request(CTitleNetwork.REQUEST_TYPE.PASS_REMOVE);
			m_iSubProgress = (int)eTAKEOVER_PROG.eEND;
			break;

			case (int)eTAKEOVER_PROG.eEND:
			if (m_TitleNetwork.isRequest()) {
				break;
			}
			m_eTap = eTAP_TYPE.eNONE;
			// 0 is eSTART; the tap is cleared so the title waits for a new one.
			a_iMainProgress = 0;
			break;
		}
	}
	#endregion
	#endregion

}
