/*
 * Runs a settings screen as a per-frame state machine. Update waits for a network request, loads
 * three JSON tables and fills the option widgets from saved user data. It then plays the intro and
 * idles in a main stage that reacts to flags set by button handlers and child widgets. m_Progress
 * picks the stage, and m_iSubProgress is a step counter shared by whichever func* routine that
 * stage runs; Update zeroes it whenever the stage changes. A voice download runs alongside through
 * UpdateDownLoad with its own counter and reports back by switching to the popup stage. Leaving
 * saves settings, releases tables, updates push registration, then asks the scene manager to
 * change scene.
 */
using UnityEngine;

/// <summary>
/// 設定画面本体
/// </summary>
public class CSetting : CSceneBase
{
	/// <summary>
	/// 設定画面生成パラメータ
	/// </summary>
	public class CSettingCreateParam : CSceneBase.CCreateSceneParameter
	{
		/// <summary>
		/// When true the screen was rebuilt on return from test play: eMENU_IN skips the normal
		/// intro and goes to the tap-timing view, and funcChangeTap clears it once the auto tuner
		/// is set up.
		/// </summary>
		public bool m_bTestPlay;

		public CSettingCreateParam()
		{
			m_bTestPlay		= false;
		}
	}

	/// <summary>
	/// ポップアップの状態
	/// </summary>
	private enum ePOPUP
	{
		/// <summary>
		/// Values double as indexes into m_PopupText, so that array needs an entry for every type
		/// shown except eDOWNLOAD_START, whose text funcPopup writes directly.
		/// </summary>
		eTAP_TIMING	    = 0,	// タップタイミング説明
		eAUTOTAP_END    = 1,    // タップタイミングオートチューニングの終了
		eDOWNLOAD_START = 2,    // ボイスサンプルのダウンロード開始
		eDOWNLOADING    = 3,    // ボイスサンプルのダウンロード中
		eDOWNLOAD_END   = 4,    // ボイスサンプルのダウンロード完了
		eDOWNLOAD_CANCEL = 5,	 // ボイスサンプルのダウンロードキャンセル
		eDOWNLOAD_CANCEL_END = 6,// ボイスサンプルのダウンロードキャンセル終了
		eDOWNLOAD_STRAGE = 7,	// ボイスサンプルのダウンロード容量不足
		eDOWNLOAD_NONE   = 8,	// ボイスサンプルのダウンロード完了状態でボタンを押した時

		eMAX			= 9
	}

	/// <summary>
	/// シーン進行ステータス
	/// </summary>
	private enum ePROG
	{
		/// <summary>
		/// Several stages advance with m_Progress++, so the order eINIT through eMAIN matters; eMAX
		/// is set after a scene change is requested and has no case in Update, so the machine idles
		/// there.
		/// </summary>
		eINIT			= 0,
		eTABLE			= 1,	// テーブル読み込み開始
		eMENU_IN		= 2,	// シーン開始演出
		eMENU_IN_WAIT	= 3,	// シーン開始演出待ち
		eMAIN			= 4,	// メイン
		eCHANGE_SCENE	= 5,	// 別シーンに遷移
		ePOPUP			= 6,	// ポップアップ発動
		eCHANGE_TAP		= 7,	// タップタイミング画面へ
		eTAP_TIMING		= 8,	// タップタイミング画面
		
		eMAX
	}

	/// <summary>
	/// テーブルID
	/// </summary>
	private enum eTABLE
	{
		/// <summary>
		/// Values index m_iLoadID, and both funcLoadTable and releaseTable loop up to eMAX, so a
		/// new table needs a value here and a load in funcLoadTable step 0.
		/// </summary>
		eJUDGE_SE		= 0,	// ノーツ時の音
		eEFFECT_AMOUNT	= 1,	// エフェクト量(かけ算の値)
		eVOICE_SAMPLE	= 2,	// 各キャラの音声サンプル
		eMAX			= 3
	}

	private int[]			m_iLoadID		= new int[(int)eTABLE.eMAX];		// 読み込みID
	/// <summary>
	/// -1 means stay on this screen; any other value makes the eMAIN stage start leaving on its
	/// next frame.
	/// </summary>
	private int				m_iNextSceneID	= -1;								// どのシーンに遷移するか

	private CPushNotification	m_Push = new CPushNotification ();				// プッシュ通知管理クラス

	public CWindowBaseExtension m_Main;				// メインウィンドウ
	public CVolume			m_Volume;				// 音量
	public CLivePart		m_LivePart;				// ライブパート
	public CNotice			m_Notice;				// お知らせ
	public CAthor			m_Athor;				// 著作権
	public CTapTiming		m_TapTiming;			// タップタイミング
	public CAutoTapTiming	m_TapTimingAuto;		// タップタイミングオートチューニング
	public CWindowBaseExtension m_Download;			// ダウンロードウィンドウ
	public GameObject		m_DownloadBar;			// ダウンロードウィンドウ内のバー
	public UILabel			m_DownloadLabel;		// ダウンロードウィンドウ内のパーセンテージ表示
	public GameObject		m_CtrlStop;				// 操作不能にするのに使用するゲームオブジェクト
	public CPopup			m_Popup;				// ポップアップ
	[Multiline]
	public string[]			m_PopupText;			// ポップアップに表示するテキスト
	/// <summary>
	/// Holds an ePOPUP value as an int; funcPopup reads it both to build the popup and to decide
	/// what OK does.
	/// </summary>
	private int				m_iPopupType;			// どんなポップアップか
	private ePROG			m_Progress;				// 進行ステータス
	/// <summary>
	/// Shared by funcStartNetwork, funcChangeScene, funcPopup and funcChangeTap. Update zeroes it
	/// only when m_Progress changes during Update, so code that changes the stage from outside
	/// Update must zero it itself, as TouchBackButton does.
	/// </summary>
	private int				m_iSubProgress;			// ポップアップ処理中のステータス
	/// <summary>
	/// True means funcChangeTap moves from the menu into the tap-timing view; false means it moves
	/// back to the menu.
	/// </summary>
	private bool			m_bChangeTap;			// タップタイミング調整強制発動判定
	/// <summary>
	/// Step counter for UpdateDownLoad, kept apart from m_iSubProgress so a download can continue
	/// while popups use that counter; reset to 0 whenever a download run ends.
	/// </summary>
	private int				m_iDownloadProgress;	// ポップアップダウンロード処理のステータス
	/// <summary>
	/// While true, UpdateDownLoad advances every frame whatever m_Progress is; set by OK on the
	/// download-start popup.
	/// </summary>
	private bool			m_bDownloadStart;		// ダウンロード開始のフラグ
	/// <summary>
	/// Set by OK on the cancel popup and read by UpdateDownLoad steps 3 and 4.
	/// </summary>
	private bool			m_bDownloadCancel;		// ダウンロードキャンセルのフラグ
	/// <summary>
	/// Tap timing to restore when the back button leaves the tap-timing view; captured on entering
	/// that view, loaded from tapTimingPrev, and written back as tapTimingPrev before test play.
	/// </summary>
	private int				m_TapTimingSave;		// ローカルに保存している値

	/// <summary>
	/// Step counter for funcLoadTable only; it is never reset here, so the tables load once per
	/// instance.
	/// </summary>
	private int				m_iLoadProg;
	private CSettingJudgeSe m_TableJudgeSe;			// テーブル：ノーツ時の音
	private CSettingEffectAmount m_TableEffectAmount;// 　　　 ：エフェクト量
	private CSettingVoiceSample	m_TableVoiceSample;	// 　　　 ：ボイス

	/// <summary>
	/// 初期化処理
	/// </summary>
	void Start()
	{
		m_Progress		= ePROG.eINIT;
		m_iSubProgress	= 0;
		m_iNextSceneID	= -1;

		// シーン生成引数は固定
		if( !(m_CreateParam is CSetting.CSettingCreateParam) )
		{
			// Later code casts m_CreateParam to CSettingCreateParam unchecked, so any other type,
			// or null (for which `is` is false), is replaced by a default with m_bTestPlay false.
			m_CreateParam = new CSettingCreateParam();
		}

		// Input stays blocked until the intro animation finishes in eMENU_IN_WAIT.
		set_ctrl_stop( true );
	}

	/// <summary>
	/// 毎フレーム処理
	/// </summary>
	void Update()
	{
		// Expects a CSettingNetwork on the same GameObject; while it reports a request in flight
		// the whole frame is skipped, download included.
		CSettingNetwork setting_network = GetComponent<CSettingNetwork>();

		if( setting_network.isRequest() == true )
		{
			return ;
		}

		// ダウンロード処理はいつもここで
		UpdateDownLoad();

		// Remembered so the end of Update can tell whether the stage changed this frame.
		ePROG progTemp = m_Progress;

		switch( m_Progress )
		{
		case ePROG.eINIT:
			if( funcStartNetwork() == true)
			{
				m_Progress++;
			}
			break;

		case ePROG.eTABLE:
			if(funcLoadTable() == true)
			{
				// Widgets are filled from save data only after the tables are ready.
				load();

				m_Progress++;
			}
			break;
		case ePROG.eMENU_IN:
			if( ((CSettingCreateParam)m_CreateParam).m_bTestPlay == true)
			{
				// テストプレイから戻った時はタップタイミング画面へ
				m_bChangeTap	= true;
				m_Progress		= ePROG.eCHANGE_TAP;
				// On the test-play return the normal intro is skipped; the screen fades out and
				// goes straight to eCHANGE_TAP.
				CFadeManager.Instance.FadeOut( 1.0f, 0 );
			}
			else
			{
				play_scene_anim( true );
	
				m_Progress++;
			}
			break;

		case ePROG.eMENU_IN_WAIT:
			if( is_play_scene_anim() == true )
			{
				set_ctrl_stop( false );

				m_Progress++;
			}
			break;

		case ePROG.eMAIN:
			if( m_iNextSceneID != -1  )
			{
				// ID 6 is the value the test-play buttons set; for it the outro is not played, and
				// funcChangeScene also skips save() on that path.
				if( m_iNextSceneID != 6 )
				{
					play_scene_anim( false );
				}

				// A pending scene change is checked before the popup flags, so it wins if both are
				// set in the same frame.
				m_Progress = ePROG.eCHANGE_SCENE;
			}
			else if( m_Athor.m_bTapTiming == true )
			{
				// ポップアップ起動
				m_Athor.m_bTapTiming	= false;
				m_iPopupType			= (int)ePOPUP.eTAP_TIMING;
				m_Progress				= ePROG.ePOPUP;
			}
			else if( m_Athor.m_bVoiceDownload == true )
			{
				// ポップアップ起動
				m_Athor.m_bVoiceDownload	= false;
				m_iPopupType				= (int)ePOPUP.eDOWNLOAD_START;
				m_Progress					= ePROG.ePOPUP;
			}

			break;
		case ePROG.eCHANGE_SCENE:
			funcChangeScene();
			break;
		case ePROG.ePOPUP:
			// funcPopup returns false on every path; the popup stage ends because funcPopup sets
			// m_Progress itself in its last step.
			if(funcPopup() == true)
			{
			}
			break;
		case ePROG.eCHANGE_TAP:
			// funcChangeTap returns true after its final step; m_bChangeTap then picks whether to
			// stay in the tap-timing view or return to the menu.
			if(funcChangeTap() == true)
			{
				if( m_bChangeTap == true )
				{
					m_Progress = ePROG.eTAP_TIMING;
				}
				else
				{
					m_Progress = ePROG.eMAIN;
				}
			}
			break;
		case ePROG.eTAP_TIMING:
			if(funcTapTiming() == true)
			{
				// タップタイミング画面終了
				set_ctrl_stop( true );

				m_bChangeTap	= false;
				m_Progress		= ePROG.eCHANGE_TAP;
			}
			else if( m_TapTimingAuto.m_bEndFlag == true )
			{
				// オートチューニング終了
				// タップタイミングを設定
				m_TapTiming.SetTimingNum( m_TapTimingAuto.GetTapTiming() );

				// ポップアップ起動
				m_iPopupType			= (int)ePOPUP.eAUTOTAP_END;
				// The auto-tuned value is copied into the manual widget before the popup; the auto
				// tuner's end flag is cleared only when OK is pressed on that popup.
				m_Progress				= ePROG.ePOPUP;
			}
			break;
		}

		if( progTemp != m_Progress )
		{
			// Each new stage's routine starts from step 0.
			m_iSubProgress = 0;
		}
	}

	/// <summary>
	/// 他のシーンへ遷移する時の処理
	/// </summary>
	private void funcChangeScene()
	{
		// Step 0 waits for fade and animations, then saves, releases and picks push step 1 or 2.
		// Those poll until done and jump to step 3, which builds per-scene parameters and requests
		// the change.
		switch( m_iSubProgress )
		{
		case 0:
			if( CFadeManager.Instance.IsFade() == true )
			{
				break ;
			}

			if( is_play_scene_anim() == true )
			{
				if( m_iNextSceneID != 6 )
				{
					// Skipped for ID 6; step 3 writes tap timing to the save data itself on that
					// path.
					save();
				}

				releaseTable();

				CDownloadManager.Instance.Release();

				m_Push.InitializeNotification ();

				CUserParameter userParam = CMonoSingleton<CSaveDataManager>.Instance.GetData<CUserParameter> (CSaveDataManager.eDATA_TYPE.eUSER_DATA);

				// Registration needs both noticeAll and noticeEvent; for example noticeAll true
				// with noticeEvent false goes to step 2 and unregisters.
				if (userParam.noticeAll && userParam.noticeEvent)
				{
					m_iSubProgress++;
				}
				else
				{
					m_iSubProgress = 2;
				}
			}

			break;
		case 1:
			// Polled each frame until Register reports true.
			if (m_Push.Register ())
			{
				m_iSubProgress = 3;
			}

			break;
		case 2:
			if (m_Push.UnRegister ())
			{
				m_iSubProgress = 3;
			}

			break;
		case 3:
			// 遷移先別の個別データ
			CSceneBase.CCreateSceneParameter param = null;
			CSceneBase.CCreateSceneParameter param_back = null;
			{
				bool				bPushTEST = false;
				float				cf		= 0.5f;

				// Only 15, 8 and 6 receive a parameter object, each with back scene 11; any other
				// ID passes null.
				switch( m_iNextSceneID )
				{
					case 15:
						param = new CProfile.CProfileCreateParam();

						((CProfile.CProfileCreateParam)param).m_iBackSceneID = 11;
						break;
					case 8:
						param = new CIdolSelect.CIdolSelectCreateParam();

						((CIdolSelect.CIdolSelectCreateParam)param).m_iBackSceneID = 11;
						break;
					case 6:
						// Nested into the music parameter as m_BackParameter, so the return trip
						// rebuilds this screen with m_bTestPlay true, which eMENU_IN reads.
						param_back = new CSetting.CSettingCreateParam();
	
						((CSetting.CSettingCreateParam)param_back).m_bTestPlay				= true;

						param = new CMusicMain.CMusicMainCreateParam();
	
						((CMusicMain.CMusicMainCreateParam)param).m_BackSceneID			= 11;

						// 戻ってきた時のパラメータも引き継ぐ
						((CMusicMain.CMusicMainCreateParam)param).m_BackParameter			= param_back;

						((CMusicMain.CMusicMainCreateParam)param).m_isNetwork				= false ;
						((CMusicMain.CMusicMainCreateParam)param).m_isSettingCheck		= true ;

						CUserParameter userData = CMonoSingleton<CSaveDataManager>.Instance.GetData<CUserParameter>(CSaveDataManager.eDATA_TYPE.eUSER_DATA);

						// Saving both values lets load() on return restore the tested timing and
						// the value the back button reverts to.
						userData.tapTiming = m_TapTiming.m_TimingNum;
						userData.tapTimingPrev = m_TapTimingSave;

						CMonoSingleton<CSaveDataManager>.Instance.Save(CSaveDataManager.eDATA_TYPE.eUSER_DATA);

						// Only the ID 6 path passes true as ChangeScene's third argument.
						bPushTEST = true;
						break;
				}

				// お約束でBGMを消す
				m_Volume.StopSound();

				CMonoSingleton<CSceneManager>.Instance.ChangeScene( m_iNextSceneID, param, bPushTEST, cf, 0, null );

				// eMAX has no case in Update, so nothing else runs here after the request.
				m_Progress	= ePROG.eMAX;
			}
			break;
		}
	}

	// ネットワークの開始処理
	private bool funcStartNetwork()
	{
		// Step 0 sends request 0, which makes CSettingNetwork report isRequest and stops Update
		// until it clears; step 1 only advances, and step 2 reports ready.
		switch( m_iSubProgress )
		{
		case 0:
			{
				CSettingNetwork setting_network = GetComponent<CSettingNetwork>();

				setting_network.Request( 0 );

				m_iSubProgress++;
			}

			break;

		// リクエスト開始チェック
		case 1:
			m_iSubProgress++;

			break;

		// 開始チェック
		case 2:
			return true;
		}

		return false ;
	}

	private bool funcLoadTable()
	{
		// 順序伝達が必要な処理
		switch( m_iLoadProg )
		{
		case 0:
			// All three loads start in one frame, and each handle is stored under its eTABLE index
			// for the later checks and unloads.
			m_iLoadID[(int)eTABLE.eJUDGE_SE]		= CMonoSingleton<CResourceManager>.Instance.Load( 11, 10 );
			m_iLoadID[(int)eTABLE.eEFFECT_AMOUNT]	= CMonoSingleton<CResourceManager>.Instance.Load( 11, 9 );
			m_iLoadID[(int)eTABLE.eVOICE_SAMPLE]	= CMonoSingleton<CResourceManager>.Instance.Load( 11, 48 );
			m_iLoadProg++;
			break;

		case 1:
			// 指定IDすべて読みこまれているか？
			for( int i = 0; i < (int)eTABLE.eMAX; i++ )
			{
				// Returns false until every handle reports loaded, so parsing waits for all three.
				if( CMonoSingleton<CResourceManager>.Instance.IsLoadEnd( m_iLoadID[i] ) == false )
				{
					return false;
				}
			}

			string table_data;

			// ノーツ時の音
			table_data		= CMonoSingleton<CResourceManager>.Instance.GetTableData( m_iLoadID[(int)eTABLE.eJUDGE_SE] );
			// Each table's text is parsed with JsonFx into its typed class; the lookup methods
			// below read these results.
			m_TableJudgeSe	= JsonFx.Json.JsonReader.Deserialize<CSettingJudgeSe>(table_data);

			// エフェクト量
			table_data				= CMonoSingleton<CResourceManager>.Instance.GetTableData( m_iLoadID[(int)eTABLE.eEFFECT_AMOUNT] );
			m_TableEffectAmount		= JsonFx.Json.JsonReader.Deserialize<CSettingEffectAmount>(table_data);

			// ボイスサンプル
			table_data				= CMonoSingleton<CResourceManager>.Instance.GetTableData( m_iLoadID[(int)eTABLE.eVOICE_SAMPLE] );
			m_TableVoiceSample		= JsonFx.Json.JsonReader.Deserialize<CSettingVoiceSample>(table_data);

			return true;
		}
	
		return false;
	}

	/// <summary>
	/// テーブルを解放する処理
	/// </summary>
	private void releaseTable()
	{
		for( int i = 0; i < (int)eTABLE.eMAX; i++ )
		{
			// Unloads every handle stored by funcLoadTable; called while leaving the screen.
			CMonoSingleton<CResourceManager>.Instance.Unload(m_iLoadID[i]);
		}
	}

	/// <summary>
	/// ポップアップ起動。
	/// </summary>
	/// <returns>ポップアップ終了かどうか</returns>
	private bool funcPopup()
	{
		// Step 0 waits for animations and builds the popup; step 1 waits for the open animation
		// and unblocks input; step 2 waits for any button; step 3 waits for the close animation
		// and acts on OK.
		switch( m_iSubProgress )
		{
		case 0:
 			if( is_play_scene_anim() == true )
			{
				string text;
				CPopup.ePOPUP_TYPE ptype = CPopup.ePOPUP_TYPE.ePOPUP_TYPE_YESNO;

				// These three result types are informational and get an OK-only popup; the others
				// default to yes/no.
				if( m_iPopupType == (int)ePOPUP.eDOWNLOAD_END ||
					m_iPopupType == (int)ePOPUP.eAUTOTAP_END ||
					m_iPopupType == (int)ePOPUP.eDOWNLOAD_CANCEL_END)
				{
					text		= m_PopupText[m_iPopupType];
					ptype		= CPopup.ePOPUP_TYPE.ePOPUP_TYPE_OK;
				}
				else if( m_iPopupType == (int)ePOPUP.eDOWNLOAD_STRAGE )
				{
					// The text's format item receives a size string such as 1.50MByte.
					text		= string.Format( m_PopupText[m_iPopupType], GetTotalDownloadSizeString() );
					ptype		= CPopup.ePOPUP_TYPE.ePOPUP_TYPE_OK;
				}
				else if( m_iPopupType == (int)ePOPUP.eDOWNLOAD_START )
				{
					text = "音声データの状態をチェックします。\n\n新しいデータがあった場合はダウンロードを\n開始します。よろしいですか？\n\n※音声データのダウンロードは\n　Wi-Fi環境での実行を推奨します。";
				}
				else
				{
					text		= m_PopupText[m_iPopupType];
				}

				m_Popup.Create( text, ptype );

				m_Popup.PlayViewAnimation( true );

				m_iSubProgress++;
			}
			break;

		case 1:
			if( m_Popup.IsEndAnimation() == false )
			{
				break;
			}

			set_ctrl_stop( false );

			m_iSubProgress++;
			break;

		case 2:
			if( m_Popup.GetPushButton() != CPopup.ePOPUP_BUTTON_RET.BUTTON_RET_NONE )
			{
				set_ctrl_stop( true );

				m_Popup.PlayViewAnimation( false );

				m_iSubProgress++;
			}

			break;

		case 3:
			if( m_Popup.IsEndAnimation() == false )
			{
				break;
			}

			set_ctrl_stop( false );

			// Set first as the default; the OK cases below may overwrite it.
			m_Progress = ePROG.eMAIN;

			// OKを押したときはポップアップの種類に応じた処理を実行。
			if( m_Popup.GetPushButton() == CPopup.ePOPUP_BUTTON_RET.BUTTON_RET_OK  )
			{
				switch(m_iPopupType)
				{
				case (int)ePOPUP.eTAP_TIMING:
					set_ctrl_stop( true );

					// Captured before entering the tap-timing view so the back button can restore
					// it.
					m_TapTimingSave = m_TapTiming.m_TimingNum;

					m_bChangeTap	= true;
					m_Progress		= ePROG.eCHANGE_TAP;
					break;

				case (int)ePOPUP.eAUTOTAP_END:
					// Clearing the auto tuner's end flag stops Update from reopening this popup.
					m_Progress				= ePROG.eTAP_TIMING;
					m_TapTimingAuto.m_bEndFlag		= false;
					break;

				case (int)ePOPUP.eDOWNLOAD_START:
					set_ctrl_stop( true );

					// UpdateDownLoad picks this up on the next frame, and input stays blocked
					// until it unblocks it.
					m_bDownloadStart = true;
					break;

				case (int)ePOPUP.eDOWNLOADING:
					// 何もしない
					break;

				case (int)ePOPUP.eDOWNLOAD_END:
					// ダウンロード終了を受けてボイス制限ダウンロードの状態を再確認
					m_Athor.m_bVoiceDL	= CDownloadManager.Instance.NeedUpdateResource();
					m_Athor.SetNow ();
					break;

				case (int)ePOPUP.eDOWNLOAD_CANCEL:
					// UpdateDownLoad's step 3 sees this and calls Cancel.
					m_bDownloadCancel = true;
					break;

				case (int)ePOPUP.eDOWNLOAD_CANCEL_END:
					break;
				
				case (int)ePOPUP.eDOWNLOAD_STRAGE:
					break;
				}
			}

			break;
		}

		return false;
	}

	private bool GetAvailableStrage()
	{
		CStorage file = new CStorage();

		// True only when the total download size is strictly below the free space reported by
		// CStorage.
		return CDownloadManager.Instance.GetDownloadSumSize () < (ulong)file.GetAvailableSize ();
	}

	/// <summary>
	/// 別のシーンへ遷移するときの演出
	/// </summary>
	/// <returns>演出の終了判定</returns>
	private bool funcChangeTap()
	{
		// Step 0 waits one frame, step 1 hides the current view, step 2 waits for animations, step
		// 3 shows the target view, and step 4 waits again and sets up the auto tuner.
		switch( m_iSubProgress )
		{
		case 0:
			m_iSubProgress++;
			break;

		case 1:
			if( m_bChangeTap == true )
			{
				// BGM停止
				CMonoSingleton<CSoundManager>.Instance.Stop( CSoundManager.eSoundType.eST_BGM, 0 );

				// On the test-play return the intro was skipped, so the header widgets are not
				// hidden; the back button's view animation is played with true instead.
				if( ((CSettingCreateParam)m_CreateParam).m_bTestPlay == true )
				{
					CMonoSingleton<CBackButtonView>.Instance.PlayViewAnimation(true);
				}
				else
				{
					CMonoSingleton<CGenki>.Instance.PlayAnimation(				false );
					CMonoSingleton<CIdoleStatus>.Instance.PlayAnimation(		false );
					CMonoSingleton<CPlayerStatus>.Instance.PlayAnimation(		false );
					CMonoSingleton<CCommonMenu>.Instance.PlayAnimation(			false );
				}

				m_Main.PlayAnimation(false);
			}
			else
			{
				// 選んでいるアイドルのキャラBGMへ（アイドルを変更している場合）
				int iClass = CMonoSingleton<CParamManager>.Instance.m_IdolParam.GetSelectIdolParam().mst_class_id - 1;
				CMonoSingleton<CSoundManager>.Instance.Play(CSoundManager.eSoundType.eST_BGM, 5, CDefine.ClassBGMList[iClass], false, 0, false, 0);

				m_TapTiming.m_bEndFlag = false;

				m_TapTiming.PlayAnimation(false);
			}

			m_iSubProgress++;
			break;
		
		case 2:
			if( is_play_scene_anim() == true )
			{
				m_iSubProgress++;
			}
			break;

		case 3:
			// Refreshes the widget from m_TimingNum, which the back button may have just restored.
			m_TapTiming.SetNow();

			if( m_bChangeTap == true )
			{
				m_TapTiming.PlayAnimation(true);
			}
			else
			{
				CMonoSingleton<CGenki>.Instance.PlayAnimation(				true );
				CMonoSingleton<CIdoleStatus>.Instance.PlayAnimation(		true );
				CMonoSingleton<CPlayerStatus>.Instance.PlayAnimation(		true );
				CMonoSingleton<CCommonMenu>.Instance.PlayAnimation(			true );

				m_Main.PlayAnimation(true);
			}

			m_iSubProgress++;
			break;

		case 4:
			if( is_play_scene_anim() == false )
			{
				break ;
			}

			if( m_bChangeTap == true )
			{
				// After test play the auto tuner starts with false as its second argument and no
				// show animation; clearing m_bTestPlay makes later trips take the normal path.
				if( ((CSettingCreateParam)m_CreateParam).m_bTestPlay == true )
				{
					((CSettingCreateParam)m_CreateParam).m_bTestPlay = false;

					m_TapTimingAuto.SetStartSetting(CAutoTapTiming.eSTART_MODE.eAUTO, false);
				}
				else
				{
					m_TapTimingAuto.SetStartSetting(CAutoTapTiming.eSTART_MODE.eAUTO, true);
					m_TapTimingAuto.PlayAnimation(true);
				}
			}

			set_ctrl_stop( false );

			return true;
		}

		return false;
	}

	private bool funcTapTiming()
	{
		// Finished once the tap-timing widget raises its end flag.
		return m_TapTiming.m_bEndFlag;
	}

	/// <summary>
	/// ダウンロード処理を進める
	/// </summary>
	private void UpdateDownLoad()
	{
		// Step 0 fetches the resource list; step 1 stops if nothing is new or storage is short,
		// else opens the window; step 2 starts the download; step 3 shows progress or cancels;
		// step 4 picks the result popup.
		if( m_bDownloadStart == false )
		{
			return ;
		}

		switch( m_iDownloadProgress )
		{
		case 0:
			// The network check is on only while the resource list is fetched and turned off once
			// it ends.
			CMonoSingleton<CNetworkManager>.Instance.SetNetworkCheck (true);
			CDownloadManager.Instance.DownloadResourceListAndCheckResource( CDownloadManager.eDownload_Mode.eDM_VOICE );

			m_iDownloadProgress++;
			break;

		case 1:
			if( CDownloadManager.Instance.IsEnd () == false )
			{
				break ;
			}

			CMonoSingleton<CNetworkManager>.Instance.SetNetworkCheck (false);

			// リソース比較
			if( CDownloadManager.Instance.NeedUpdateResource() == false )
			{
				set_ctrl_stop( false );

				m_bDownloadStart	= false;
				m_iDownloadProgress	= 0;

				//ダウンロードマネージャーの状態を反映させる
				m_Athor.m_bVoiceDL = CDownloadManager.Instance.NeedUpdateResource ();
				m_Athor.SetNow();
				return ;
			}
			else if( GetAvailableStrage() == false )
			{
				set_ctrl_stop( true );

				m_bDownloadStart	= false;
				m_iDownloadProgress	= 0;

				m_Progress			= ePROG.ePOPUP;
				m_iPopupType		= (int)ePOPUP.eDOWNLOAD_STRAGE;
				return ;
			}

			m_bDownloadCancel			= false;

			// The bar's x scale is the 0–1 progress, so it starts empty.
			m_DownloadBar.transform.localScale	= new Vector3( 0.0f, 1.0f, 1.0f );
			m_DownloadLabel.text				= string.Empty;

			m_Download.PlayAnimation( true );

			m_iDownloadProgress++;

			break;

		case 2:
			if( is_play_scene_anim() == false )
			{
				break ;
			}

			set_ctrl_stop( false );

			// ダウンロード開始
			CDownloadManager.Instance.DownloadResource( CDownloadManager.eDownload_Mode.eDM_VOICE );

			m_iDownloadProgress++;

			break;

		case 3:
			if( CDownloadManager.Instance.IsEnd() == false )
			{
				if( m_bDownloadCancel == true )
				{
					// Cancel is called every frame until the manager reports the end.
					CDownloadManager.Instance.Cancel();
				}
				else
				{
					// For 30 of 120 units downloaded the ratio is 0.25, giving bar x 0.25 and the
					// label 25%; the int cast truncates, so 0.999 shows 99%.
					float afRatio = (float)CDownloadManager.Instance.GetDownloadedSize() / (float)CDownloadManager.Instance.GetDownloadSumSize();

					Vector3 vsBarScale = m_DownloadBar.transform.localScale;

					vsBarScale.x = afRatio;

					m_DownloadBar.transform.localScale	= vsBarScale;

					m_DownloadLabel.text = ((int)(afRatio * 100.0f)).ToString() + "%";
				}
			}
			else
			{
				// Hides the window and blocks input; step 4 then waits for the manager to report
				// the end again before choosing a popup.
				m_Download.PlayAnimation( false );
				
				set_ctrl_stop( true );

				m_iDownloadProgress++;
				break;
			}
			break;

		case 4:
			// 戻り待ち。
			if( CDownloadManager.Instance.IsEnd() == false )
			{
				break ;
			}

			m_bDownloadStart 	= false;
			m_iDownloadProgress	= 0;

			// The cancel flag picks the cancel-end popup over the download-end popup.
			if( m_bDownloadCancel == true )
			{
				m_iPopupType		= (int)ePOPUP.eDOWNLOAD_CANCEL_END;
				m_Progress			= ePROG.ePOPUP;
			}
			else
			{
				m_iPopupType		= (int)ePOPUP.eDOWNLOAD_END ;
				m_Progress			= ePROG.ePOPUP;
			}
			break;

		}
	}

	/// <summary>
	/// オートチューニングボタンを押した時の処理
	/// </summary>
	public void AutoButton()
	{
		// Starts the auto tuner in manual mode, unlike the automatic start used from
		// funcChangeTap.
		m_TapTimingAuto.SetStartSetting(CAutoTapTiming.eSTART_MODE.eMANUAL, true);

		m_TapTimingAuto.PlayAnimation(true);
	}

	/// <summary>
	/// テスト曲D(デビュー)ボタンを押した時の処理
	/// </summary>
	public void TestPlayButtonDD()
	{
		// プレー結果情報を消す
		CMusicParameter data = CMonoSingleton<CSaveDataManager>.Instance.GetData<CMusicParameter>(CSaveDataManager.eDATA_TYPE.eMUSIC_DATA);
		// Clears stored play results before the test song is selected.
		data.Clear();

		CMonoSingleton<CParamManager>.Instance.m_MusicListParam.SetMusicIDSelectParam(1, 1, 1);

		// ID 6 routes through the test-play branch of funcChangeScene.
		m_iNextSceneID = 6;

		// Forcing eMAIN lets Update act on the scene ID on its next frame.
		m_Progress = ePROG.eMAIN;
	}

	/// <summary>
	/// テスト曲S(スーパースター)ボタンを押した時の処理
	/// </summary>
	public void TestPlayButtonSS()
	{
		// プレー結果情報を消す
		CMusicParameter data = CMonoSingleton<CSaveDataManager>.Instance.GetData<CMusicParameter>(CSaveDataManager.eDATA_TYPE.eMUSIC_DATA);
		data.Clear();

		CMonoSingleton<CParamManager>.Instance.m_MusicListParam.SetMusicIDSelectParam(1, 2, 1);

		m_iNextSceneID = 6;

		m_Progress = ePROG.eMAIN;
	}

	/// <summary>
	/// ボイスのダウンロード停止押下
	/// </summary>
	public void DownloadCancelButton()
	{
		// Only opens the confirmation; the download keeps running in UpdateDownLoad until OK sets
		// m_bDownloadCancel.
		m_iPopupType	= (int)ePOPUP.eDOWNLOAD_CANCEL;
		m_Progress		= ePROG.ePOPUP;
	}

	/// <summary>
	/// シーンの出演出
	/// </summary>
	private void play_scene_anim( bool a_bIn )
	{
		// With true the header widgets are shown too; with false only the back button and main
		// window animate out.
		if( a_bIn == true )
		{
			CMonoSingleton<CCommonMenu>.Instance.PlayAnimation(a_bIn);
			
			CMonoSingleton<CGenki>.Instance.PlayAnimation(		a_bIn );
			CMonoSingleton<CIdoleStatus>.Instance.PlayAnimation(a_bIn );
			CMonoSingleton<CPlayerStatus>.Instance.PlayAnimation(a_bIn );
		}

		CMonoSingleton<CBackButtonView>.Instance.PlayViewAnimation(a_bIn);

		m_Main.PlayAnimation(a_bIn);
	}
	
	/// <summary>
	/// シーン出演出中か
	/// </summary>
	/// <returns>判定</returns>
	private bool is_play_scene_anim()
	{
		// True only when all eight animators have finished, which makes it the general idle gate
		// used between steps.
		if( CMonoSingleton<CCommonMenu>.Instance.IsEndAnimation() == false )
		{
			return false ;
		}

		if( CMonoSingleton<CGenki>.Instance.IsEndAnimation() == false )
		{
			return false ;
		}

		if( CMonoSingleton<CIdoleStatus>.Instance.IsEndAnimation() == false )
		{
			return false ;
		}

		if( CMonoSingleton<CPlayerStatus>.Instance.IsEndAnimation() == false )
		{
			return false ;
		}

		if( CMonoSingleton<CBackButtonView>.Instance.IsEndAnimation() == false )
		{
			return false ;
		}
		
		if( m_Main.IsEndAnimation() == false )
		{
			return false;
		}

		if( m_TapTiming.IsEndAnimation() == false )
		{
			return false;
		}

		if( m_Download.IsEndAnimation() == false )
		{
			return false;
		}

		return true;
	}

	/// <summary>
	/// 操作不能にするか
	/// </summary>
	/// <param name="a_bStop"></param>
	private void set_ctrl_stop( bool a_bStop )
	{
		// The active object blocks input; inactive lets input through.
		m_CtrlStop.SetActive(a_bStop);
	}

	/// <summary>
	/// 読み込み
	/// </summary>
	private void load()
	{
		//////////////////////////////////////////////////////////////////
		// 読み込みはここから
		//////////////////////////////////////////////////////////////////
		CMonoSingleton<CSaveDataManager>.Instance.Load<CUserParameter>(CSaveDataManager.eDATA_TYPE.eUSER_DATA);

		// Loaded first so GetData returns the stored values, which are then pushed into each
		// widget and applied with SetNow.
		CUserParameter a_Data = CMonoSingleton<CSaveDataManager>.Instance.GetData<CUserParameter>(CSaveDataManager.eDATA_TYPE.eUSER_DATA);
		m_Volume.m_MusicVol		= a_Data.musicVolume;
		m_Volume.m_VoiceVol		= a_Data.voiceVolume;
		m_Volume.m_SeVol		= a_Data.seVolume;
		m_Volume.SetNow();

		m_LivePart.m_JudgeSeType	= a_Data.judgeSeType;
		m_LivePart.m_CutinPlay		= a_Data.cutinPlay;
		m_LivePart.m_EffectType		= a_Data.effectType;
		m_LivePart.SetNow();

		m_Notice.m_bAllNotice		= a_Data.noticeAll;
		m_Notice.m_bGenkiNotice		= a_Data.noticeGenki;
		m_Notice.m_bEventNotice		= a_Data.noticeEvent;
		m_Notice.SetNow();

		m_TapTiming.m_TimingNum		= a_Data.tapTiming;

		m_TapTimingSave				= a_Data.tapTimingPrev;

		m_TapTiming.SetNow();

		// Stored as an int: 0 means off, any other value on.
		m_Athor.m_bAutoDL			= (a_Data.autoVoiceDownload == 0) ? false : true;
		m_Athor.SetNow();

		// Mirrored into the option parameters as well.
		CMonoSingleton<CParamManager>.Instance.m_OptionParam.AutoVoiceDownload = m_Athor.m_bAutoDL;
	}

	/// <summary>
	/// 保存
	/// </summary>
	private void save()
	{
		///////////////////////////////////////////////////////////////////
		// 保存はここから
		///////////////////////////////////////////////////////////////////
		CUserParameter a_Data;
		// Edits the same user data object returned by GetData and then writes it with Save;
		// tapTimingPrev is not written here.
		a_Data = CMonoSingleton<CSaveDataManager>.Instance.GetData<CUserParameter>(CSaveDataManager.eDATA_TYPE.eUSER_DATA);
		a_Data.musicVolume		= m_Volume.m_MusicVol;
		a_Data.voiceVolume		= m_Volume.m_VoiceVol;
		a_Data.seVolume			= m_Volume.m_SeVol;
		
		a_Data.judgeSeType		= m_LivePart.m_JudgeSeType;
		a_Data.cutinPlay		= m_LivePart.m_CutinPlay;
		a_Data.effectType		= m_LivePart.m_EffectType;
		
		a_Data.noticeAll		= m_Notice.m_bAllNotice;
		a_Data.noticeGenki		= m_Notice.m_bGenkiNotice;
		a_Data.noticeEvent		= m_Notice.m_bEventNotice;
		
		a_Data.tapTiming		= m_TapTiming.m_TimingNum;

		// Converted back to the 1/0 form that load() reads.
		a_Data.autoVoiceDownload = m_Athor.m_bAutoDL ? 1 : 0;

		CMonoSingleton<CParamManager>.Instance.m_OptionParam.AutoVoiceDownload = m_Athor.m_bAutoDL;

		// Volumes are also mirrored into the option parameters.
		CMonoSingleton<CParamManager>.Instance.m_OptionParam.VolumeBGM = m_Volume.m_MusicVol;
		CMonoSingleton<CParamManager>.Instance.m_OptionParam.VolumeVoice = m_Volume.m_VoiceVol;
		CMonoSingleton<CParamManager>.Instance.m_OptionParam.VolumeSe = m_Volume.m_SeVol;

		CMonoSingleton<CSaveDataManager>.Instance.Save(CSaveDataManager.eDATA_TYPE.eUSER_DATA);
	}

	/// <summary>
	/// 判定時の音パラメータテーブルの要素数を取得
	/// </summary>
	/// <returns></returns>
	public int GetJudgeSeParamMax()
	{
		// Needs the table parsed in eTABLE.
		return m_TableJudgeSe.setting_judge_se.Length;
	}

	/// <summary>
	/// 判定時の音パラメータテーブルから指定のパラメータを取得
	/// </summary>
	/// <param name="a_iId"></param>
	/// <returns></returns>
	public CSettingJudgeSe.CSettingJudgeSeData GetJudgeSeParam(int a_iId)
	{
		// Linear search by ID. An unknown ID logs an error and returns the first entry, so asking
		// for a missing ID behaves like asking for entry 0.
		for( int i = 0; i < m_TableJudgeSe.setting_judge_se.Length; i++ )
		{
			if( m_TableJudgeSe.setting_judge_se[i].ID == a_iId )
			{
				return m_TableJudgeSe.setting_judge_se[i];
			}
		}

		Debug.LogError( "Error:GetJudgeSeParam() invalid ID." );

		return m_TableJudgeSe.setting_judge_se[0];
	}

	/// <summary>
	/// エフェクト量テーブルの要素数を取得
	/// </summary>
	/// <returns></returns>
	public int GetEffectAmountParamMax()
	{
		return m_TableEffectAmount.setting_effect_amount.Length;
	}

	/// <summary>
	/// エフェクト量テーブルから指定のパラメータを取得
	/// </summary>
	/// <param name="a_iId"></param>
	/// <returns></returns>
	public CSettingEffectAmount.CSettingEffectAmountData GetEffectAmountParam(int a_iId)
	{
		// Same lookup rule as GetJudgeSeParam: an unknown ID falls back to entry 0.
		for( int i = 0; i < m_TableEffectAmount.setting_effect_amount.Length; i++ )
		{
			if( m_TableEffectAmount.setting_effect_amount[i].ID == a_iId )
			{
				return m_TableEffectAmount.setting_effect_amount[i];
			}
		}

		Debug.LogError( "Error:GetEffectAmountParam() invalid ID." );

		return m_TableEffectAmount.setting_effect_amount[0];
	}

	/// <summary>
	/// ボイステーブルから指定のパラメータを取得
	/// </summary>
	/// <param name="a_iChara"></param>
	/// <returns></returns>
	public CSettingVoiceSample.CSettingVoiceSampleData GetVoiceSampleParam(int a_iChara)
	{
		// Unlike the other lookups, a missing table or unknown character yields null, so callers
		// must handle null.
		if( m_TableVoiceSample == null )
		{
			// まだDLができていないから仕方ない
			return null;
		}

		for( int i = 0; i < m_TableVoiceSample.setting_voice_sample.Length; i++ )
		{
			if( m_TableVoiceSample.setting_voice_sample[i].Chara == a_iChara )
			{
				return m_TableVoiceSample.setting_voice_sample[i];
			}
		}

		Debug.LogError( "Error:GetVoiceSampleParam() invalid CharaID." );

		return null;
	}

	/// <summary>
	/// トータルサイズをテキストにして返します。
	/// </summary>
	/// <returns></returns>
	private string GetTotalDownloadSizeString()
	{
		string textData = string.Empty;

		ulong total = CDownloadManager.Instance.GetDownloadSumSize ();

		// Integer division picks the unit. 500 gives 500Byte; 1536 gives 1536/1024 = 1 but
		// 1536/1024/1024 = 0, so it shows 1.50KByte.
		if( total / 1024 <= 0 )
		{
			// Byte
			textData = total.ToString()+"Byte";
		}
		else if( total / 1024 / 1024 <= 0 )
		{
			// KByte
			textData = string.Format("{0:f2}KByte", ( (float)total / 1024.0f ) );
		}
		else if( total / 1024 / 1024 / 1024 <= 0 )
		{
			// MByte
			textData = string.Format("{0:f2}MByte", ( (float)total / 1024.0f / 1024.0f ) );
		}
		else
		{
			// GByte。
			textData = string.Format("{0:f2}GByte", ( (float)total / 1024.0f / 1024.0f / 1024.0f ) );
		}

		return textData;
	}
	/// <summary>
	/// 戻るボタンタッチ時の処理
	/// </summary>
	/// <param name="a_Back">Back.</param>
	public void TouchBackButton(CBackButtonView a_Back)
	{
		// In the tap-timing view, back reverts the timing and returns to the menu through
		// eCHANGE_TAP; anywhere else it requests scene 2.
		if( m_Progress == ePROG.eTAP_TIMING )
		{
			// 値をもとに戻して再シミュレーション実行
			m_TapTiming.m_TimingNum = m_TapTimingSave;

			set_ctrl_stop( true );

			m_bChangeTap		= false;
			m_Progress			= ePROG.eCHANGE_TAP;
			// Zeroed here because the stage changes outside Update.
			m_iSubProgress		= 0;
		}
		else
		{
			set_ctrl_stop( true );

			m_iNextSceneID = 2;
		}
	}

	/// <summary>
	/// 指定のシーンに遷移する
	/// </summary>
	/// <param name="a_menu">指定項目</param>
	public void ChangeScene(CCommonMenu a_menu)
	{
		set_ctrl_stop( true );

		// The ID comes from the pressed menu item; eMAIN acts on it on the next frame.
		m_iNextSceneID = a_menu.m_SceneID;

		Debug.Log( "Change Scene:" + a_menu.m_SceneID );
	}

	/// <summary>
	/// プロフィールに遷移する
	/// </summary>
	public void ChangeProfileScene(CPlayerStatus a_status)
	{
		set_ctrl_stop( true );

		// Fixed ID matched in funcChangeScene step 3 to build the profile parameter.
		m_iNextSceneID = 15;

		Debug.Log( "Change ProfileScene" );
	}

	/// <summary>
	/// 担当アイドル選択に遷移する
	/// </summary>
	public void ChangeIdolSelectScene(CIdoleStatus a_status)
	{
		set_ctrl_stop( true );

		// Fixed ID matched in funcChangeScene step 3 to build the idol-select parameter.
		m_iNextSceneID = 8;

		Debug.Log( "Change IdolSelectScene" );
	}
}
