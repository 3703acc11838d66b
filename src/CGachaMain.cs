/*
 * Drives the gacha list scene as a step machine run from Update. It asks CGachaNetwork for the
 * gacha list, waits for the reply, loads one atlas per entry of the list in CParamManager, and
 * builds one banner per entry once all loads end. It then plays the opening animations and runs
 * the tutorial before settling in the list step. A banner click either switches to the lineup view
 * or picks a gacha and sets m_iSceneID; the menu and status buttons can also set m_iSceneID. In
 * the list or lineup step, a set m_iSceneID closes the open view and moves to the end step, which
 * passes the selection on to the next scene.
 */
using UnityEngine;

public class CGachaMain : CSceneBase {

	[SerializeField]
	private CGacha	m_Gacha;

	[SerializeField]
	private CLineup	m_Lineup;

	[SerializeField]
	private GameObject		m_OriginalList;

	[SerializeField]
	private GameObject		m_Grid;

	/// <summary>
	/// Stores the selection from OnClickList, which SceneEnd passes to the gacha wait scene.
	/// </summary>
	private int			m_SelectedMstGachaID;
	private int			m_SelectedGachaType;
	private int			m_SelectedGachaEventFlag;

	//リソース配列
	private int[]								m_GachaListResourceIndex;						// ガチャリソースリスト

	// ステップ
	private eSTEP step = eSTEP.eSTEP_STARTNETWORK;

	// チュートリアル
	private int m_iTutorialProg = 0;

	// 遷移先シーン
	private int m_iSceneID = -1;

	/// <summary>
	/// Update advances with step++, so the declaration order is the order the scene runs in.
	/// GACHALIST and LINEUP are the only steps in which CheckChangeScene runs.
	/// </summary>
	private enum eSTEP
	{
		eSTEP_STARTNETWORK,
		eSTEP_WAITNETWORK,
		eSTEP_SETUP,
		eSTEP_WAITSETUP,
		eSTEP_STARTSCENE,
		eSTEP_TUTORIAL,
		eSTEP_GACHALIST,
		eSTEP_LINEUP,
		eSTEP_SCENEEND,
	}
	
	/* ---------- プロセスメソッド ---------- */
	// Use this for initialization
	void Start ()
	{
		/*-- BGMの再生開始 --*/
		int class_id = (CMonoSingleton<CParamManager>.Instance.m_IdolParam.GetSelectIdolParam().mst_class_id - 1);
		// Treats mst_class_id as starting at 1, so class 1 selects entry 0 of
		// CDefine.ClassBGMList.
		CMonoSingleton<CSoundManager>.Instance.Play( CSoundManager.eSoundType.eST_BGM,5, (int)CDefine.ClassBGMList[class_id], false, 0, false, 0);
	}
	
	// Update is called once per frame
	void Update ()
	{
		// ステップ
		switch( step)
		{
			// 開始：通信開始
			case eSTEP.eSTEP_STARTNETWORK:
				// Stays on this step until the network component is free and the request has been
				// issued.
				if( StartNetwork())
				{
					step++;
				}
				break;

			// 終了待ち：通信終了待ち
			case eSTEP.eSTEP_WAITNETWORK:	
				if( WaitNetwork())
				{
					step++;
				}
				break;

			// シーンのセットアップ
			case eSTEP.eSTEP_SETUP:
				Setup();
				step++;
				break;
			
			// セットアップ終了待ち
			case eSTEP.eSTEP_WAITSETUP:		
				// WaitSetup returns the next step itself, and it stays on WAITSETUP while any
				// atlas is still loading.
				step = WaitSetup();
				break;

			// シーン開始
			case eSTEP.eSTEP_STARTSCENE:	
				StartScene();
				step++;
				break;

			// シーンチュートリアル
			case eSTEP.eSTEP_TUTORIAL:		
				// Tutorial moves step forward by itself once the tutorial reports that it has
				// ended.
				Tutorial();
				break;

			// These steps do nothing each frame. User input changes step here through OnClickList
			// and TouchBackButton.
			case eSTEP.eSTEP_GACHALIST:
				break;
			case eSTEP.eSTEP_LINEUP:
				break;

			// シーン終了
			case eSTEP.eSTEP_SCENEEND:		
				SceneEnd();
				break;
		}

		// 別シーンに動くチェック
		if (( step >= eSTEP.eSTEP_GACHALIST) &&
			( step <  eSTEP.eSTEP_SCENEEND))
		{
			// The range check covers only GACHALIST and LINEUP.
			CheckChangeScene();
		}
	}

	/*
	 * @brief 通信開始
	 * @retval false 開始失敗
	 * @retval true  開始成功
	 */
	bool StartNetwork()
	{
		bool ret = false;
		if( GetComponent<CGachaNetwork>().isRequest() == false)
		{
			// 起動リクエスト スタート
			GetComponent<CGachaNetwork>().Request((int)CGachaNetwork.eREQUEST_TYPE.eREQUEST_SCENE_START);
			ret = true;
		}
		return ret;
	}

	/*
	 * @brief 通信終了待ち
	 * @retval false 継続
	 * @retval true  終了
	 */
	private bool WaitNetwork()
	{
		// リクエスト終了確認
		bool ret = false;
		if( GetComponent<CGachaNetwork>().isRequest() == false)
		{
			// リクエスト終了
			ret = true;
		}
		return ret;
	}

	/*
	 * @brief シーンのセットアップ
	 */
	void Setup()
	{
		// ガチャリストの読み込み
		m_GachaListResourceIndex = new int[CMonoSingleton<CParamManager>.Instance.m_GachaParam.m_GachaListArray.Length];
		// The handle at index i belongs to list entry i. WaitSetup and CreateGachaList rely on
		// this matching order.
		for( int i = 0; i < CMonoSingleton<CParamManager>.Instance.m_GachaParam.m_GachaListArray.Length; i++)
		{
			// ガチャリストの情報読み込み
			CAsGacha param = CMonoSingleton<CParamManager>.Instance.m_GachaParam.m_GachaListArray[i];

			// Atlasの読み込み
			m_GachaListResourceIndex[i] = CMonoSingleton<CResourceManager>.Instance.Load( (int)CDefine.FILE_CATEGORY.k2D, param.resource_id);
		}
	}

	/*
	 * @brief セットアップ終了待ち
	 */
	eSTEP WaitSetup()
	{
		int i;

		// 待機
		for( i = 0; i < m_GachaListResourceIndex.Length; i++)
		{
			// 読み込み完了チェック
			if (CMonoSingleton<CResourceManager>.Instance.IsLoadEnd( m_GachaListResourceIndex[i]) == false)
			{
				return eSTEP.eSTEP_WAITSETUP;
			}
		}

		// ガチャバナーの作成
		for( int n = 0; n < CMonoSingleton<CParamManager>.Instance.m_GachaParam.m_GachaListArray.Length; n++)
		{
			// ガチャ情報
			CAsGacha param = CMonoSingleton<CParamManager>.Instance.m_GachaParam.m_GachaListArray[n];

			// 作成
			CreateGachaList( n, param.sprite_name, param.mst_gacha_id, param.gacha_type, param.event_flag );
		}
		// 位置情報再計算
		UIGrid grid = m_Grid.GetComponent<UIGrid>();
		// Arranges the new banners, which CreateGachaList places at the grid origin.
		grid.Reposition();

		return eSTEP.eSTEP_STARTSCENE;
	}

	/*
	 * @brief シーン開始
	 */
	void StartScene()
	{
		CMonoSingleton<CCommonMenu>.Instance.PlayAnimation(true);
		CMonoSingleton<CGenki>.Instance.PlayAnimation(true);
		CMonoSingleton<CIdoleStatus>.Instance.PlayAnimation(true);
		CMonoSingleton<CPlayerStatus>.Instance.PlayAnimation(true);

		m_Gacha.PlayAnimation(true);

		CGachaMainCreateParam main_param = CSceneBase.m_CreateParam as CGachaMainCreateParam;
		// Fades only when the scene was opened with a CGachaMainCreateParam whose m_bFadeOut is
		// true. Any other parameter, or none, skips the fade.
		if ((main_param != null) && (main_param.m_bFadeOut == true))
		{
			CMonoSingleton<CFadeManager>.Instance.FadeOut(0.2f, 0);
		}
	}

	/*
	 * @brief シーン遷移チェック
	 */
	void CheckChangeScene()
	{
		// １つでもシーンが変わる処理が走った場合、各シーンへ移動処理を入れる
		if ( m_iSceneID != -1)
		{
			// Closes whichever view is open at this step. Leaving the lineup also restores the
			// status panel clicks and hides the back button, as TouchBackButton does.
			switch( step)
			{
				case eSTEP.eSTEP_GACHALIST: 
						m_Gacha.PlayAnimation(false);
					break;
				case eSTEP.eSTEP_LINEUP:
						m_Lineup.PlayAnimation(false);
						CMonoSingleton<CIdoleStatus>.Instance.SetClickActive( true );
						CMonoSingleton<CPlayerStatus>.Instance.SetClickActive( true );
						CMonoSingleton<CBackButtonView>.Instance.PlayViewAnimation( false );
					break;
			}
			
			step = eSTEP.eSTEP_SCENEEND;
		}	
	}

	/*
	 * @brief シーン終了
	 */
	void SceneEnd()
	{
		CSceneBase.CCreateSceneParameter param = null;
		bool is_create_window_param = false;
		// シーン変更
		switch( m_iSceneID)
		{
			// プロフィール
			case 15:
				// Tells the profile scene to return to scene 22, the id that ChangeScene treats as
				// this scene.
				param = new CProfile.CProfileCreateParam();
				(param as CProfile.CProfileCreateParam).m_iBackSceneID = 22;
			break;
			// アイドル選択
			case 8:
				param = new CIdolSelect.CIdolSelectCreateParam();
				(param as CIdolSelect.CIdolSelectCreateParam).m_iBackSceneID = 22;
			break;
			// ガチャ待機
			case 28:
				param = new CGachaWait.CGachaWaitCreateParam();
				(param as CGachaWait.CGachaWaitCreateParam).m_iMstGachaID = m_SelectedMstGachaID;
				(param as CGachaWait.CGachaWaitCreateParam).m_iGachaType = m_SelectedGachaType;
				(param as CGachaWait.CGachaWaitCreateParam).m_iGachaEventFlag = m_SelectedGachaEventFlag;
				// Only the gacha wait transition sets this flag to true.
				is_create_window_param = true;
			break;
			// Any other id changes scene with a null parameter.
			default:
			break;
		}
		// シーン遷移
		CMonoSingleton<CSceneManager>.Instance.ChangeScene( m_iSceneID, param, is_create_window_param, 0.2f, 0, null);
	}

	public void Tutorial()
	{
		switch ( m_iTutorialProg)
		{
			// 開始
			case 0:
				// コントロールマスク設定
				CMonoSingleton<CControlMask>.Instance.SetActive( true );
				
				CMonoSingleton<CTutorialMain>.Instance.TutorialStart( 22);

				m_iTutorialProg++;
			break;
			
			// チュートリアル終了
			case 1:

				// Polled each frame. When the tutorial ends, the mask is released, progress resets
				// to 0 for a later run, and step moves from TUTORIAL to GACHALIST.
				if( true == CMonoSingleton<CTutorialMain>.Instance.IsEnd())
				{
					// コントロールマスク解除
					CMonoSingleton<CControlMask>.Instance.SetActive( false );
					m_iTutorialProg = 0 ;
					
					// 次へ
					step = (eSTEP)step+1;	// 次へ
				}
				
			break;
		}
	}

	// シーン切り替え
	public void ChangeScene( CCommonMenu a_menu)
	{
		// 今のシーンになる場合は無視する
		if ( 22 != a_menu.m_SceneID)
		{
			// Records any id except 22. The transition itself happens later, through
			// CheckChangeScene and SceneEnd.
			m_iSceneID = a_menu.m_SceneID;
			Debug.Log( "Change Scene:"+ a_menu.m_SceneID);
		}
	}

	// プロフィールシーン切り替え
	public void ChangeProfileScene( CPlayerStatus a_status)
	{
		// 15 matches the profile case in SceneEnd.
		m_iSceneID = 15;
		Debug.Log( "Change ProfileScene");
	}
	
	// アイドル選択画面切り替え
	public void ChangeIdolSelectScene( CIdoleStatus a_status)
	{
		// 8 matches the idol select case in SceneEnd.
		m_iSceneID = 8;
		Debug.Log( "Change IdolSelectScene");
	}
	
	/*
	 * @brief ガチャ情報の生成
	 */
	private void CreateGachaList( int a_index, string a_SpriteName, int a_mstID, int a_type, int a_eventFlag)
	{
		GameObject obj = Instantiate( m_OriginalList) as GameObject;
		// Activates the clone explicitly so it shows even if m_OriginalList is inactive.
		obj.SetActive( true);
		obj.transform.parent	= m_Grid.transform;
		obj.transform.localPosition = Vector3.zero;
		obj.transform.localScale = Vector3.one;
		obj.transform.localRotation  = Quaternion.identity;

		GameObject atlasObj = CMonoSingleton<CResourceManager>.Instance.GetData( m_GachaListResourceIndex[a_index]) as GameObject;
		UISprite	sprite = obj.GetComponent<UISprite>();
		if ((atlasObj != null)&&(sprite != null))
		{
			// テクスチャ設定
			UIAtlas manager = atlasObj.GetComponent<UIAtlas>();
			if ( manager != null)
			{
				sprite.atlas = manager;
				sprite.spriteName = a_SpriteName;
			}
		}

		// These ids come back through CGachaList.OnBannerClick when the banner is pressed.
		CGachaList list = obj.GetComponent<CGachaList>();
		if ( list != null )
		{
			list.m_MstGachaId = a_mstID;
			list.m_GachaType  = a_type;
			list.m_GachaEventFlag = a_eventFlag;
		}
	}

	/*
	 * @brief ガチャリストを押された時に呼ばれる
	 */
	public void OnClickList( int a_mstId, int a_type, int a_eventFlag, bool a_isLineup)
	{
		// Ignores the click once a transition is pending, or while either status panel reports a
		// click.
		if( m_iSceneID != -1 || 
			CMonoSingleton<CPlayerStatus>.Instance.click ||
			CMonoSingleton<CIdoleStatus>.Instance.click)
		{
			return;
		}

		if (a_isLineup)
		{
			CAsGacha param = CMonoSingleton<CParamManager>.Instance.m_GachaParam.GetGachaInfo(a_mstId);
			if (param != null)
			{
				// The title is set only when GetGachaInfo finds the id; otherwise SetTitleString
				// is not called.
				string titleText = param.name + "ラインナップ";
				m_Lineup.SetTitleString(titleText);
			}
			m_Lineup.SetLineupID(a_mstId);
			m_Lineup.PlayAnimation(true);
			CMonoSingleton<CIdoleStatus>.Instance.SetClickActive( false );
			CMonoSingleton<CPlayerStatus>.Instance.SetClickActive( false );
			m_Gacha.PlayAnimation( false );
			CMonoSingleton<CBackButtonView>.Instance.PlayViewAnimation( true );
			// Entering LINEUP means that if a transition follows, CheckChangeScene closes the
			// lineup rather than the list.
			step = eSTEP.eSTEP_LINEUP;
		}
		else
		{
			// ガチャスタート
			m_SelectedMstGachaID = a_mstId;
			m_SelectedGachaType = a_type;
			m_SelectedGachaEventFlag = a_eventFlag;
			// 28 selects the gacha wait case in SceneEnd. CheckChangeScene acts on it in the next
			// Update.
			m_iSceneID = 28;
		}
	}

	/*
	 * @brief ラインナップ画面に戻るボタンが押された
	 */
	public void TouchBackButton()
	{
		m_Lineup.PlayAnimation( false );
		CMonoSingleton<CIdoleStatus>.Instance.SetClickActive( true );
		CMonoSingleton<CPlayerStatus>.Instance.SetClickActive( true );
		m_Gacha.PlayAnimation( true );
		CMonoSingleton<CBackButtonView>.Instance.PlayViewAnimation( false );
		// Returns to the list step, so a later transition closes the list view.
		step = eSTEP.eSTEP_GACHALIST;
	}

	public class CGachaMainCreateParam : CSceneBase.CCreateSceneParameter
	{
		public bool m_bFadeOut;

		public CGachaMainCreateParam()
		{
			// Defaults to no fade.
			m_bFadeOut = false;
		}
	}
}
