/*
 * Runs the challenge screen as a per-frame state machine. Update steps through ePROG: it fetches
 * the challenge list through CChallengeNetwork, loads the reward icon atlases and the config
 * table, then plays the intro animations and tutorial before settling in eUPDATE. From there the
 * player switches between a main menu of categories and a filtered, sorted list. Clicking a
 * complete, unclaimed row runs the claim requests, rebuilds both views and shows a reward popup.
 * Sort choices live in CPopupSort and are restored from and saved to user save data; leaving the
 * screen waits on exit animations, saves, frees the atlases and changes scene.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CChallenge : CSceneBase {

	/// <summary>
	/// Default claim popup text; {0,3} and {1,3} right-align the present count and the config
	/// maximum to three characters, so 12 and "100" print as " 12/100".
	/// </summary>
	private const string kPOPUP_TEXT = "報酬をプレゼントボックスに送りました！\n\n※プレゼントボックスが\nいっぱいになった場合、\n古いアイテムから削除されます。\n({0,3}/{1,3})";
	/// <summary>
	/// {0} receives the idol name that FuncPopup looks up from the reward's obj_id.
	/// </summary>
	private const string kPOPUP_TEXT_CLASS = "{0}の\n新しいクラスが解放されました！\n\nアイドルステータス→アイドルセレクトを\nチェックしてみましょう！";
	private const string kPOPUP_TEXT_SONG = "チャレンジの報酬として\n新しい『ライブ楽曲』を獲得しました！";
	private const string kPOPUP_TEXT_NICKNAME = "チャレンジの報酬として\n新しい『通り名』を獲得しました！";

	// メニュー.
	public CWindowBaseExtension m_Main;
	public CWindowBaseExtension m_List;

	// ポップアップ.
	public CPopup m_Popup;
	public CPopupSort m_PopupSort;

	// 表示物.
	public UILabel m_LabelType;
	public UILabel m_LabelFilter;
	public UILabel m_LabelStatus;
	public UILabel m_LabelSort;
	public UIGrid m_MainGrid;
	public GameObject m_MainItemNormal;
	public GameObject m_MainItemDaily;
	public GameObject m_MainItemWeekly;
	public GameObject m_MainItemSpecial;
	public UIScrollView m_ListView;
	public UIGrid m_ListGrid;
	public GameObject m_ListItem;

	// 操作停止.
	public GameObject m_CtrlStop;

	// 内部変数.
	private CChallengeSort m_ChallengeSort = new CChallengeSort();
	/// <summary>
	/// Rows instantiated by CreateListMenu; every one is destroyed and the list cleared before a
	/// rebuild.
	/// </summary>
	private List<GameObject> m_ListObj = new List<GameObject>();

	// サーバーから受け取ったチャレンジ情報.
	private List<CAsGetChallengeList> m_ChallengeList = new List<CAsGetChallengeList>();
	/// <summary>
	/// Parallel with m_ThumAtlasNum: entry j is the atlas loaded for resource id m_ThumAtlasNum[j],
	/// which is how CreateListMenu finds a reward icon's atlas.
	/// </summary>
	private List<UIAtlas> m_ThumAtlas = new List<UIAtlas>();
	/// <summary>
	/// Distinct nonzero reward_resource_id values collected by LoadIcon, in first-seen order.
	/// </summary>
	private List<int> m_ThumAtlasNum = new List<int>();
	/// <summary>
	/// Index of the atlas LoadIcon is currently loading.
	/// </summary>
	private int m_iThumLoadOffset = 0;

	// 通信処理進行用変数
	private List<int> m_iThumLoadID = new List<int>();

	// 処理進行用
	private int[] m_iLoadID = new int[1];
	/// <summary>
	/// Declaration order matters: Update advances with m_Progress++, so startup runs eINIT through
	/// eTUTORIAL_WAIT in this order and lands on eUPDATE; eRECEIVE and ePOPUP are only entered by
	/// assignment.
	/// </summary>
	private enum ePROG {
		eINIT,

		eSTART_NETWORK,                    // ネットワークへ通信中.

		eSTART,
		eSTART_WAIT,
		eTUTORIAL,       // チュートリアル.
		eTUTORIAL_WAIT,       // チュートリアル.

		eUPDATE,
		eCHANGE_SCENE,

		ePOPUP,
		eRECEIVE,            // 報酬受取中.

		eMAX,
	}
	private ePROG m_Progress = ePROG.eINIT;

	/// <summary>
	/// Step inside the current phase's helper; Update resets it to 0 whenever the phase changes
	/// during a frame.
	/// </summary>
	private int m_iSubProgress = 0;

	/// <summary>
	/// LoadIcon's own step, kept apart from m_iSubProgress because LoadIcon runs inside step 1 of
	/// FuncStartNetwork.
	/// </summary>
	private int m_iLoadProgress = 0;

	// 遷移用
	private int m_iNextSceneID = -1;

	/// <summary>
	/// usr_challenge_id of the last clicked row, read from the row object's name; FuncReceive sends
	/// it and FuncPopup looks up its reward.
	/// </summary>
	private string m_SelectID = "0";

	/// <summary>
	/// eMENU_KIND value of the chosen category, compared with challenge_type when building rows; 0
	/// until a menu button is clicked.
	/// </summary>
	private int m_iSelectCategory = 0;

	/// <summary>
	/// True while the main menu is showing; SceneChange flips it only after its transition
	/// finishes.
	/// </summary>
	private bool m_bMain = true;

	/// <summary>
	/// Values 1 to 4 are compared directly with the server's challenge_type and also index
	/// kMENU_NAME.
	/// </summary>
	private enum eMENU_KIND {
		eNONE = 0,
		eKIND_START = 1,

		eNORMAL = eKIND_START,
		eDAILY,
		eWEEKLY,
		eSPECIAL,

		eMAX,
	}

	// メニュー名.
	private string[] kMENU_NAME = new string[(int)eMENU_KIND.eMAX] {
		string.Empty,
		"Normal",
		"Daily",
		"Weekly",
		"Special",
	};

	// テーブル.
	private enum eTABLE {
		/// <summary>
		/// Index into m_iLoadID.
		/// </summary>
		eMST_CONFIG = 0,		// ユーザーコンフィグ情報.

		eMAX
	}

	// 設定情報.
	private CMstConfig m_MstConfig = null;

	/// <summary>
	/// Resets the state, restores saved sort choices into the popup and turns on the control mask,
	/// which stays on until the tutorial phase ends.
	/// </summary>
	void Start() {
		m_Progress = ePROG.eINIT;
		m_iSubProgress = 0;
		m_iLoadProgress = 0;

		m_iNextSceneID = -1;

		m_SelectID = "0";
		m_iSelectCategory = 0;

		m_bMain = true;

		SetupSort();

		CMonoSingleton<CControlMask>.Instance.SetActive(true);
	}

	/**
	 * ソート項目の設定.
	 */
	private void SetupSort() {
		// ポップアップソート情報の項目を設定( ソートクラスの情報から ).
		CPopupSort.PopupInitParam[] initParam = m_ChallengeSort.SetUpSort();

		// 前回のをロード.
		{
			// セーブデータのロード.
			CMonoSingleton<CSaveDataManager>.Instance.Load<CUserParameter>( CSaveDataManager.eDATA_TYPE.eUSER_DATA );
			// The saved array holds one option index per sort category, in eSORT_CATEGORY order.
			CUserParameter userData = CMonoSingleton<CSaveDataManager>.Instance.GetData<CUserParameter>( CSaveDataManager.eDATA_TYPE.eUSER_DATA );

			// セーブデータから復帰.
			for( int i = 0; i < (int)CChallengeSort.eSORT_CATEGORY.eMAX; i++ ) {
				initParam[ i ].m_DefaultIndex = userData.challengeSort[ i ];
			}
		}

		// セットアップ.
		List<EventDelegate> cbList = new List<EventDelegate>();
		// CallPopupSortDone runs when the player confirms the sort popup.
		cbList.Add( new EventDelegate( CallPopupSortDone ) );
		m_PopupSort.Entry( initParam, cbList );
		m_PopupSort.Apply();

		// ポップアップソートにあわせて表示更新.
		m_LabelFilter.text = m_PopupSort.GetPopupSortListName( (int)CChallengeSort.eSORT_CATEGORY.eFILTER );
		m_LabelStatus.text = m_PopupSort.GetPopupSortListName( (int)CChallengeSort.eSORT_CATEGORY.eSTATUS );
		m_LabelSort.text = m_PopupSort.GetPopupSortListName( (int)CChallengeSort.eSORT_CATEGORY.eSORT );
	}

	/**
	 * ソートをセーブ.
	 */
	private void Save() {
		// セーブデータのロード.
		CUserParameter userData = CMonoSingleton<CSaveDataManager>.Instance.GetData<CUserParameter>( CSaveDataManager.eDATA_TYPE.eUSER_DATA );

		// セーブデータにソートを記録.
		for( int i = 0; i < (int)CChallengeSort.eSORT_CATEGORY.eMAX; i++ ) {
			// Stores the index chosen in each category, which SetupSort restores on the next
			// visit.
			userData.challengeSort[ i ] = m_PopupSort.GetPopupSortListIndex( i );
		}

		// 保存.
		CMonoSingleton<CSaveDataManager>.Instance.Save( CSaveDataManager.eDATA_TYPE.eUSER_DATA );
	}

	/// <summary>
	/// Runs one phase step per frame. While a network request is pending the whole machine pauses,
	/// so the step after any Request runs only after that request completes.
	/// </summary>
	void Update() {
		// 開始のネットワーク待ち.
		if( GetComponent<CChallengeNetwork>().isRequest() == true ) {
			return;
		}

		ePROG oldProgress = m_Progress;

		switch( m_Progress ) {
		case ePROG.eINIT:
			// そのまま次へ.
			m_Progress++;
			break;
		case ePROG.eSTART_NETWORK:
			if( FuncStartNetwork() == true ) {
				m_Progress++;
			}
			break;

		case ePROG.eSTART:
			// シーンアニメ開始.
			PlaySceneAnim( true );

			m_Main.PlayAnimation(true);
			// そのまま次へ.
			m_Progress++;
			break;
		case ePROG.eSTART_WAIT:
			if( IsPlaySceneAnim() == true ) {
				m_Progress++;
			}
			break;
		case ePROG.eTUTORIAL:
			// Starts the tutorial for this scene; eTUTORIAL_WAIT polls it until it ends.
			CMonoSingleton<CTutorialMain>.Instance.TutorialStart((int)CSceneList.eSCENE.eCHALLENGE);
			m_Progress++;
			break;
		case ePROG.eTUTORIAL_WAIT:
			if( CMonoSingleton<CTutorialMain>.Instance.IsEnd() == true ) {
				// Input is unblocked only once the tutorial has ended.
				CMonoSingleton<CControlMask>.Instance.SetActive(false);
				m_Progress++;
			}
			break;

		case ePROG.eUPDATE:
			// Set by TouchBackButton or the ChangeScene handlers; the exit animations start once
			// here and eCHANGE_SCENE waits for them.
			if( m_iNextSceneID != -1 ) {
				// シーンアニメ開始.
				PlaySceneAnim( false );
				m_Main.PlayAnimation(false);
				m_List.PlayAnimation(false);
				m_Progress++;
			}
			break;
		case ePROG.eCHANGE_SCENE:
			if( IsPlaySceneAnim() == true ) {
				CSceneBase.CCreateSceneParameter sceneParam = null;
				// Only profile and idol select get a parameter, which sends them back here; any
				// other target gets null.
				switch( m_iNextSceneID ) {
				case (int)CSceneList.eSCENE.ePROFILE:
					sceneParam = new CProfile.CProfileCreateParam();
					( sceneParam as CProfile.CProfileCreateParam ).m_iBackSceneID = (int)CSceneList.eSCENE.eCHALLENGE;
					break;
				case (int)CSceneList.eSCENE.eIDOL_SELECT:
					sceneParam = new CIdolSelect.CIdolSelectCreateParam();
					( sceneParam as CIdolSelect.CIdolSelectCreateParam ).m_iBackSceneID = (int)CSceneList.eSCENE.eCHALLENGE;
					break;
				}
				// 保存.
				Save();
				// NOTE:シーンをロードする前にテクスチャーを開放しておくとテクスチャーを消したり
				// VRAM を占有しなくて済むのでメモリ効率が上がる.
				ReleaseIcon();
				// Sort choices are saved and atlases released before the scene load starts.
				CMonoSingleton<CSceneManager>.Instance.ChangeScene( m_iNextSceneID, sceneParam );
				// Cleared so eUPDATE does not start another exit.
				m_iNextSceneID = -1;
				m_Progress = ePROG.eUPDATE;
			}
			break;

		case ePROG.ePOPUP:
			// ポップアップ.
			if( FuncPopup() == true ) {
				m_Progress = ePROG.eUPDATE;
			}
			break;
		case ePROG.eRECEIVE:
			// 報酬受取中.
			if( FuncReceive() == true ) {
				m_Progress = ePROG.ePOPUP;
			}
			break;
		}

		// Only phase changes made within this frame reset the step. OnClickItem sets eRECEIVE from
		// outside; coming from eUPDATE the step is already 0, since eUPDATE never changes it.
		if( oldProgress != m_Progress ) {
			m_iSubProgress = 0;
		}
	}

	/// <summary>
	/// Step 0 requests the list; step 1 runs after the response and repeats until LoadIcon
	/// finishes. With no challenges, icons, list and badges are skipped but the main menu is still
	/// built. Steps 2 and 3 load the config table, and the method returns true only once it is
	/// parsed.
	/// </summary>
	private bool FuncStartNetwork() {
		switch( m_iSubProgress ) {
		case 0:
			GetComponent<CChallengeNetwork>().Request( (int)CChallengeNetwork.eREQUEST_TYPE.eREQUEST_START );
			m_iSubProgress++;
			break;
		case 1:
			if( CMonoSingleton<CParamManager>.Instance.m_ChallengeParam.GetChallengeParamMax() > 0 ) {
				if( LoadIcon() == false ) {
					break;
				}
				UpdateList();
				UpdateNotification();
			}
			// Runs even with zero challenges, so the normal and weekly entries are always shown.
			CreateListMain();
			m_iSubProgress++;
			break;
		case 2:
			m_iLoadID[(int)eTABLE.eMST_CONFIG] = CMonoSingleton<CResourceManager>.Instance.Load( (int)CDefine.FILE_CATEGORY.kTABLE, (int)GameDefine.CLIENT_TABLE_ID.MST_CONFIG );
			m_iSubProgress++;
			break;
		case 3:
			if( CMonoSingleton<CResourceManager>.Instance.IsLoadEnd( m_iLoadID[(int)eTABLE.eMST_CONFIG] ) == true ) {
				string jsonString = CMonoSingleton<CResourceManager>.Instance.GetTableData( m_iLoadID[(int)eTABLE.eMST_CONFIG] );
				m_MstConfig = JsonFx.Json.JsonReader.Deserialize<CMstConfig>( jsonString );
				return true;
			}
			// Repeats each frame until the config table has finished loading. The default popup
			// text in FuncPopup reads m_MstConfig.
			break;
		}
		return false;
	}

	/// <summary>
	/// Normal and weekly entries always go into the grid. Daily and special are first moved under
	/// "ItemRoot", outside the grid, and back only when challenges of that type exist, so
	/// Reposition lays out only grid children. Runs again after each claim.
	/// </summary>
	private void CreateListMain() {
		// アイテム作成.
		m_MainItemNormal.gameObject.SetActive( true );
		m_MainItemNormal.gameObject.transform.parent = m_MainGrid.gameObject.transform;

		m_MainItemDaily.gameObject.transform.parent = m_Main.gameObject.FindDeep( "ItemRoot" ).transform;
		if( CMonoSingleton<CParamManager>.Instance.m_ChallengeParam.GetChallengeParamMaxByType( (int)eMENU_KIND.eDAILY ) > 0 ) {
			m_MainItemDaily.gameObject.SetActive( true );
			m_MainItemDaily.gameObject.transform.parent = m_MainGrid.gameObject.transform;
		}
		m_MainItemWeekly.SetActive( true );
		m_MainItemWeekly.transform.parent = m_MainGrid.gameObject.transform;
		m_MainItemSpecial.gameObject.transform.parent = m_Main.gameObject.FindDeep( "ItemRoot" ).transform;
		if( CMonoSingleton<CParamManager>.Instance.m_ChallengeParam.GetChallengeParamMaxByType( (int)eMENU_KIND.eSPECIAL ) > 0 ) {
			m_MainItemSpecial.SetActive( true );
			m_MainItemSpecial.gameObject.transform.parent = m_MainGrid.gameObject.transform;
		}

		// 再配置.
		m_MainGrid.Reposition();
	}

	/// <summary>
	/// Returns false while loading, so callers poll it each frame. Step 0 collects distinct nonzero
	/// reward_resource_id values: 5, 5, 0, 9 gives [5, 9]. Steps 1 and 2 load one atlas at a time
	/// and wait for it, looping back to 1 until all are in. Step 3 resets the step for a later run.
	/// </summary>
	private bool LoadIcon() {
		// リソースマネージャー取得
		CResourceManager resMng = CMonoSingleton<CResourceManager>.Instance;
		bool bExist = false;

		int resID = 0;
		switch( m_iLoadProgress ) {
		case 0:
			m_iThumLoadOffset = 0;

			m_ThumAtlas.Clear();
			m_ThumAtlasNum.Clear();
			m_iThumLoadID.Clear();
			// Param から使うサムネが何種類あるかサーチ.
			for( int i = 0; i < CMonoSingleton<CParamManager>.Instance.m_ChallengeParam.GetChallengeParamMax(); i++ ) {
				bExist = true;
				for( int j = 0; j < m_ThumAtlasNum.Count; j++ ) {
					if( CMonoSingleton<CParamManager>.Instance.m_ChallengeParam.GetChallengeParam( i ).reward_resource_id == m_ThumAtlasNum[j] ) {
						bExist = false;
						break;
					}
				}
				if( bExist == true
				&& CMonoSingleton<CParamManager>.Instance.m_ChallengeParam.GetChallengeParam( i ).reward_resource_id != 0 ) {
					m_ThumAtlasNum.Add( CMonoSingleton<CParamManager>.Instance.m_ChallengeParam.GetChallengeParam( i ).reward_resource_id );
				}
			}
			// With nothing to load it finishes at once, and m_iLoadProgress stays 0.
			if( m_ThumAtlasNum.Count == 0 ) {
				return true;
			}

			m_iLoadProgress++;
			break;
		case 1:
			// リソース読み込み.
			resID = resMng.Load( (int)CDefine.FILE_CATEGORY.k2D, m_ThumAtlasNum[m_iThumLoadOffset] );
			m_iThumLoadID.Add( resID );
			m_iLoadProgress++;
			break;
		case 2:
			if( resMng.IsLoadEnd( m_iThumLoadID[m_iThumLoadOffset] ) == true ) {
				GameObject obj = resMng.GetData( m_iThumLoadID[m_iThumLoadOffset] ) as GameObject;
				// Added in load order, keeping m_ThumAtlas aligned with m_ThumAtlasNum.
				m_ThumAtlas.Add( obj.GetComponent<UIAtlas>() );

				m_iThumLoadOffset++;
				if( m_iThumLoadOffset < m_ThumAtlasNum.Count ) {
					m_iLoadProgress = 1;
				} else {
					m_iLoadProgress++;
				}
			}
			break;
		case 3:
			m_iLoadProgress = 0;
			return true;
		}
		return false;
	}

	/// <summary>
	/// Unloads every id LoadIcon recorded; called just before the scene change.
	/// </summary>
	private void ReleaseIcon() {
		CResourceManager resMng = CMonoSingleton<CResourceManager>.Instance;

		for( int i = 0; i < m_iThumLoadID.Count; i++ ) {
			resMng.Unload( m_iThumLoadID[i] );
		}
	}

	/**
	 * リスト更新.
	 */
	private void UpdateList() {
		// Copies the current entries into a separate list, so ListSort reorders this copy and not
		// the parameter store.
		m_ChallengeList.Clear();

		for( int i = 0; i < CMonoSingleton<CParamManager>.Instance.m_ChallengeParam.GetChallengeParamMax(); i++ ) {
			m_ChallengeList.Add( CMonoSingleton<CParamManager>.Instance.m_ChallengeParam.GetChallengeParam( i ) );
		}
	}

	/**
	 * 通知更新.
	 */
	private void UpdateNotification() {
		// For each category 1 to 4, counts challenges of that type that are complete with
		// reward_flag 0, shows the count on that entry's "No_Receive" badge and hides the badge at
		// zero. Two unclaimed daily rewards show "2" on the Daily entry.
		GameObject notifyObj;
		int Count = 0;

		// メインメニュー.
		for( int main = (int)eMENU_KIND.eKIND_START; main < (int)eMENU_KIND.eMAX; main++ ) {
			Count = 0;
			for( int i = 0; i < CMonoSingleton<CParamManager>.Instance.m_ChallengeParam.GetChallengeParamMax(); i++ ) {
				if( CMonoSingleton<CParamManager>.Instance.m_ChallengeParam.GetChallengeParam( i ).challenge_type == main
				&& CMonoSingleton<CParamManager>.Instance.m_ChallengeParam.GetChallengeParam( i ).status == (int)CAsGetChallengeList.eCHALLENGE_STATUS.COMPLETE
				&& CMonoSingleton<CParamManager>.Instance.m_ChallengeParam.GetChallengeParam( i ).reward_flag == 0 ) {
					Count++;
				}
			}
			// オブジェクト取得.
			notifyObj = m_Main.gameObject.FindDeep( kMENU_NAME[(int)main] ).gameObject.FindDeep( "No_Receive" );
			if( Count > 0 ) {
				notifyObj.SetActive( true );
				notifyObj.FindDeep( "No_Receive_Num" ).GetComponent<UILabel>().text = string.Format( "{0}", Count );
			} else {
				notifyObj.SetActive( false );
			}
		}
	}

	/// <summary>
	/// Step 0 picks the message from the claimed challenge's reward type: class rewards name the
	/// idol, songs and nicknames get fixed texts, anything else shows the present box fill. Later
	/// steps wait for the show animation, the OK press and the hide animation. Returns true once
	/// the popup has closed.
	/// </summary>
	private bool FuncPopup() {
		CChallengeParam param = CMonoSingleton<CParamManager>.Instance.m_ChallengeParam;
		string message = string.Empty;
		int itemType = 0;
		int itemId = 0;
		switch( m_iSubProgress ) {
		case 0:
			// Reads the list already refreshed by the eREQUEST_RECEIVE_AFTER request.
			for( int i = 0; i < param.GetChallengeParamMax(); i++ ) {
				if( m_SelectID == param.GetChallengeParam( i ).usr_challenge_id ) {
					itemType = param.GetChallengeParam( i ).mst_reward_type_id;
					itemId = param.GetChallengeParam( i ).obj_id;
					break;
				}
			}
			switch( (CDefine.eITEM_TYPE)itemType ) {
			case CDefine.eITEM_TYPE.eCLASS:		// クラスが開放された.
				message = string.Format( kPOPUP_TEXT_CLASS, CMonoSingleton<CParamManager>.Instance.m_IdolParam.GetIdolNameFromMstID( itemId, false ) );
				break;
			case CDefine.eITEM_TYPE.eSONG:		// ライブ楽曲が開放された.
				message = kPOPUP_TEXT_SONG;
				break;
			case CDefine.eITEM_TYPE.eNICKNAME_FIRST:		// 通り名が開放された.
			case CDefine.eITEM_TYPE.eNICKNAME_LAST:			// 通り名が開放された.
				message = kPOPUP_TEXT_NICKNAME;
				break;
			default:
				// Reads m_MstConfig, loaded in step 3 of FuncStartNetwork.
				message = string.Format( kPOPUP_TEXT, CMonoSingleton<CParamManager>.Instance.m_PresentParam.GetPresentMax(), m_MstConfig.mst_config.PRESENTBOX_COUNT_MAX.int_value.ToString() );
				break;
			}
			m_Popup.Create( message, CPopup.ePOPUP_TYPE.ePOPUP_TYPE_OK );
			m_Popup.PlayViewAnimation( true );

			m_iSubProgress++;
			break;
		case 1:
			// Here IsEndAnimation returning true means the animation has finished. Input is
			// unblocked only once the popup is fully shown.
			if( m_Popup.IsEndAnimation() == true ) {
				SetCtrlStop( false );
				m_iSubProgress++;
			}
			break;
		case 2:
			if( m_Popup.GetPushButton() == CPopup.ePOPUP_BUTTON_RET.BUTTON_RET_OK ) {
				// Input is blocked again until the hide animation ends.
				SetCtrlStop( true );
				m_Popup.PlayViewAnimation( false );
				m_iSubProgress++;
			}
			break;
		case 3:
			if( m_Popup.IsEndAnimation() == true ) {
				SetCtrlStop( false );
				// 終了.
				return true;
			}
			break;
		}

		return false;
	}

	/// <summary>
	/// Step 0 sends the claim for m_SelectID. Update pauses while requests are pending, so step 1
	/// runs after the claim response and refetches the list and present box; step 2 rebuilds the
	/// list and main menu from the new data. Returns true on step 3, which moves Update to ePOPUP.
	/// </summary>
	private bool FuncReceive() {
		switch( m_iSubProgress ) {
		case 0:
			// Must come before the receive request, which carries this id.
			GetComponent<CChallengeNetwork>().SetUsrChallengeID( m_SelectID );
			GetComponent<CChallengeNetwork>().Request( (int)CChallengeNetwork.eREQUEST_TYPE.eREQUEST_RECEIVE );
			m_iSubProgress++;
			break;
		case 1:
			GetComponent<CChallengeNetwork>().Request( (int)CChallengeNetwork.eREQUEST_TYPE.eREQUEST_RECEIVE_AFTER );
			m_iSubProgress++;
			break;
		case 2:
			// リスト作成.
			UpdateList();
			CreateListMenu();
			CreateListMain();
			m_iSubProgress++;
			break;
		case 3:
			// 終了.
			return true;
		}
		return false;
	}

	/**
	 * メニューリスト作成.
	 */
	private void CreateListMenu() {
		// ソート.
		ListSort();

		// 作成済みのオブジェクトを削除.
		if( m_ListObj.Count > 0 ) {
			// Each row is detached from the grid before it is destroyed.
			for( int i = 0; i < m_ListObj.Count; i++ ) {
				m_ListObj[i].transform.parent = null;
				m_ListObj[i].SetActive( false );
				DestroyImmediate( m_ListObj[i] );
			}
			m_ListObj.Clear();
		}
		// Resets the scroll view's drag amount to 0, 0 before the new rows are added.
		m_ListView.SetDragAmount( 0, 0, false );

		CAsGetChallengeList checkData;
		GameObject listObj;
		UILabel listLabel;
		UISprite listSprite;
		// Rows are built in m_ChallengeList's sorted order, keeping only those of the selected
		// category that pass the filter chosen in the sort popup.
		for( int i = 0; i < m_ChallengeList.Count; i++ ) {
			checkData = m_ChallengeList[i];

			// 種類と異なればスルー.
			if( checkData.challenge_type != m_iSelectCategory ) {
				continue;
			}

			// フィルター設定があわなければスルー.
			bool bFilterOk = false;
			switch( m_PopupSort.GetPopupSortListIndex( (int)CChallengeSort.eSORT_CATEGORY.eFILTER ) ) {
			case (int)CChallengeSort.eSORT_FILTER.eALL:				// 全てを対象.
				bFilterOk = true;
				break;
			case (int)CChallengeSort.eSORT_FILTER.eNOT_ACHIEVED:	// 未達成.
				if( checkData.status == (int)CAsGetChallengeList.eCHALLENGE_STATUS.PROGRESS ) {
					bFilterOk = true;
				}
				break;
			case (int)CChallengeSort.eSORT_FILTER.eNOT_RECEIVE:		// 報酬未受取
				if( checkData.status == (int)CAsGetChallengeList.eCHALLENGE_STATUS.COMPLETE
				&& checkData.reward_flag == (int)CAsGetChallengeList.eCHALLENGE_REWARD_FLAG.NO_RECEIVE ) {
					bFilterOk = true;
				}
				break;
			case (int)CChallengeSort.eSORT_FILTER.eCLEAR:			// 報酬受取済.
				// The received filter checks reward_flag alone, while the not-received filter also
				// requires COMPLETE status.
				if( checkData.reward_flag == (int)CAsGetChallengeList.eCHALLENGE_REWARD_FLAG.RECEIVE ) {
					bFilterOk = true;
				}
				break;
			}
			if( bFilterOk == false ) {
				continue;
			}

			// 複製.
			listObj = Instantiate( m_ListItem ) as GameObject;
			listObj.SetActive( true );
			listObj.transform.parent = m_ListGrid.gameObject.transform;
			// スケールはデフォルトに戻しておく
			listObj.transform.localScale = new Vector3( 1.0f, 1.0f, 1.0f );
			// OnClickItem reads this name back as the challenge id.
			listObj.name = checkData.usr_challenge_id;

			if( checkData.status == (int)CAsGetChallengeList.eCHALLENGE_STATUS.COMPLETE
			&& checkData.reward_flag == (int)CAsGetChallengeList.eCHALLENGE_REWARD_FLAG.NO_RECEIVE ) {
				// クリアアイコンを表示.
				listObj.FindDeep( "ClearIcon" ).GetComponent<UISprite>().alpha = 1;
			}
			if( checkData.reward_flag == (int)CAsGetChallengeList.eCHALLENGE_REWARD_FLAG.RECEIVE ) {
				listObj.FindDeep( "Receive" ).gameObject.SetActive( true );
			}

			// 名称.
			listLabel = listObj.FindDeep( "ItemName" ).GetComponent<UILabel>();
			listLabel.text = checkData.name;
			// 条件.
			listLabel = listObj.FindDeep( "ItemTerms" ).GetComponent<UILabel>();
			listLabel.text = "条件：" + checkData.detail;
			// 報酬.
			listLabel = listObj.FindDeep( "ItemRemaining" ).GetComponent<UILabel>();
			listLabel.text = "報酬：" + checkData.reward_name;

			// 現在進捗.
			listLabel = listObj.FindDeep( "ItemReward_Num" ).GetComponent<UILabel>();
			listLabel.text = checkData.execution_num.ToString();
			// 最大進捗.
			listLabel = listObj.FindDeep( "ItemReward_Max" ).GetComponent<UILabel>();
			listLabel.text = checkData.condition_num.ToString();

			// 報酬アイコン.
			listSprite = listObj.FindDeep( "ItemThumbnail" ).GetComponent<UISprite>();
			// Finds the atlas loaded for this reward's resource id; with no match the template's
			// sprite is left unchanged.
			for( int j = 0; j < m_ThumAtlasNum.Count; j++ ) {
				if( m_ThumAtlasNum[j] == checkData.reward_resource_id ) {
					listSprite.atlas = m_ThumAtlas[j];
					listSprite.spriteName = checkData.reward_sprite_name;
				}
			}
			//衣装の場合
			if (checkData.mst_wear_color_id != 0)
			{
				// Costume rewards: wear data looked up by obj_id sets the rarity and genre sprites
				// by appending their ids to fixed prefixes, and the color id tints the color
				// sprite.
				var wearData = CMonoSingleton<CTableManager>.Instance.m_MstWear.GetMstWearData(checkData.obj_id);
				listSprite = listObj.FindDeep("ItemCosRarity").GetComponent<UISprite>();
				listSprite.gameObject.SetActive(true);
				listSprite.spriteName = "tex_03mana_01cosbtnrare_0" + wearData.mst_wear_rarity_id;
				listSprite = listObj.FindDeep("ItemCosColor").GetComponent<UISprite>();
				listSprite.gameObject.SetActive(true);
				listSprite.color = CMonoSingleton<CTableManager>.Instance.m_MstColor.GetColor(checkData.mst_wear_color_id);
				listSprite = listObj.FindDeep("ItemCosGenre").GetComponent<UISprite>();
				listSprite.gameObject.SetActive(true);
				listSprite.spriteName = "tex_03mana_attS0" + wearData.mst_genre_id;
			}

			m_ListObj.Add( listObj );
		}

		// リストが０の場合
		m_List.gameObject.FindDeep( "NoList" ).SetActive( m_ListObj.Count == 0 );

		// 再配置.
		m_ListGrid.Reposition();
	}

	/**
	 * リストソート.
	 */
	private void ListSort() {
		// 内容でソート.
		m_ChallengeList.Sort( CompareFunc );

		// 並びでソート.
		int wIndex = m_PopupSort.GetPopupSortListIndex( (int)CChallengeSort.eSORT_CATEGORY.eSORT );
		// Descending reverses the whole ascending result, tie-breaks included, so equal entries
		// end in descending id order.
		if( wIndex == (int)CChallengeSort.eSORT_ORDER.eDOWN ) {	// 降順.
			m_ChallengeList.Reverse();
		}
	}

	/**
	 * ソート用比較関数.
	 */
	private int CompareFunc( CAsGetChallengeList a, CAsGetChallengeList b ) {
		// The key comes from the popup's status category. Progress compares truncated percentages:
		// 3/10 gives 30 and 1/3 gives 33.
		int ret = 0;

		switch( m_PopupSort.GetPopupSortListIndex( (int)CChallengeSort.eSORT_CATEGORY.eSTATUS ) ) {
		case (int)CChallengeSort.eSORT_STATUS.eNAME:	// チャレンジ名.
			ret = string.Compare( a.name, b.name );
			break;
		case (int)CChallengeSort.eSORT_STATUS.eACHIEVE:	// 達成条件.
			ret = string.Compare( a.detail, b.detail );
			break;
		case (int)CChallengeSort.eSORT_STATUS.eREWARD:	// 報酬.
			ret = string.Compare( a.reward_name, b.reward_name );
			break;
		case (int)CChallengeSort.eSORT_STATUS.ePROGRESS:	// 現在進捗.
			int wRateA = (int)((float)a.execution_num / (float)a.condition_num * 100);
			int wRateB = (int)((float)b.execution_num / (float)b.condition_num * 100);
			ret = ( wRateA - wRateB );
			break;
		}

		// Ties fall back to numeric ids, so "7" sorts before "12"; int.Parse throws a
		// FormatException on an id that is not an integer.
		if( ret == 0 )	// チャレンジIDで比較.
		{
			ret = int.Parse( a.usr_challenge_id ) - int.Parse( b.usr_challenge_id );
		}

		return ret;
	}

	/**
 	 * シーンアニメ再生指定.
 	 */
	private void PlaySceneAnim( bool a_bIn ) {
		if( a_bIn == true ) {	// 引っ込むものは表示のタイミングでアニメさせる.
			CMonoSingleton<CCommonMenu>.Instance.PlayAnimation( a_bIn );
			CMonoSingleton<CGenki>.Instance.PlayAnimation( a_bIn );
			CMonoSingleton<CIdoleStatus>.Instance.PlayAnimation( a_bIn );
			CMonoSingleton<CPlayerStatus>.Instance.PlayAnimation( a_bIn );
		}
		// The back button animates both on entry and on exit.
		CMonoSingleton<CBackButtonView>.Instance.PlayViewAnimation( a_bIn );
	}

	/**
	 * シーンアニメ再生終了待ち.
	 */
	private bool IsPlaySceneAnim() {
		// 依存するものをすべて判定します.
		if( CMonoSingleton<CCommonMenu>.Instance.IsEndAnimation() == false ) {
			return false;
		}
		if( CMonoSingleton<CGenki>.Instance.IsEndAnimation() == false ) {
			return false;
		}
		if( CMonoSingleton<CIdoleStatus>.Instance.IsEndAnimation() == false ) {
			return false;
		}
		if( CMonoSingleton<CPlayerStatus>.Instance.IsEndAnimation() == false ) {
			return false;
		}
		if( CMonoSingleton<CBackButtonView>.Instance.IsEndAnimation() == false ) {
			return false;
		}
		if( m_Main.IsEndAnimation() == false ) {
			return false;
		}
		if( m_List.IsEndAnimation() == false ) {
			return false;
		}
		return true;
	}

	/**
	 * メニューのボタンが押されたときの処理.
	 */
	public void OnClickMenu( GameObject a_Obj ) {
		// The button's label becomes the list title and its object name picks the category; a name
		// that matches no entry keeps the previous category.
		string name = a_Obj.FindDeep( "Label" ).GetComponent<UILabel>().text;
		m_LabelType.text = name;

		for( int i = (int)eMENU_KIND.eKIND_START; i < (int)eMENU_KIND.eMAX; i++ ) {
			if( a_Obj.name == kMENU_NAME[i] ) {
				m_iSelectCategory = i;
				break;
			}
		}

		// 画面シーンを遷移したときの処理を呼び出す.
		StartCoroutine( SceneChange() );
	}

	/// <summary>
	/// Swaps between the main menu and the list with input blocked. The shown window hides, the
	/// other starts showing a frame later, and the coroutine waits for every animation before
	/// unblocking. Going to the list builds its rows first; going back refreshes the badges.
	/// </summary>
	private IEnumerator SceneChange() {
		SetCtrlStop( true );

		if( m_bMain == true ) {
			CreateListMenu();
			m_Main.PlayAnimation( false );
		} else {
			UpdateNotification();
			m_List.PlayAnimation( false );
		}

		yield return null;

		if( m_bMain == true ) {
			m_List.PlayAnimation( true );
		} else {
			m_Main.PlayAnimation( true );
		}

		while( IsPlaySceneAnim() == false ) {
			yield return null;
		}

		if( m_bMain == true ) {
			m_ListView.ResetPosition();
		}

		SetCtrlStop( false );

		// Flipped last, so while the swap runs m_bMain still names the side that was shown.
		m_bMain = !m_bMain;
	}

	/// <summary>
	/// A click starts a claim only when the challenge is complete and unclaimed; otherwise just a
	/// different sound plays. For a claim, input stays blocked until the reward popup is shown.
	/// </summary>
	public void OnClickItem( GameObject a_Obj ) {
		// 受け取っていない、クリアしているチャレンジかチェック.
		bool bReceive = false;
		CChallengeParam challengeParam = CMonoSingleton<CParamManager>.Instance.m_ChallengeParam;
		m_SelectID = a_Obj.name;
		for( int i = 0; i < challengeParam.GetChallengeParamMax(); i++ ) {
			if( m_SelectID == challengeParam.GetChallengeParam( i ).usr_challenge_id ) {
				if( challengeParam.GetChallengeParam( i ).status == (int)CAsGetChallengeList.eCHALLENGE_STATUS.COMPLETE &&
					challengeParam.GetChallengeParam( i ).reward_flag == (int)CAsGetChallengeList.eCHALLENGE_REWARD_FLAG.NO_RECEIVE ) {
					bReceive = true;
				}
				break;
			}
		}
		if( bReceive == true ) {
			CMonoSingleton<CSoundManager>.Instance.Play( CSoundManager.eSoundType.eST_SE, 8, 2, false, 0, false, 0 );

			SetCtrlStop( true );
			m_Progress = ePROG.eRECEIVE;
		} else {
			CMonoSingleton<CSoundManager>.Instance.Play( CSoundManager.eSoundType.eST_SE, 7, 5, false, 0, false, 0 );
		}
	}

	public void ChangeButtonClick() {
		// Opens the sort popup; CallPopupSortDone handles the confirmed choice.
		m_PopupSort.In( false );
	}

	/// <summary>
	/// Refreshes the three labels, rebuilds the list with the new filter and order, resets the
	/// scroll position and closes the popup. The choices are saved only on scene change.
	/// </summary>
	public void CallPopupSortDone() {
		m_LabelFilter.text = m_PopupSort.GetPopupSortListName( (int)CChallengeSort.eSORT_CATEGORY.eFILTER );
		m_LabelStatus.text = m_PopupSort.GetPopupSortListName( (int)CChallengeSort.eSORT_CATEGORY.eSTATUS );
		m_LabelSort.text = m_PopupSort.GetPopupSortListName( (int)CChallengeSort.eSORT_CATEGORY.eSORT );

		// チャレンジ画面を更新.
		CreateListMenu();
		m_ListView.ResetPosition();

		m_PopupSort.Out();
	}

	private void SetCtrlStop( bool a_bStop ) {
		m_CtrlStop.SetActive( a_bStop );
	}

	/// <summary>
	/// On the main menu, back leaves for the menu scene; on the list, it returns to the main menu.
	/// </summary>
	public void TouchBackButton( CBackButtonView a_Back ) {
		if( m_bMain == true ) {
			// メニュー（パーティー編）に戻る.
			m_iNextSceneID = (int)CSceneList.eSCENE.eMENU;
		} else {
			// メインメニューへ戻る.
			StartCoroutine( SceneChange() );
		}
	}

	public void ChangeScene( CCommonMenu a_menu ) {
		// Each of these handlers blocks input and only records the target; the eUPDATE phase
		// starts the exit.
		SetCtrlStop( true );
		m_iNextSceneID = a_menu.m_SceneID;
		Debug.Log( "Change Scene:" + a_menu.m_SceneID );
	}

	public void ChangeProfileScene( CPlayerStatus a_status ) {
		SetCtrlStop( true );
		m_iNextSceneID = (int)CSceneList.eSCENE.ePROFILE;
		Debug.Log( "Change ProfileScene" );
	}

	public void ChangeIdolSelectScene( CIdoleStatus a_status ) {
		SetCtrlStop( true );
		m_iNextSceneID = (int)CSceneList.eSCENE.eIDOL_SELECT;
		Debug.Log( "Change IdolSelectScene" );
	}
}
