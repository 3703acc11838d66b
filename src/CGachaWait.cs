/*
 * Runs the scene shown before a gacha draw, where the selected idol waits while the player
 * confirms a draw, switches gacha, or goes back. Update drives a state machine, with states
 * advanced by incrementing the enum. It loads three JSON tables and the character table, then
 * sends the scene-start request. Next it loads the title atlas, builds the script engine, banners
 * and ticket list, and runs the idle script until a click stores a target scene ID in m_iSceneID.
 * A non -1 target fades the screen out, releases resources, and may run two draw requests. It then
 * changes scene with a parameter object built for that target.
 */
using UnityEngine;

public class CGachaWait : CAdventureBase
{
	//ステート
	public enum eSTATE
	{
		/// <summary>
		/// Update moves through these states with m_iState++, so their declared order is the order
		/// the scene runs in. States that exit jump by direct assignment.
		/// </summary>
		eSTART,          //開始
		eLOADJSON,       //Json
		eLOADJSON_WAIT,  //Json待ち
		eLOADRES,		 //リソース取得
		eLOADRES_WAIT,	 //リソース待ち
		eSETUP,			 //セットアップ
		eSETUP_WAIT,	 //セットアップ待ち
		eSCRIPT,         //スクリプト実行
		eSCRIPT_STOP,    //スクリプト停
		eNETWORK_START_1,//次に進むための情報を送る
		eNETWORK_WAIT_1, //送受信待ち
		eNETWORK_START_2,//ガチャ結果を送る
		eNETWORK_WAIT_2, //送受信待ち
		eFADE_IN,        //暗転inに変更
		eFADE_IN_WAIT,   //暗転in待ち
		eCHANGESCENE,    //シーン変更
		eEND,			 //終了
	}

	//スクリプトのシーン切り替え種別
	private enum eSCR_SCENE_TYPE
	{
		/// <summary>
		/// Passed between PlayScript and Update for one frame only. Update resets it to eNONE at
		/// the end of every eSCRIPT tick.
		/// </summary>
		eNONE,
		eMSG_START,
		eMOT_STOP,
		eMOT_START,
		eEND,
	}

	//生成パラメタ
	public class CGachaWaitCreateParam : CSceneBase.CCreateSceneParameter
	{
		/// <summary>
		/// Copied into the scene's own fields in Start. eCHANGESCENE builds a new instance from
		/// those fields, which may have been changed by a banner click, when this scene reloads
		/// itself.
		/// </summary>
		public int m_iMstGachaID;
		public int m_iGachaType;
		public int m_iGachaEventFlag;

		public CGachaWaitCreateParam()
		{
			m_iMstGachaID     = 0;
			m_iGachaType      = 0;
			m_iGachaEventFlag = 0;
		}
	}

	/// <summary>
	/// Public, and compared by the click handlers, which ignore input unless it is eSCRIPT.
	/// </summary>
	public eSTATE m_iState;                       //状態
	/// <summary>
	/// Holds an eSCR_SCENE_TYPE value as int. The eMOT_STOP value lets the script tick once more on
	/// the frame a pause begins.
	/// </summary>
	public int m_ScriptSceneType;                 //スクリプトのシーン切り替え
	/// <summary>
	/// True while the confirm popup is open. It stops the script, text window and random idle
	/// chatter from updating.
	/// </summary>
	private bool m_bScriptStop;
	private CGachaWaitMsgResource[] m_MsgJsonList;//メッセージリソース
	private CGachaWaitResource[] m_ObjJsonList;   //オブジェクトリソース

	//リソース
	private enum eResourceType
	{
		/// <summary>
		/// Indexes 0 to 2 are JSON tables and are checked by IsLoadJsonEnd. eTITLE_TEXTURE reuses
		/// the value of eJSON_NUM (3), and eMAX is 4, so IsLoadResourceEnd checks index 3 only.
		/// </summary>
		eJSON_MSG,			    //メッセージJson
		eJSON_WAITRESOURCE,     //オブジェクトJson
		eJSON_PRODUCTIONRESOURCE,//演出リソース
		eJSON_NUM,
		eTITLE_TEXTURE = eJSON_NUM,//タイトルテクスチャ
		eMAX,
	};
	/// <summary>
	/// Holds handles returned by CResourceManager.Load. Release unloads every entry that is not -1.
	/// </summary>
	private int[] m_LoadHandle  = new int[(int)eResourceType.eMAX];//読み込みハンドル

	//暗転再生
	private int m_iSceneID  = -1;

	//めっせーじ
	[HideInInspector]
	public CGachaProductionResource m_ProductionJson;

	[HideInInspector]
	public string m_sMsgJson;
	[HideInInspector]
	public string m_sObjJson;

	//ガチャのMST付きID
	private int m_GachaMstID;
	//ガチャタイプ
	private int m_GachaType;
	//ガチャ　プリ配布？
	private int m_GachaEventFlag;
	//アイドルのＩＤ(意味ないかも)
	private int m_CharaID;
	//クラスのＩＤやね
	private int m_ClassID;

	private bool m_bPopupOpen = false;
	private bool m_bTicketListOpen = false;
	/// <summary>
	/// These four arrays are indexed by eUseType (0 ticket, 1 stone, 2 bonus) in GetPopupText. The
	/// ticket prefix comes from the ticket name instead of c_sPopupMsg1[0].
	/// </summary>
	private readonly string[] c_sPopupMsg1 = { "を", "スタークリスタルを", "ボーナスを使用して\n" };
	private readonly string[] c_sPopupMsg1_2 = { "枚消費して\n", "個消費して\n", string.Empty };
	private readonly string c_sPopupMsg2 = "ガチャを1回まわします。\nよろしいですか？";
	private readonly string[] c_sPopupMsg3 = { "\n\n所持ガチャチケット：", "\n\n所持スタークリスタル：", string.Empty };
	private readonly string[] c_sPopupMsg4 = { "枚", "個", string.Empty };
	private readonly string c_shortageStoneMsg = "スタークリスタルが足りません。\n購入しますか？";


	//使うガチャチケットID
	private int m_GachaTicketID = -1;
	/// <summary>
	/// Set by OpenConfirmMsg. It makes GetUseType choose the ticket type ahead of bonus or stone.
	/// </summary>
	private bool m_bUseTicket = false;
	/// <summary>
	/// Captured when the popup opens, so the OK handler and GetPopupText both see the stone check
	/// made at that moment.
	/// </summary>
	private bool m_bShortageStone = false;

	/// <summary>
	/// Its numeric values double as indexes into the popup string arrays and are stored in
	/// m_SelectUseType.
	/// </summary>
	private enum eUseType
	{
	    eTICKET,
		eSTONE,
		eBONUS,
		eMAX,
	}

	[SerializeField]
	private CGachaInfoSlider m_InfoSlider = null;
	[SerializeField]
	private UISprite m_TitleUISprite = null;
	[SerializeField]
	private UISprite m_TitleEffectUISprite = null;
	[SerializeField]
	private Animator m_Animator = null;

	[SerializeField]
	private UILabel m_StarNumLabel = null;
	[SerializeField]
	private UILabel m_StarShardLabel = null;
	[SerializeField]
	private UILabel m_StarPreNumLabel = null;
	[SerializeField]
	private UILabel m_StarPreShardLabel = null;

	[SerializeField]
	private GameObject m_BonusObj = null;
	[SerializeField]
	private GameObject m_Backbutton = null;

	[SerializeField]
	private CPopup m_Popup = null;
	[SerializeField]
	private Animator m_TicketListAnimator = null;
	[SerializeField]
	private UILabel m_TicketSumLabel = null;
	[SerializeField]
	private GameObject m_TicketListOriginalList = null;
	[SerializeField]
	private GameObject m_TicketListGrid = null;
	[SerializeField]
	private GameObject m_Ticketbutton = null;

	//ガチャ結果保存
	private enum ePLACE_TYPE
	{
		/// <summary>
		/// Compared against m_EjectWear.place. ePREBOX sets m_isStorageOver in the production
		/// parameters.
		/// </summary>
		eSTORAGE,
		ePREBOX,
		eMAX,
	};

	/// <summary>
	/// Filled by Setup from the character's equipped wear, in the slot order given by the trailing
	/// comment. Each slot stays 0 if the selected character is not found in the table.
	/// </summary>
	[HideInInspector]
	public int[] m_iModelResID  = new int[5];//0:頭、1:上、2:下、3:パーツ１、4:パーツ２





	//-------------------------------------------------------------------
	//! 開始
	//-------------------------------------------------------------------
	private void Start()
	{
		// Starts the scenario BGM and base initialisation first, then reads the create parameter.
		// The control mask switched on at the end blocks input until the intro animation releases
		// it.
		CMonoSingleton<CSoundManager>.Instance.Play( CSoundManager.eSoundType.eST_BGM, (int)CSoundManager.eBGM.eBGM_SCENARIO, (int)CSoundManager.eVoice.eVoice_Scenario, true, 0, false, (int)CSoundManager.eCueSheet.eCS_ADV );
		Initialize();
		m_fAccelTime = 1f;

		//メインキャラクター外す
		CMonoSingleton<CActorManager>.Instance.DetachMainCharacter();

		//生成された時に渡されたパラメタ確認
		CGachaWaitCreateParam param = CSceneBase.m_CreateParam as CGachaWaitCreateParam;
		// When the scene was created without a CGachaWaitCreateParam, the gacha ID, type and event
		// flag keep their default of 0.
		if( param != null )
		{
			//データ取得
			m_GachaMstID	   = param.m_iMstGachaID;
			m_GachaType        = param.m_iGachaType;
			m_GachaEventFlag   = param.m_iGachaEventFlag;
		}

		// Character and class come from the currently selected idol. They are the keys for the
		// message and wait-resource lookups in Setup.
		m_CharaID = CMonoSingleton<CParamManager>.Instance.m_IdolParam.GetSelectIdolParam().mst_character_id;
		m_ClassID = CMonoSingleton<CParamManager>.Instance.m_IdolParam.GetSelectIdolParam().mst_class_id;

		// 操作無効化
		CMonoSingleton<CControlMask>.Instance.SetActive( true );
	}

	//-------------------------------------------------------------------
	//! 破棄 
	//-------------------------------------------------------------------
	public void Release()
	{
		//シーン終了共通処理(残ったオブジェクト破棄とか)
		EndRelease();

		// Fades every sound type except SE, calling VolumeFadeOutAll with 10.0f.
		for( int i=0; i<(int)CSoundManager.eSoundType.eST_MAX; ++i )
		{
			//ガチャの曲が終わってしまうので、SEは消さないように
			if ( i == (int)CSoundManager.eSoundType.eST_SE)
				continue;

			CMonoSingleton<CSoundManager>.Instance.VolumeFadeOutAll((CSoundManager.eSoundType)i, 10.0f, 0, true);
		}

		//情報
		foreach( int hdl in m_LoadHandle )
		{
			// Unloading happens here, so the JSON text and atlas handles must not be used after
			// Release. Objects already deserialized, such as m_ProductionJson, are still held.
			if( hdl != -1 )
			{
				CMonoSingleton<CResourceManager>.Instance.Unload( hdl );
			}
		}

		//背景
		m_InfoSlider.Release();
	}

	//-------------------------------------------------------------------
	//! ステート変更リクエスト
	//-------------------------------------------------------------------
	private void Update()
	{
		// Called each frame. Most states do one step and advance, or poll until a load, request or
		// fade finishes and then advance.
		switch( m_iState )
		{
		case eSTATE.eSTART:
			m_iState = eSTATE.eLOADJSON;

			break;
		case eSTATE.eLOADJSON:
			LoadJson();
			// The load requests go out in one frame, and eLOADJSON_WAIT then polls for them.
			m_iState++;
			break;
		case eSTATE.eLOADJSON_WAIT:
			if( IsLoadJsonEnd() == true )
			{
				SetupJson();

				//stateの方式とは少し違うけど、ステートを進めている段階なので
				//ここでリクエストを投げてしまう
				GetComponent<CGachaNetwork>().Request( (int)CGachaNetwork.eREQUEST_TYPE.eREQUEST_SCENE_START );
				// The scene-start request is sent here, before resource loading starts. eLOADRES
				// waits for it to finish.
				m_iState++;
			}

			break;
		case eSTATE.eLOADRES:
			// Waits for the scene-start request to complete before loading the title atlas.
			if ( !GetComponent<CGachaNetwork>().isRequest() )
			{
				LoadResource();
				m_iState++;
			}

			break;
		case eSTATE.eLOADRES_WAIT:
			// Title atlas loaded. The next frame runs Setup.
			if( IsLoadResourceEnd() == true )
			{
				m_iState++;
			}
			break;

		case eSTATE.eSETUP:
			// Setup runs once. eSETUP_WAIT then polls base loading and banner creation.
			Setup();
			m_iState++;
			break;
		case eSTATE.eSETUP_WAIT:

			if( SetupWait() == true )
			{
				m_iState++;
			}
			break;

		case eSTATE.eSCRIPT:

			//ガチャ前演出
			ActCrystal();

			// The popup's result is polled every frame while it is open. Any return other than OK
			// or NO leaves it open.
			if(m_bPopupOpen == true)
			{
				CPopup.ePOPUP_BUTTON_RET ret = m_Popup.GetPushButton();
				switch(ret)
				{
				case CPopup.ePOPUP_BUTTON_RET.BUTTON_RET_OK:
					{
						int selectUseType = GetUseType();
						// If stones were short when the popup opened and stones are the chosen
						// payment, OK only sets a different target scene ID. It does not record
						// the draw selection.
						if(selectUseType == (int)eUseType.eSTONE && m_bShortageStone)
						{
							m_iSceneID = 10; //SHOP
							
						}
						else
						{
							//値を渡す
							CMonoSingleton<CParamManager>.Instance.m_GachaParam.m_SelectGachaId = m_GachaMstID;
							CMonoSingleton<CParamManager>.Instance.m_GachaParam.m_SelectUseType = GetUseType();
							CMonoSingleton<CParamManager>.Instance.m_GachaParam.m_SelectUseTicketID = m_GachaTicketID;
							
							// This target ID routes eFADE_IN_WAIT into the two network draw states
							// before the scene change.
							m_iSceneID = 26;//ガチャ演出
						}

						// Only the popup is closed. The script, slider and buttons stay disabled
						// because the scene is about to fade out.
						OpenPopup(false);				
					
					}break;
					
				case CPopup.ePOPUP_BUTTON_RET.BUTTON_RET_NO:
					{
						// NO undoes everything OpenConfirmMsg disabled.
						CloseConfirmMsg();
						
					}break;
				}
			}

			//確率で遊んでくれるよ
			if(!m_bScriptStop && !m_TextWindow.IsVisible() && Random.Range(0, 100) == 0)
			{
				// Random.Range with ints excludes 100, so each idle frame has a 1 in 100 chance of
				// starting a message. This happens only when the script is running and no text
				// window is showing.
				m_ScriptSceneType = (int)eSCR_SCENE_TYPE.eMSG_START;
			}

			// A frame where eMOT_STOP was just set still updates once, even though m_bScriptStop
			// is true.
			if(!m_bScriptStop || m_ScriptSceneType == (int)eSCR_SCENE_TYPE.eMOT_STOP)
			{
				MsgAutoClose();
				// m_fAccelTime is 1 from Start, so script time runs at real time.
				m_fDeltaTime = Time.deltaTime * m_fAccelTime;
				m_ScriptEngine.Update( m_fDeltaTime );

				// 行数を設定
				m_TextWindow.SetMsgCnt( CScriptEngine.eTabUseType.eTAB_USE_LEFT );

				m_TextWindow.Update( m_fDeltaTime );
				m_fAdvTime += m_fDeltaTime;
			}

			//一時停止をしていたら解除する
			m_ScriptSceneType = (int)eSCR_SCENE_TYPE.eNONE;

			// Leaves eSCRIPT for eFADE_IN as soon as any handler has set a target scene ID.
			m_iState = CheckChangeScene();

			break;

		case eSTATE.eNETWORK_START_1:
			// First draw request. The following wait state polls isRequest until it is false.
			GetComponent<CGachaNetwork>().Request( (int)CGachaNetwork.eREQUEST_TYPE.eREQUEST_GACHARU_FIRST );
			m_iState++;

			break;

		case eSTATE.eNETWORK_WAIT_1:
			if (!GetComponent<CGachaNetwork>().isRequest())
			{
				m_iState++;
			}
			break;
		
		case eSTATE.eNETWORK_START_2:
			// The second request is sent only after the first has completed.
			GetComponent<CGachaNetwork>().Request((int)CGachaNetwork.eREQUEST_TYPE.eREQUEST_GACHARU_SECOND);
			m_iState++;

			break;

		case eSTATE.eNETWORK_WAIT_2:
			if (!GetComponent<CGachaNetwork>().isRequest())
			{
				//パーティトラック
				CPartyTrack.PARTYTRACK_TYPE trackType = CPartyTrack.PARTYTRACK_TYPE.WEAR_GACHA;
				// Wear gacha is the default track type. Only the GACHA_ACCE type selects the
				// accessory track.
				if((CGachaInfoSlider.eGACHA_TYPE)m_GachaType == CGachaInfoSlider.eGACHA_TYPE.GACHA_ACCE)
				{
					trackType = CPartyTrack.PARTYTRACK_TYPE.ACCE_GACHA;
				}
				// Exceptions from the tracking call are logged and swallowed, so the scene change
				// below still happens.
				try
				{
					CPartyTrack.SendPartyTrack(trackType);
				}
				catch(System.Exception)
				{
					Debug.LogError("Gacha Party Track Is Failed.");
				}
				
				// Jumps to eCHANGESCENE instead of incrementing, which would reach eFADE_IN.
				m_iState = eSTATE.eCHANGESCENE;
			}

			break;

		case eSTATE.eFADE_IN:
			// Input is blocked again for the fade. The read icon is drawn during the transition.
			CMonoSingleton<CControlMask>.Instance.SetActive( true );
			CMonoSingleton<CFadeManager>.Instance.SetReadIconDraw(true);
			CMonoSingleton<CFadeManager>.Instance.FadeIn( 0.2f, (int)CFade.eFADE_PRIORITY.eFADE_PRIORITY_SCENE );
			m_iState++;
			break;
		case eSTATE.eFADE_IN_WAIT:
			if( CMonoSingleton<CFadeManager>.Instance.IsFade() == false )
			{
				// Resources are released once the screen is fully faded, before any network step
				// or scene change.
				Release();
				//生産演出のときはネットワーク通信があるので
				if(m_iSceneID == 26)
				{
					// Only target ID 26 runs the draw requests. Every other target skips straight
					// to the scene change.
					m_iState = eSTATE.eNETWORK_START_1;
				}
				else
				{
					//ツアーガチャはこっちに流れてくるので、フラグ切り替え
					CMonoSingleton<CParamManager>.Instance.m_GachaParam.m_StoneCrumbFlag = false;

					// Clearing the flag means the next visit plays the normal GachaIn intro
					// instead of the crystal one.
					m_iState = eSTATE.eCHANGESCENE;
				}
			}
			break;

		case eSTATE.eCHANGESCENE:
			// Targets that match none of the branches below pass a null create parameter.
			CSceneBase.CCreateSceneParameter createParam = null;

			//ガチャ選択に戻る
			if(m_iSceneID == 28)
			{
				// Target ID 28 reloads this same scene with the gacha chosen by OnClickBanner.
				createParam                 = new CGachaWait.CGachaWaitCreateParam();
				((CGachaWait.CGachaWaitCreateParam)createParam).m_iMstGachaID = m_GachaMstID;
				((CGachaWait.CGachaWaitCreateParam)createParam).m_iGachaType = m_GachaType;
				((CGachaWait.CGachaWaitCreateParam)createParam).m_iGachaEventFlag = m_GachaEventFlag;
			}
			else if(m_iSceneID == (int)CSceneList.eSCENE.eGACHA)
			{
				createParam                             = new CGachaMain.CGachaMainCreateParam();
				((CGachaMain.CGachaMainCreateParam)createParam).m_bFadeOut = true;
			}
			//生産演出
			else if(m_iSceneID == (int)CSceneList.eSCENE.eGACHA_PRODUCTION)
			{
				// Built after both draw requests have completed. It reads m_EjectWear from the
				// gacha parameters.
				createParam = GetProductionCreateParam();
			}
			//課金
			else if(m_iSceneID == (int)CSceneList.eSCENE.eSHOP)
			{
				createParam = new CShop.CShopCreateParam();
				((CShop.CShopCreateParam)createParam).m_iBackSceneID= (int)CSceneList.eSCENE.eGACHA;

			}

			// Called once. The state then advances to eEND, which does nothing.
			CMonoSingleton<CSceneManager>.Instance.ChangeScene( m_iSceneID, createParam );


			// Moves to eEND so ChangeScene is not called again on later frames.
			m_iState++;

			break;

		case eSTATE.eEND:
			break;
		}
	}

	//スクリプト再生停止
	private void PlayScript(bool a_bPlay)
	{
		// Resuming also sets eMOT_START, and pausing sets eMOT_STOP. Actor motions and lip sync
		// follow through SetActor.
		if (a_bPlay)
		{
			m_ScriptSceneType = (int)eSCR_SCENE_TYPE.eMOT_START;
			m_bScriptStop = false;
			SetActor(false);
		}
		else
		{
			m_ScriptSceneType = (int)eSCR_SCENE_TYPE.eMOT_STOP;
			m_bScriptStop = true;
			SetActor(true);
		}
	}

	//-------------------------------------------------------------------
	//! Json読み込み
	//-------------------------------------------------------------------
	private void LoadJson()
	{
		//読み込みリクエスト
		CMonoSingleton<CTableManager>.Instance.LoadRequest( CTableManager.eTABLE_TYPE.eMST_CHARACTER );


		//情報管理テーブル
		m_LoadHandle[(int)eResourceType.eJSON_MSG]  = CMonoSingleton<CResourceManager>.Instance.Load( (int)CDefine.FILE_CATEGORY.kJSON, (int)CResourcePathManager.FILE_APACK_JSON.gacha_wait_msg );
		// Each handle is stored at its eResourceType index. IsLoadJsonEnd and SetupJson read them
		// back by those indexes.
		m_LoadHandle[(int)eResourceType.eJSON_WAITRESOURCE]	= CMonoSingleton<CResourceManager>.Instance.Load( (int)CDefine.FILE_CATEGORY.kJSON, (int)CResourcePathManager.FILE_APACK_JSON.gacha_wait_resource );
		m_LoadHandle[(int)eResourceType.eJSON_PRODUCTIONRESOURCE]	= CMonoSingleton<CResourceManager>.Instance.Load( (int)CDefine.FILE_CATEGORY.kJSON, (int)CResourcePathManager.FILE_APACK_JSON.gacha_production );
	}

	//Jsonの読み込み待ち
	private bool IsLoadJsonEnd()
	{
		// Returns true only when handles 0 to 2 have finished loading and the table manager no
		// longer reports a load in progress.
		bool ret = true;

		//読み込みハンドルのチェック
		for( int i = 0; i < (int)eResourceType.eJSON_NUM; ++i )
		{
			//ロードが終了していない
			if( CMonoSingleton<CResourceManager>.Instance.IsLoadEnd( m_LoadHandle[i] ) == false )
			{
				ret = false;
				break;
			}
		}

		//テーブル情報チェック
		if( CMonoSingleton<CTableManager>.Instance.isLoad() == true )
		{
			// The character table requested in LoadJson is loaded through CTableManager, not
			// through a handle.
			ret = false;
		}

		return ret;
	}

	//リソースのロード
	private void LoadResource()
	{
		//タイトルテクスチャ
		CGachaWaitResource resource = GetGachaWaitResource(m_GachaMstID, m_ClassID);
		// The lookup needs m_ObjJsonList, so this must run after SetupJson. With no match for the
		// gacha and class, no atlas load is issued.
		if(resource != null)
		{
			int atalsID = resource.AtlasID;
			m_LoadHandle[(int)eResourceType.eTITLE_TEXTURE] = CMonoSingleton<CResourceManager>.Instance.Load( (int)CDefine.FILE_CATEGORY.k2D,  atalsID);
		}
	}

	//リソースの読み込み完了待ち
	private bool IsLoadResourceEnd()
	{
		// The loop runs from index 3 up to eMAX (4), so it checks only the title atlas handle.
		bool ret = true;

		//読み込みハンドルのチェック
		for( int i = (int)eResourceType.eTITLE_TEXTURE; i < (int)eResourceType.eMAX; ++i )
		{
			//ロードが終了していない
			if( CMonoSingleton<CResourceManager>.Instance.IsLoadEnd( m_LoadHandle[i] ) == false )
			{
				ret = false;
				break;
			}
		}

		return ret;
	}

	//--------
	//json読み込み後の初期化
	//--------
	private void SetupJson()
	{
		//メッセージリソースロード
		string sJson = CMonoSingleton<CResourceManager>.Instance.GetTableData( m_LoadHandle[(int)eResourceType.eJSON_MSG] );
		// Each table is the text of a loaded handle, deserialized with JsonFx. The message and
		// wait tables become arrays, and the production table becomes one object.
		m_MsgJsonList = JsonFx.Json.JsonReader.Deserialize<CGachaWaitMsgResource[]>( sJson );

		//オブジェクトリソースロード
		sJson = CMonoSingleton<CResourceManager>.Instance.GetTableData( m_LoadHandle[(int)eResourceType.eJSON_WAITRESOURCE] );
		m_ObjJsonList = JsonFx.Json.JsonReader.Deserialize<CGachaWaitResource[]>( sJson );


		//リソースJson 取得
		sJson = CMonoSingleton<CResourceManager>.Instance.GetTableData( m_LoadHandle[(int)eResourceType.eJSON_PRODUCTIONRESOURCE] );
		m_ProductionJson = JsonFx.Json.JsonReader.Deserialize<CGachaProductionResource>( sJson );
	}

	//--------
	//リソース初期化
	//--------
	private void Setup()
	{
		// Looks up the same entry LoadResource used, and reuses it below for the sprite name.
		CGachaWaitResource targetResource = GetGachaWaitResource(m_GachaMstID, m_ClassID);
		m_sObjJson = JsonFx.Json.JsonWriter.Serialize(targetResource);
		// A no-match case is only logged, and setup continues.
		if(m_sObjJson == string.Empty)
		{
			Debug.LogError("Not Match Target!!:GachaWaitResource Json: gachaID:" + m_GachaMstID + " classID:" + m_ClassID);
		}

		//一緒の衣装を着せるためにここで探しておく
		int charaID = CMonoSingleton<CParamManager>.Instance.m_IdolParam.GetSelectIdolParam().mst_character_id;
		// Finds the selected character in the character table and resolves each wear slot to a
		// model resource ID for the current class.
		foreach( CMstCharacter.CMstCharacterData chara in CMonoSingleton<CTableManager>.Instance.m_MstCharacter.mst_character )
		{
			//n番目のクラスが対象のクラスのとき
			if( chara.id == charaID )
			{
				int resID = 0;

				//CCostumeParam.GetResourceIDからもってくるようにしておく

				//頭
				resID = CMonoSingleton<CParamManager>.Instance.m_CostumeParam.GetResourceID(charaID, chara.mst_wear_id_head, m_ClassID, 1);
				m_iModelResID[0] = resID;

				//上
				resID = CMonoSingleton<CParamManager>.Instance.m_CostumeParam.GetResourceID(charaID, chara.mst_wear_id_upper, m_ClassID, 1);
				m_iModelResID[1] = resID;

				//下
				resID = CMonoSingleton<CParamManager>.Instance.m_CostumeParam.GetResourceID(charaID, chara.mst_wear_id_lower, m_ClassID, 1);
				m_iModelResID[2] = resID;


				//パーツ
				resID = CMonoSingleton<CParamManager>.Instance.m_CostumeParam.GetResourceID(charaID, chara.mst_wear_id_acce1, m_ClassID, 1);
				m_iModelResID[3] = resID;
				resID = CMonoSingleton<CParamManager>.Instance.m_CostumeParam.GetResourceID(charaID, chara.mst_wear_id_acce2, m_ClassID, 1);
				m_iModelResID[4] = resID;


				break;
			}
		}


		//心情に合ったメッセージをもってくる
		m_sMsgJson = string.Empty;
		// The first entry matching both the selected character and the class wins. It also sets
		// the script's word count from that entry's LangID.
		for( int i=0; i<m_MsgJsonList.Length; ++i )
		{
			if (m_MsgJsonList[i].IdoleID == m_CharaID && m_MsgJsonList[i].ClassID == m_ClassID)
			{
				m_sMsgJson = JsonFx.Json.JsonWriter.Serialize(m_MsgJsonList[i]);
				SetWordsNum(m_MsgJsonList[i].LangID);
				break;
			}
		}

		if(m_sMsgJson == string.Empty)
		{
			Debug.LogError("Not Match Target!! GachaMsgResource Json: IdoleID:" + m_CharaID + " ClassID:" + m_ClassID);
		}

		//値の初期化
		m_iTargetIdx = new int[(int)(CCmdTable.eCATEGORY.eMAX-1)];

		//スクリプト設定
		ScriptEngineCreate();



		//バナー作成からやらないとね
		if(CMonoSingleton<CParamManager>.Instance.m_GachaParam.m_GachaListArray != null)
		{
			// Every gacha except the one being shown becomes a banner. The slider is then created
			// starting at 0.
			for(int i = 0; i < CMonoSingleton<CParamManager>.Instance.m_GachaParam.m_GachaListArray.Length; ++i)
			{
				CAsGacha listInfo = CMonoSingleton<CParamManager>.Instance.m_GachaParam.m_GachaListArray[i];
				// Skipping the current gacha means a banner click always targets a different
				// gacha.
				if(m_GachaMstID == listInfo.mst_gacha_id)
				{
					continue;
				}

				CGachaInfoSlider.stBannerParam param;
				param = new CGachaInfoSlider.stBannerParam();

				param.m_mstGachaID		= listInfo.mst_gacha_id;
				param.m_GachaType		= listInfo.gacha_type;
				param.m_GachaEventFlag  = listInfo.event_flag;
				param.m_ResourceID		= listInfo.mini_resource_id;
				param.m_SpriteName      = listInfo.mini_sprite_name;

				m_InfoSlider.SetBannerData(param);
			}

			// Banners are created only when the gacha list exists. IsCreateEnd is polled in
			// SetupWait.
			m_InfoSlider.Create(0);
		}

		//タイトル
		GameObject atlasObj  = CMonoSingleton<CResourceManager>.Instance.GetData( m_LoadHandle[(int)eResourceType.eTITLE_TEXTURE] ) as GameObject;
		// The title sprite and its effect sprite share the loaded atlas and the sprite name from
		// the wait resource.
		if( atlasObj != null && m_TitleUISprite != null)
		{
			UIAtlas atlas = atlasObj.GetComponent<UIAtlas>();
			if( atlas != null )
			{
				m_TitleUISprite.atlas = atlas;
				m_TitleUISprite.spriteName = targetResource.SpriteName;

				m_TitleEffectUISprite.atlas = atlas;
				m_TitleEffectUISprite.spriteName = targetResource.SpriteName;
			}
		}

		//ここにギミック
		m_Animator.speed = 0.0f;

		//スターの数設定
		int stone_num = GetStoneNum();
		// The animator was frozen just above at speed 0. The intro holds on its first frame until
		// StartGachaInUIAnimation sets the speed back to 1.
		m_StarNumLabel.text = stone_num.ToString();
		m_StarShardLabel.text = CMonoSingleton<CParamManager>.Instance.m_GachaParam.m_GachaItem.stone_crumb_num.ToString();

		int pre_stone_num = GetPreStoneNum();
		// The preview count shows the stones left after one draw. For example, 50 stones with a
		// cost of 30 displays 20.
		pre_stone_num -= GetNeedStoneNum();
		m_StarPreNumLabel.text = pre_stone_num.ToString();
		m_StarPreShardLabel.text = CMonoSingleton<CParamManager>.Instance.m_GachaParam.m_PreGachaItem.stone_crumb_num.ToString();

		//GachaIn : ガチャやる
		//GachaCrystalIn : クリスタルガチャやる
		if(CMonoSingleton<CParamManager>.Instance.m_GachaParam.m_StoneCrumbFlag)
		{
			// The crystal intro keeps input blocked after StartGachaInUIAnimation. ActCrystal
			// releases it when the animator reaches GachaInWait.
			m_Animator.Play("GachaCrystalIn", 0, 0.0f);
		}
		else
		{
			m_Animator.Play("GachaIn", 0, 0.0f);
		}

		//チケットリストの情報設定
		if(m_TicketSumLabel != null)
		{
			// The sum counts all tickets for this gacha, including types with too few to use.
			int iTicketSum = GetTicketSum();
			m_TicketSumLabel.text = iTicketSum.ToString();
		}

		//ボーナスオブジェクト切り替え
		if(m_BonusObj != null)
		{
			m_BonusObj.SetActive(CMonoSingleton<CParamManager>.Instance.m_GachaParam.m_bBonus);
		}

		//リスト作成
		CAsGacha gachaInfo = CMonoSingleton<CParamManager>.Instance.m_GachaParam.GetGachaInfo( m_GachaMstID );
		if (gachaInfo != null && gachaInfo.gacha_ticket_list != null)
		{
			foreach (CAsGachaTicket ticketInfo in gachaInfo.gacha_ticket_list)
			{
				// Only ticket types with enough tickets for one draw get a row in the list.
				if (ticketInfo.ticket_num >= ticketInfo.use_num)
				{
					CreateTicketList(ticketInfo.usr_ticket_id);
				}
			}
		}

		// Rows are created under the grid before Reposition lays them out.
		UIGrid tiketListGrid = m_TicketListGrid.GetComponent<UIGrid>();
		tiketListGrid.Reposition();

		//ボタンの色切り替え
		if(!EnoughTickets() && m_Ticketbutton != null)
		{
			// When no ticket type can be used, the button is greyed and its collider disabled.
			// SetTicketButtonActive later leaves it that way.
			UISprite buttonUISpr = m_Ticketbutton.GetComponent<UISprite>();
			buttonUISpr.spriteName = "tex_04gach_st_usebtn_02";

			BoxCollider2D btnCol = m_Ticketbutton.GetComponent<BoxCollider2D>();
			
			if(btnCol != null)
			{
				btnCol.enabled = false;
			}
		}
	}

	//ガチャ情報を探してあげるよ
	private CGachaWaitResource GetGachaWaitResource(int a_id, int a_class)
	{
		//情報取ってくるの面倒なのでガチャIDがgachaテーブルのガチャIDである前提
		CGachaWaitResource ret = null;
		// Linear search for the first entry with the given gacha and class IDs. Returns null when
		// none match.
		for( int i=0; i<m_ObjJsonList.Length; ++i )
		{
			if( m_ObjJsonList[i].GachaID == a_id && m_ObjJsonList[i].ClassID == a_class)
			{
				ret = m_ObjJsonList[i];
				break;
			}
		}

		return ret;
	}

	//--------
	//初期化の終了待ち
	//--------
	private bool SetupWait()
	{
		// True only when the base class Load() and the banner slider creation have both finished.
		bool ret = false;

		if(Load() && m_InfoSlider.IsCreateEnd())
		{
			ret = true;
		}

		return ret;
	}

	//--------------------------------------------------------------------
	//! スクリプトエンジンの作成
	//--------------------------------------------------------------------
	private void ScriptEngineCreate()
	{
		TextWindowCreate();

		//スクリプトエンジン作成
		CScriptEngine.stEngineCreateParam param = new CScriptEngine.stEngineCreateParam();

		// Buffer and variable limits for the engine.
		param.m_iBuffMax       = 2;
		param.m_iFloatVarMax   = 10;
		param.m_iIntVarMax     = 20;
		param.m_iStringVarMax  = 10;

		param.m_TextWindow = m_TextWindow;
		param.m_CmdTable = new CCmdTable();
		param.m_ScriptParam = new CScriptParam();
		// Gives the script parameters a reference to this scene.
		param.m_ScriptParam.m_ADV = this;

		CCmdTable cmd_table = param.m_CmdTable as CCmdTable;
		cmd_table.Create();

		m_ScriptEngine = new CScriptEngine();
		m_ScriptEngine.Create( param );
	}

	//-------------------------------------------------------------------
	// メッセージの自動切り替え処理
	//-------------------------------------------------------------------
	public void MsgAutoClose()
	{
		// Counts time after the text animation ends. After 1 second it allows auto-advance only if
		// other engine processes are done, no script voice handle is playing, and no script actor
		// is playing a voice.
		bool bAutoClose = false;

		//アニメーションが終わっていたら1秒後にウィンドウ切り換え
		if( m_TextWindow.GetAnimEnd() == true )
		{
			m_fAutoTime += m_fDeltaTime;

			// m_fAutoTime keeps accumulating while a check fails, so the window advances on the
			// first frame after 1 second when every check passes.
			if( m_fAutoTime >= 1.0f )
			{
				//1秒たったら切り替えチェックに入る
				bAutoClose = true;

				//他の処理が終わっていない(演出、ロード等)
				if( m_ScriptEngine.GetOtherProcessEnd() == false )
				{
					// Other engine processing that is not finished blocks the auto close.
					bAutoClose = false;
				}

				CScriptParam param = m_ScriptEngine.GetScriptParam();
				if( param != null )
				{
					//ボイス再生中
					if( bAutoClose == true )
					{
						// Handles of -1 are skipped. Only playing voice handles block the advance.
						for( int j=0; j<param.m_SoundParam[(int)CScriptParam.ePARAM_TYPE.eVOICE].Length; ++j )
						{
							int hdl = param.m_SoundParam[(int)CScriptParam.ePARAM_TYPE.eVOICE][j].m_iHandle;
							if( hdl != -1 )
							{
								if( CMonoSingleton<CSoundManager>.Instance.IsPlaying( CSoundManager.eSoundType.eST_VOICE, hdl ) == true )
								{
									bAutoClose = false;
									break;
								}
							}
						}
					}

					//キャラボイス
					if( bAutoClose == true )
					{
						// Each actor handle is looked up and cast to CCharacter. Non-characters
						// and missing actors do not block.
						for( int a=0; a<param.m_ActorParam[(int)CScriptParam.ePARAM_TYPE.eACTOR].Length; ++a )
						{
							int hdl = param.m_ActorParam[(int)CScriptParam.ePARAM_TYPE.eACTOR][a].m_iHandle;
							CCharacter chara = CMonoSingleton<CActorManager>.Instance.GetActor( hdl ) as CCharacter;
							if( chara != null && chara.IsPlayingVoice() == true )
							{
								bAutoClose = false;
								break;
							}
						}
					}
				}
			}
		}

		//チェック通過
		if( bAutoClose == true )
		{
			//まだウィンドウが切り替わっていない
			if( m_TextWindow.GetAnimEnd() == false )
			{
				//外部から強制切り替え
				m_TextWindow.SetForcedAnimEndFlag( true );
			}
			else
			{
				// The timer restarts for the next message.
				m_fAutoTime = 0.0f;

				//キー待ちだったらキーを押したことにする
				if( m_TextWindow.KeyWaitFlag == true )
				{
					// Clearing the key-wait flag acts as a simulated key press, letting the script
					// continue.
					m_TextWindow.KeyWaitFlag = false;
					m_TextWindow.SetForcedAnimEndFlag( false );
				}
			}
		}
	}

	//アクター止めたり再開する
	private void SetActor( bool a_bStop )
	{
		//アクターモーション一時停止
		CScriptParam param = m_ScriptEngine.GetScriptParam();
		// Walks every actor group and slot in the script parameters, skipping -1 handles. It stops
		// or plays motions and pauses lip sync only for actors that have a motion.
		for( int i=0; i<param.m_ActorParam.Length; ++i )
		{
			for( int j=0; j<param.m_ActorParam[i].Length; ++j )
			{
				if( param.m_ActorParam[i][j].m_iHandle != -1 )
				{
					CActorBase actor = CMonoSingleton<CActorManager>.Instance.GetActor( param.m_ActorParam[i][j].m_iHandle );
					if( actor != null )
					{
						CMotion motion = actor.GetMotion();
						if( motion != null )
						{
							if (a_bStop)
							{
								motion.StopMotion();
							}
							else
							{
								motion.PlayMotion();
							}

							//リップシンク 一時停止
							CCharacter chara = actor as CCharacter;
							if( chara != null )
							{
								chara.PauseLip( a_bStop );
							}
						}
					}
				}
			}
		}
	}
	//-------------------------------------------------------------------
	//! 戻るボタン処理
	//-------------------------------------------------------------------
	public void OnClickBack()
	{
		//操作禁止時は反応しない
		if( m_iState != eSTATE.eSCRIPT ||
			m_bPopupOpen == true)
		{
			// Back is ignored outside eSCRIPT or while the popup is open.
			return;
		}

		// Setting a target is enough. CheckChangeScene starts the fade on the next eSCRIPT tick.
		m_iSceneID = (int)CSceneList.eSCENE.eGACHA;
	}

	//-------------------------------------------------------------------
	//! バナークリック
	//-------------------------------------------------------------------
	public void OnClickBanner(int a_mstID, int a_type, int a_eventFlag)
	{
		//操作禁止時は反応しない
		if( m_iState != eSTATE.eSCRIPT ||
			m_bPopupOpen == true)
		{
			return;
		}

		// Target 28 reloads this scene. The new gacha fields below feed its create parameter in
		// eCHANGESCENE.
		m_iSceneID = 28;



		m_GachaMstID = a_mstID;
		m_GachaType = a_type;
		m_GachaEventFlag = a_eventFlag;
	}

	//画面遷移入れるかどうか
	private eSTATE CheckChangeScene()
	{
		// Returns the current state when no target is set (-1), and eFADE_IN otherwise.
		eSTATE ret = m_iState;
		if (m_iSceneID != -1)
		{
			ret = eSTATE.eFADE_IN;
		}
		return ret;
	}

	//すくりーんまわりのこと
	public void OnClickScreenCollision()
	{
		// Unlike Back and banner clicks, this handler does not check the popup flag.
		if( m_iState != eSTATE.eSCRIPT )
		{
			return;
		}

		//チケットリストを開いていたら閉じる
		//開いていないならガチャやるの？
		if(m_bTicketListOpen)
		{
			CloseTicketList();
		}
		else
		{
			OpenConfirmMsg();
		}
	}

	//なんか色々
	public void OnClickTicketButton()
	{
		if( m_iState != eSTATE.eSCRIPT )
		{
			return;
		}

		if(m_bTicketListOpen)
		{
			CloseTicketList();
		}
		else
		{
			OpenTicketList();
		}
	}

	//チケットほげ
	public void OnClickTicketListButton(GameObject a_obj)
	{
		if( m_iState != eSTATE.eSCRIPT )
		{
			return;
		}

		if(a_obj != null)
		{
			string name = a_obj.name;
			// Row names are set to the ticket ID in CreateTicketList, so parsing the name recovers
			// that ID.
			m_GachaTicketID = int.Parse(name);

			//ガチャやるの？
			OpenConfirmMsg(true);
		}
	}

	//とじるボタン
	private void SetBackButtonActive(bool a_bActive)
	{
		// Only the collider is toggled, so the button stays visible but stops receiving clicks.
		BoxCollider2D closeButton = m_Backbutton.GetComponent<BoxCollider2D>();
		if(closeButton != null)
		{
			closeButton.enabled = a_bActive;
		}
	}

	//チケットボタン
	private void SetTicketButtonActive(bool a_bActive)
	{
		// When no ticket type is usable, the collider is left disabled as Setup set it.
		if(EnoughTickets() == true)
		{
			BoxCollider2D buttonCol = m_Ticketbutton.GetComponent<BoxCollider2D>();
			if(buttonCol != null)
			{
				buttonCol.enabled = a_bActive;
			}
		}
	}

	//リストのほげ
	private void SetTicketListButtonActive(bool a_bActive)
	{
		// Toggles the collider of every row under the grid.
		foreach (Transform child in m_TicketListGrid.transform) 
		{
			BoxCollider2D btnCol = child.gameObject.GetComponent<BoxCollider2D>();
			
			if(btnCol != null)
			{
				btnCol.enabled = a_bActive;
			}
		}
	}

	//ガチャ確認メッセージ
	private void OpenConfirmMsg(bool a_bUseTicket = false)
	{
		// The use type and the stone check are fixed here, before the popup text is built from
		// them.
		m_bUseTicket = a_bUseTicket;
		m_bShortageStone = (EnoughStone() == false);

		// The popup text must be built after the two flags above, since GetPopupText reads both.
		m_Popup.Create(GetPopupText(), CPopup.ePOPUP_TYPE.ePOPUP_TYPE_YESNO);
		OpenPopup(true);

		//操作止める
		PlayScript(false);

		//カメラが写る設定にはしないのでスライダー止める
		m_InfoSlider.SetClickActive(false);
		//戻るボタン動かない
		SetBackButtonActive(false);
		//チケットボタン動かない
		SetTicketButtonActive(false);
		//チケットリスト動かない
		SetTicketListButtonActive(false);
	}

	//確認メッセージ終了
	private void CloseConfirmMsg()
	{
		// Reverses every step of OpenConfirmMsg.
		OpenPopup(false);

		PlayScript(true);
		m_InfoSlider.SetClickActive(true);
		SetBackButtonActive(true);
		SetTicketButtonActive(true);
		SetTicketListButtonActive(true);
	}

	//確認演出呼び出し
	private void OpenPopup(bool a_bOpen)
	{
		// The flag follows the open or close animation request.
		m_Popup.PlayViewAnimation(a_bOpen);
		m_bPopupOpen = a_bOpen;
	}

	//表示するテキストを取得
	private string GetPopupText()
	{
		string text = string.Empty;
		int uesType = GetUseType();

		switch(uesType)
		{
		case (int)eUseType.eTICKET:
			{
				// Ticket text is the ticket name, the needed count, msg 1_2[0], msg 2, msg 3[0],
				// the held count and msg 4[0]. The empty text in the middle adds nothing.
				text = GetTicketName(m_GachaTicketID) + text + GetNeedTicketNum(m_GachaTicketID).ToString() + c_sPopupMsg1_2[uesType] 
				+ c_sPopupMsg2 + c_sPopupMsg3[uesType] + GetTicketNum(m_GachaTicketID).ToString() + c_sPopupMsg4[uesType];
			}break;

		case (int)eUseType.eSTONE:
			{
				if(m_bShortageStone)
				{
					// A shortage replaces the whole message with the purchase prompt. OK then
					// leads to the shop target.
					text = c_shortageStoneMsg;
				}
				else
				{
					text = c_sPopupMsg1[uesType] + GetNeedStoneNum().ToString() + c_sPopupMsg1_2[uesType] 
					+ c_sPopupMsg2 + c_sPopupMsg3[uesType] + GetStoneNum().ToString() + c_sPopupMsg4[uesType];
				}
			}break;

		case (int)eUseType.eBONUS:
			{
				// Bonus text has no counts, only the bonus prefix and the common question.
				text = c_sPopupMsg1[uesType] + c_sPopupMsg2;
			}break;
		}

		return text;
	}

	//チケットリスト
	private void OpenTicketList()
	{
		// Plays sound-effect cue 8 and 12 on open. Close uses 8 and 13.
		CMonoSingleton<CSoundManager>.Instance.Play( CSoundManager.eSoundType.eST_SE, 8, 12, false, 0, false, 0 );

		m_bTicketListOpen = true;
		if(m_TicketListAnimator != null)
		{
			m_TicketListAnimator.Play("GachaWaitTicketListIn");
		}

	}

	private void CloseTicketList()
	{
		CMonoSingleton<CSoundManager>.Instance.Play( CSoundManager.eSoundType.eST_SE, 8, 13, false, 0, false, 0 );


		m_bTicketListOpen = false;
		if(m_TicketListAnimator != null)
		{
			m_TicketListAnimator.Play("GachaWaitTicketListOut");
		}
	}

	//つかう効果を取得
	private int GetUseType()
	{
		// Precedence is ticket, then bonus, then stone. A ticket chosen from the list overrides an
		// active bonus.
		int number = (int)eUseType.eSTONE;
		if(m_bUseTicket)
		{
			number = (int)eUseType.eTICKET;
		}
		else if(CMonoSingleton<CParamManager>.Instance.m_GachaParam.m_bBonus)
		{
			number = (int)eUseType.eBONUS;
		}

		return number;
	}

	//スターの数をとってくる
	private int GetStoneNum()
	{
		// Free and paid stones are added together for both display and the enough-stone check.
		return CMonoSingleton<CParamManager>.Instance.m_GachaParam.m_GachaItem.free_stone_num + CMonoSingleton<CParamManager>.Instance.m_GachaParam.m_GachaItem.stone_num;
	}

	//現在の
	private int GetPreStoneNum()
	{
		// Same sum, taken from the pre-draw item set. Setup subtracts one draw cost from it for
		// the preview label.
		return CMonoSingleton<CParamManager>.Instance.m_GachaParam.m_PreGachaItem.free_stone_num + CMonoSingleton<CParamManager>.Instance.m_GachaParam.m_PreGachaItem.stone_num;
	}

	//節約した場合どのくらい減らすか
	//金のスターに合わせてつかうので（銀のスターとか）
	private int GetNeedStoneNum()
	{
		int ret = 0;
		CAsGacha gachaInfo = CMonoSingleton<CParamManager>.Instance.m_GachaParam.GetGachaInfo( m_GachaMstID);
		if(gachaInfo != null)
		{
			// The cost is 0 when the gacha is not found, so EnoughStone is then true for any
			// non-negative count.
			ret = gachaInfo.use_stone_num;
		}

		return ret;
	}

	//スターが足りているかを判定する
	private bool EnoughStone()
	{
		// Equal counts are enough. For example, 30 stones against a cost of 30 passes.
		return GetStoneNum() >= GetNeedStoneNum();
	}

	//チケットの全部の数。
	private int GetTicketSum()
	{
		// Adds ticket_num over every ticket type of this gacha, whether or not it meets use_num.
		int ret = 0;
		CAsGacha gachaInfo = CMonoSingleton<CParamManager>.Instance.m_GachaParam.GetGachaInfo( m_GachaMstID);
		if(gachaInfo != null && gachaInfo.gacha_ticket_list != null)
		{
			foreach(CAsGachaTicket ticketInfo in gachaInfo.gacha_ticket_list)
			{
				ret += ticketInfo.ticket_num;
			}
		}

		return ret;
	}

	//チケットに必要な(Mstから)
	private int GetNeedTicketNum(int a_ticketID)
	{
		// Defaults to 1 when the ticket is not found for this gacha.
		int ret = 1;
		CAsGachaTicket ticketInfo = CMonoSingleton<CParamManager>.Instance.m_GachaParam.GetGachaTicketInfo( m_GachaMstID, a_ticketID);
		if(ticketInfo != null)
		{
			ret = ticketInfo.use_num;
		}

		return ret;
	}


	//チケット名
	private string GetTicketName(int a_ticketID)
	{
		// Empty name and, below, a count of 0 are the fallbacks for an unknown ticket.
		string ret = string.Empty;
		CAsGachaTicket ticketInfo = CMonoSingleton<CParamManager>.Instance.m_GachaParam.GetGachaTicketInfo( m_GachaMstID, a_ticketID);
		if(ticketInfo != null)
		{
			ret = ticketInfo.name;
		}

		return ret;
	}


	//その場にあるチケットの情報ね
	private int GetTicketNum(int a_ticketID)
	{
		int ret = 0;
		CAsGachaTicket ticketInfo = CMonoSingleton<CParamManager>.Instance.m_GachaParam.GetGachaTicketInfo( m_GachaMstID, a_ticketID);
		if(ticketInfo != null)
		{
			ret = ticketInfo.ticket_num;
		}

		return ret;
	}

	//いまのチケットで大丈夫かしらん？
	private bool EnoughTickets()
	{
		// True when at least one ticket type has ticket_num at or above use_num, the same test
		// Setup uses to add list rows.
		bool ret = false;
		CAsGacha gachaInfo = CMonoSingleton<CParamManager>.Instance.m_GachaParam.GetGachaInfo( m_GachaMstID );
		if(gachaInfo != null && gachaInfo.gacha_ticket_list != null)
		{
			foreach(CAsGachaTicket ticketInfo in gachaInfo.gacha_ticket_list)
			{
				if(ticketInfo.ticket_num >= ticketInfo.use_num)
				{
					ret = true;
					break;
				}
			}
		}

		return ret;         
	}

	//Listに情報を交通
	private void CreateTicketList(int a_ticketID)
	{
		// Clones the template row under the grid and resets its local transform, so it takes the
		// grid's layout.
		GameObject obj = (GameObject)Instantiate(m_TicketListOriginalList);
		obj.SetActive(true);
		obj.transform.parent        = m_TicketListGrid.transform;
		obj.transform.localPosition = Vector3.zero;
		obj.transform.localScale    = Vector3.one;
		obj.transform.localRotation = Quaternion.identity;

		//Name
		GameObject nameObj = obj.FindDeep("Name");
		if(nameObj != null)
		{
			UILabel nameLabel = nameObj.GetComponent<UILabel>();
			if(nameLabel != null)
			{
				nameLabel.text = GetTicketName(a_ticketID);
			}
		}

		//Num
		GameObject numObj = obj.FindDeep("Num");
		if(numObj != null)
		{
			UILabel numLabel = numObj.GetComponent<UILabel>();
			if(numLabel != null)
			{
				numLabel.text = GetTicketNum(a_ticketID).ToString() + "枚";
			}
		}

		// The name is what OnClickTicketListButton parses back into m_GachaTicketID.
		obj.name = a_ticketID.ToString();
	}

	/// <summary>
	/// Builds the production scene parameters from the drawn wear and a series of rolls against the
	/// probability table for its rarity. Each roll is a 0 to 99 value compared with a threshold.
	/// </summary>
	private CGachaProduction.CGachaProductionCreateParam GetProductionCreateParam()
	{
		//生成パラメタ作成
		CGachaProduction.CGachaProductionCreateParam param = new CGachaProduction.CGachaProductionCreateParam();

		//今選んだ服の情報
		param.m_info.m_CharacterID    = m_CharaID;
		param.m_info.m_ClassID        = m_ClassID;
		param.m_info.m_CostumeID      = CMonoSingleton<CParamManager>.Instance.m_GachaParam.m_EjectWear.mst_wear_id;
		param.m_info.m_GachaType	  = m_GachaType;
		param.m_info.m_isEventGacha	  = m_GachaEventFlag;

		//確率
		int iRarity = CMonoSingleton<CParamManager>.Instance.m_GachaParam.m_EjectWear.mst_wear_rarity_id;

		// Freeze is rolled first with the table for the wear's rarity. When it hits, every later
		// roll uses the table for -1.
		CGachaProductionResource.CGachaProbabilityDataList data = m_ProductionJson.GetProbabilityDataList(iRarity);
		//フリーズ演出では自由度が上がるので、別途、反映させる
		param.m_info.m_isFreeze = ( GetRandom() < data.Freeze );
		if( param.m_info.m_isFreeze )
		{
			data = m_ProductionJson.GetProbabilityDataList(-1);
		}

		//お宝
		int iBigBoxRarity = 0;
		// One roll decides the big box value, 0 or 1.
		if(GetRandom() < data.BigBox)
		{
			iBigBoxRarity = 1;
		}
		param.m_info.m_PresentBoxExpectValue = iBigBoxRarity;

		//ボックス
		int iBoxRarity = (int)CGachaProduction.eBoxType.eBOX_IRON;
		// The box climbs from iron one step per hit. BoxUp2 is only rolled after BoxUp1 hits, so
		// at most two steps are added.
		if(GetRandom() < data.BoxUp1)
		{
			iBoxRarity++;
			if(GetRandom() < data.BoxUp2)
			{
				iBoxRarity++;
			}
		}
		// Clamped to the wear's rarity. For example, rarity 1 with two box-up hits still stores 1.
		param.m_info.m_PresentBoxRarity = CheckRarity(iBoxRarity);

		//幕
		int iCurtainTmp = iBoxRarity;
		// The curtain array is sized by eCURTAIN_MAX. Only left, center and right are written
		// below.
		param.m_info.m_CurtainRarity = new int[(int)CGachaProduction.eCurtainType.eCURTAIN_MAX];
		if(GetRandom() < data.CurtainUp1)
		{
			iCurtainTmp++;

		}
		// Curtain ups build on each other from the unclamped box value. If the box value is b and
		// the first and third rolls hit, the curtains are b+1, b+1 and b+2, each clamped.
		param.m_info.m_CurtainRarity[(int)CGachaProduction.eCurtainType.eLEFT] = CheckRarity(iCurtainTmp);


		if(GetRandom() < data.CurtainUp2)
		{
			iCurtainTmp++;

		}
		param.m_info.m_CurtainRarity[(int)CGachaProduction.eCurtainType.eCENTER] = CheckRarity(iCurtainTmp);

		if(GetRandom() < data.CurtainUp3)
		{
			iCurtainTmp++;

		}
		param.m_info.m_CurtainRarity[(int)CGachaProduction.eCurtainType.eRIGHT] = CheckRarity(iCurtainTmp);

		//お宝ボックスはボックスと同じになるのでここで。
		param.m_info.m_PresentBoxEffectRarity = param.m_info.m_PresentBoxRarity;

		// The heart effect is an independent roll against the same table.
		param.m_info.m_isHeartEffect = (GetRandom() < data.Heart);

		// Set when the drawn wear's place equals ePREBOX.
		param.m_info.m_isStorageOver =
			(CMonoSingleton<CParamManager>.Instance.m_GachaParam.m_EjectWear.place == (int)ePLACE_TYPE.ePREBOX);

		return param;
	}

	//0~99のランダム
	private float GetRandom()
	{
		// The float form of Random.Range includes both ends, so values run from 0 to 99 inclusive.
		float rand = Random.Range(0.0f, 99.0f);
		return rand;
	}

	//レア度設定
	private int CheckRarity(int a_Rarity)
	{
		// Caps a value at the drawn wear's rarity ID. Values below it, including 0, pass
		// unchanged.
		int iRarity = a_Rarity;

		//武器の最大値に合わせる
		if(iRarity > CMonoSingleton<CParamManager>.Instance.m_GachaParam.m_EjectWear.mst_wear_rarity_id)
		{
			iRarity = CMonoSingleton<CParamManager>.Instance.m_GachaParam.m_EjectWear.mst_wear_rarity_id;
		}
		//最小値は0でなので下限はなし。

		return iRarity;
	}


	/// <summary>
	/// Restarts the intro animation frozen by Setup. For the normal intro it also unblocks input.
	/// The crystal intro keeps input blocked until ActCrystal sees GachaInWait.
	/// </summary>
	public void StartGachaInUIAnimation()
	{
		//ガチャやるよーーー！
		m_Animator.speed = 1.0f;
		//クリスタルガチャの場合は止まらない
		if(CMonoSingleton<CParamManager>.Instance.m_GachaParam.m_StoneCrumbFlag == false)
		{
			CMonoSingleton<CControlMask>.Instance.SetActive( false );
		}
	}

	//ガチャ前演出
	private int m_iActCrystalState = 0;
	/// <summary>
	/// Runs every eSCRIPT frame, but does nothing unless the crystal flag is set.
	/// m_iActCrystalState moves from 0 to 1 once and stays there.
	/// </summary>
	private void ActCrystal()
	{
		//クリスタルガチャじゃないなら無視する。
		if(CMonoSingleton<CParamManager>.Instance.m_GachaParam.m_StoneCrumbFlag == false)return;

		// Reads the current state of animator layer 0.
		AnimatorStateInfo animInfo = m_Animator.GetCurrentAnimatorStateInfo (0);

		switch(m_iActCrystalState )
		{
		case 0:
			// Input is released the first time the animator is in GachaInWait, and never again,
			// because the state stays at 1.
			if(animInfo.IsName("GachaInWait") == true)
			{
				CMonoSingleton<CControlMask>.Instance.SetActive( false );
				m_iActCrystalState++;
			}
			break;

		case 1:
			break;
		}
	}
}
