/*
 * Runs the costume screen scene: Update steps an integer progress value through a fixed sequence,
 * from the scene-start network request through the intro animations, first view setup and
 * tutorial, to an idle main state. ChangeScene, ChangeAthorScene and TouchBackButton (from the
 * change view) end the scene by jumping progress to the outro, which releases the preview, waits
 * for the current view's out animation, switches the BGM and changes scene. Inside the scene,
 * three views (change, select, set) are swapped by the CostumeViewChangeWait coroutine, while
 * CControlMask blocks input. m_SceneID records which view is currently on screen.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CCostume : CSceneBase {
	[HideInInspector]
	public const int EQUIP_NONE_NUM = 46;
	[HideInInspector]
	public const string EQUIP_NONE_NAME = "tex_21thum_cos_99common_000";
	[HideInInspector]
	public const string EQUIP_NONE_TOP_NAME = "tex_21thum_cos_99common_020";

	//着せ替え・着せ替えセレクト・着用確認
	public CCostumeChange		m_CostumeChange;
	public CCostumeSelect		m_CostumeSelect;
	public CCostumeSet			m_CostumeSet;

	//着用詳細ダイアログ
	public CCostumeInfoDialog	m_CostumeInfoDialog;

	//着せ替えプレビュー
	public CCharacterPreview	m_IdolPreview;

	//着用プレビュー
	public CCharacterPreviewAll	m_IdolPreviewAll;

	//画面ID
	public eCOS_SCENE_ID	m_SceneID;

	/// <summary>
	/// Holds an ePROG_UPDATE value as an int and starts at 0, so the scene begins with the network
	/// request; ePROG_MAX matches no case, so after the scene change is issued Update does nothing
	/// more.
	/// </summary>
	private int m_iMainProgress;
	/// <summary>
	/// Step counter for NetworkSceneStart; it is reset to 0 on success, on retry and again in
	/// JsonLoad.
	/// </summary>
	private int m_iSubProgress;
	/// <summary>
	/// Destination scene id; it stays -1 until ChangeScene, ChangeAthorScene or TouchBackButton
	/// sets it, and ePROG_END uses it to build the create parameters.
	/// </summary>
	private int m_iMoveSceneID = -1;

	private enum ePROG_UPDATE {
		ePROG_NET_START = 0,
		ePROG_JSON,
		ePROG_START,
		ePROG_SETUP,
		ePROG_TUTORIAL,
		ePROG_TUTORIAL_WAIT,
		ePROG_MAIN,
		ePROG_END_ANIM,
		ePROG_END,
		ePROG_MAX
	};

	public enum eCOS_SCENE_ID {
		eCOS_CHANGE = 0,
		eCOS_SELECT,
		eCOS_SET,
		eCOS_INFO,
	}

	//*****************************************
	//作成時パラメータ設定
	//*****************************************
	public class CCostumeCreateParam : CSceneBase.CCreateSceneParameter {
		/// <summary>
		/// Read in Start through CSceneBase.m_CreateParam, the parameter object the scene was
		/// created with.
		/// </summary>
		public eCOS_SCENE_ID	m_SceneID;
	}

	// Use this for initialization
	void Awake() {
	}

	// Use this for initialization
	void Start() {
		//シーン作成時のパラメータ設定
		CCostumeCreateParam	CreateParam	= CSceneBase.m_CreateParam as CCostumeCreateParam;
		// The "as" cast yields null when the scene was created with no parameter or with a
		// different parameter type; in that case only a log line is written.
		if( CreateParam != null ) {
			m_SceneID	= CreateParam.m_SceneID;
		
		}
		else {
			Debug.Log("Not Costume Create Param!");
		}

		//サウンド再生
		CMonoSingleton<CSoundManager>.Instance.Play( CSoundManager.eSoundType.eST_BGM, 5, 5, false, 0, false, 0 );


		//開始シーン設定
		m_SceneID	= eCOS_SCENE_ID.eCOS_CHANGE;

		//コントロールマスクスタート
		CMonoSingleton<CControlMask>.Instance.SetActive( true );
	}

	// Update is called once per frame
	void Update() {
		// Each frame runs one step of the progress state machine; most steps move to the next
		// state themselves.
		switch( m_iMainProgress ) {
		case( int )ePROG_UPDATE.ePROG_NET_START :	NetworkSceneStart();	break;
		case( int )ePROG_UPDATE.ePROG_JSON :		JsonLoad();				break;
		case( int )ePROG_UPDATE.ePROG_START :
			//アニメ
			CMonoSingleton<CCommonMenu>.Instance.PlayAnimation( true );
			CMonoSingleton<CBackButtonView>.Instance.PlayViewAnimation( true );
			m_CostumeChange.PlayAnimation( true, true );

			//メインへ
			m_iMainProgress	= ( int )ePROG_UPDATE.ePROG_SETUP;
			break;

		case( int )ePROG_UPDATE.ePROG_SETUP :
			{
				// FindDeep looks for a child named "Obj" under the change view, and setup waits
				// for it to become active; that child must exist, or reading activeSelf on null
				// throws.
				GameObject Cache	=  GameObjectExtensions.FindDeep(m_CostumeChange.gameObject, "Obj");
				
				//アニメ終了したら
				if( Cache.activeSelf ) {
					//現状セットアップ
					SetupCostumeChange();
					m_iMainProgress	= ( int )ePROG_UPDATE.ePROG_TUTORIAL;
				}
			}
			break;

			//チュートリアル開始
		case( int )ePROG_UPDATE.ePROG_TUTORIAL:
			// Tutorial 9 is started in a single frame only, because the next frame is already in
			// the wait state.
			CMonoSingleton<CTutorialMain>.Instance.TutorialStart(9);
			m_iMainProgress = (int)ePROG_UPDATE.ePROG_TUTORIAL_WAIT;
			break;

			//チュートリアル終了待ち
		case ( int )ePROG_UPDATE.ePROG_TUTORIAL_WAIT:
			if (CMonoSingleton<CTutorialMain>.Instance.IsEnd()) {
				// This releases the control mask switched on in Start, so the user gets input only
				// after the tutorial has ended.
				CMonoSingleton<CControlMask>.Instance.SetActive( false );	//ターンオフ
				m_iMainProgress = ( int )ePROG_UPDATE.ePROG_MAIN;			//ターン
			}
			break;

		// Idle state; leaving it is driven by the public event handlers, which jump straight to
		// ePROG_END_ANIM.
		case( int )ePROG_UPDATE.ePROG_MAIN :
			break;

		case( int )ePROG_UPDATE.ePROG_END_ANIM :
			{
				//アニメ
				EndAnimation();

				//リリース
				Release();

				//過去に遷移
				m_iMainProgress	= ( int )ePROG_UPDATE.ePROG_END;
			}
			break;

		case( int )ePROG_UPDATE.ePROG_END :
			// The exit waits for IsEndAnimation to become true before the scene changes.
			if( IsEndAnimation() ) {
				//アイドルのクラスごとに流すBGMを変更
				int		IdolSelectClass		= CMonoSingleton<CParamManager>.Instance.m_IdolParam.GetSelectIdolParam().mst_class_id - 1;
				CMonoSingleton<CSoundManager>.Instance.Play( CSoundManager.eSoundType.eST_BGM, 5, CDefine.ClassBGMList[IdolSelectClass], false, 0, false, 0 );

				// シーン変更（次のシーンを積む）
				CSceneBase.CCreateSceneParameter	Param	= null;
				// Only the profile and idol select destinations get a parameter whose back scene
				// is this costume scene; any other destination, eMANAGE included, passes null.
				switch( m_iMoveSceneID ) {
				case ( int )CSceneList.eSCENE.ePROFILE :		//ステータス画面へ

					//ステータス画面のバックシーンはアイドル着せ替え
					Param	= new CProfile.CProfileCreateParam();					
					( ( CProfile.CProfileCreateParam )Param ).m_iBackSceneID	= ( int )CSceneList.eSCENE.eCOSTUME;

					break;

				case ( int )CSceneList.eSCENE.eIDOL_SELECT :	//アイドル選択へ
					Param	= new CIdolSelect.CIdolSelectCreateParam();
					( ( CIdolSelect.CIdolSelectCreateParam )Param ).m_iBackSceneID	= ( int )CSceneList.eSCENE.eCOSTUME;
					break;
				default :
					break;
				}

				//シーン変更
				CMonoSingleton<CSceneManager>.Instance.ChangeScene(
					m_iMoveSceneID,
					Param,
					false,
					0.2f,
					0,
					null
				);
				// Moving to ePROG_MAX stops ChangeScene from being called again on later frames.
				m_iMainProgress = ( int )ePROG_UPDATE.ePROG_MAX;
			}
			break;
		}
	}

	//*****************************************
	//アニメーション終了
	//*****************************************
	private void EndAnimation() {
		// Passing true as a_bAthor also plays CAthorMenu out; eCOS_INFO has no case, so no view
		// animation runs for it.
		switch( m_SceneID ) {
		case eCOS_SCENE_ID.eCOS_CHANGE :
			m_CostumeChange.PlayAnimation( false, true );
			break;

		case eCOS_SCENE_ID.eCOS_SELECT :
			m_CostumeSelect.PlayAnimation( false, true );
			break;

		case eCOS_SCENE_ID.eCOS_SET :
			m_CostumeSet.PlayAnimation( false, true );
			break;
		}

		//戻るボタンアニメ
		if( m_iMoveSceneID == ( int )CSceneList.eSCENE.eMANAGE ) {
			// The back button view is animated out only when the destination is eMANAGE, the back
			// button's own target.
			CMonoSingleton<CBackButtonView>.Instance.PlayViewAnimation( false );
		}
	}

	//*****************************************
	//アニメーション終了チェック
	//*****************************************
	private bool IsEndAnimation() {
		// The default of true makes eCOS_INFO, or any unmatched id, count as finished at once, so
		// the exit does not block.
		bool		Ret		= true;

		switch( m_SceneID ) {
		case eCOS_SCENE_ID.eCOS_CHANGE :
			Ret	= m_CostumeChange.IsEndAnimation();
			break;

		case eCOS_SCENE_ID.eCOS_SELECT :
			Ret	= m_CostumeSelect.IsEndAnimation();
			break;

		case eCOS_SCENE_ID.eCOS_SET :
			Ret	= m_CostumeSet.IsEndAnimation();
			break;
		}

		return Ret;
	}

	//*****************************************
	//Json読み込み
	//*****************************************
	private void JsonLoad() {
		// No data is parsed here; the step only resets the sub counter and moves on to the intro
		// animations.
		m_iSubProgress	= 0;
		m_iMainProgress	= ( int )ePROG_UPDATE.ePROG_START;
	}

	//*****************************************
	//NW処理開始
	//*****************************************
	private void NetworkSceneStart() {
		switch( m_iSubProgress ) {
		case 0 :
			// Waits for any request already in flight, because CCostumeNetwork.Request ignores
			// calls while one is running.
			if( !GetComponent<CCostumeNetwork>().isRequest() ) {
				++m_iSubProgress;
			}
			break;

			//リクエスト
		case 1 :
			//リクエスト
			GetComponent<CCostumeNetwork>().Request( ( int )CCostumeNetwork.eREQUEST_TYPE.eREQUEST_SCENESTART );
			++m_iSubProgress;
			break;

			//レスポンス待ち
		case 2 :
			//通信中
			if( GetComponent<CCostumeNetwork>().isRequest() ) {
				// The method returns here and is called again next frame until the base Update
				// clears the request flag.
				break;
			}

			//通信終了後レスポンスチェック
			List<int>	ResponseCode = GetComponent<CCostumeNetwork>().GetStatusCodes();

			//エラーか
			if( ResponseCode.Count > 0 ) {
				// Example: codes {20003} fall through and count as success; codes {20003, 500} hit
				// default on 500, reset the sub step to 0, and the start request is sent again.
				foreach( int iCode in ResponseCode ) {
					switch( iCode ) {
					case 20003 :	//トレーニング所持長　これはスルーしないと帰ってこれない
						break;

					default :
						//リトライ
						m_iSubProgress	= 0;
						return;
					}
				}
			}

			//成功
			m_iMainProgress	= ( int )ePROG_UPDATE.ePROG_JSON;
			m_iSubProgress	= 0;
			break;
		}
	}

	//*****************************************
	//リリース
	//*****************************************
	private void Release() {
		//プレビューのリリース
		m_IdolPreview.Release();
	}

	//*****************************************
	//着せ替え状態へセットアップ
	//*****************************************
	private void SetupCostumeChange() {
		// Rebuilds the change view from the current parameters; TouchBackButton calls it before
		// the swap back, so the view is already filled when its in animation starts.
		m_CostumeChange.SetNow();
	}

	//*****************************************
	//着せ替え変更状態へセットアップ
	//*****************************************
	private void SetupCostumeSelect( int a_ChangeType ) {
		// The slot type (1 to 4, from the change view's buttons) is assigned before SetNow runs on
		// the select view.
		m_CostumeSelect.m_CosSceneType	= a_ChangeType;
		m_CostumeSelect.SetNow();
	}

	//*****************************************
	//着用確認状態へセットアップ
	//*****************************************
	private void SetupCostumeSet() {
		m_CostumeSet.SetNow();
	}

	//*****************************************
	//着せ替えを着用変更へ
	//*****************************************
	public void CostumeChangeToSelect() {
		//着用変更へ
		SetupCostumeSelect( m_CostumeChange.m_ChangeType );

		//着用変更画面へ
		StartCoroutine( CostumeViewChangeWait( eCOS_SCENE_ID.eCOS_CHANGE, eCOS_SCENE_ID.eCOS_SELECT ) );
	}

	//*****************************************
	//着せ替えを着用確認へ
	//*****************************************
	public void CostumeChangeToSet() {
		//着用選択へ
		SetupCostumeSet();

		//着用確認へ
		StartCoroutine( CostumeViewChangeWait( eCOS_SCENE_ID.eCOS_CHANGE, eCOS_SCENE_ID.eCOS_SET ) );
	}

	//*****************************************
	//シーン遷移
	//*****************************************
	public void ChangeScene( CCommonMenu a_menu ) {
		// Menu clicks are disabled; another call before the scene changes would overwrite
		// m_iMoveSceneID.
		a_menu.SetClickActive(false);

		// コントロールマスク
		CMonoSingleton<CControlMask>.Instance.SetActive( true );

		//エンド
		m_iMainProgress	= ( int )ePROG_UPDATE.ePROG_END_ANIM;
		// This jumps from whatever progress state is active into ePROG_END_ANIM, even one before
		// ePROG_MAIN.
		m_iMoveSceneID	= a_menu.m_SceneID;
	}

	//*****************************************
	//シーン遷移
	//*****************************************
	public void ChangeAthorScene( CAthorMenu a_menu ) {
		// コントロールマスク
		CMonoSingleton<CControlMask>.Instance.SetActive( true );

		//エンド
		m_iMainProgress	= ( int )ePROG_UPDATE.ePROG_END_ANIM;
		// Same as ChangeScene, except that the menu's click state is left as it is.
		m_iMoveSceneID	= a_menu.m_SceneID;
	}

	//*****************************************
	//バックボタン
	//*****************************************
	public void TouchBackButton() {
		// What the back button does depends on the view on screen; only the change view leaves the
		// scene.
		switch( m_SceneID ) {
			//トップへ戻る
		case eCOS_SCENE_ID.eCOS_CHANGE :
			// コントロールマスク
			CMonoSingleton<CControlMask>.Instance.SetActive( true );

			//エンド
			m_iMainProgress	= ( int )ePROG_UPDATE.ePROG_END_ANIM;
			m_iMoveSceneID	= ( int )CSceneList.eSCENE.eMANAGE;
			break;

			//着せ替えの着せ替えへ戻る
		case eCOS_SCENE_ID.eCOS_SELECT :
			// Exit is called only on the select view; the set view path goes straight to setup.
			m_CostumeSelect.Exit();
			SetupCostumeChange();
			StartCoroutine( CostumeViewChangeWait( eCOS_SCENE_ID.eCOS_SELECT, eCOS_SCENE_ID.eCOS_CHANGE ) );
			break;

			//着用確認の着せ替えへ戻る
		case eCOS_SCENE_ID.eCOS_SET :
			SetupCostumeChange();
			StartCoroutine( CostumeViewChangeWait( eCOS_SCENE_ID.eCOS_SET, eCOS_SCENE_ID.eCOS_CHANGE ) );
			break;

			//着用詳細→着用選択へ
		case eCOS_SCENE_ID.eCOS_INFO :
			// The info state does nothing here, so the back button has no effect while it is the
			// current id.
			break;
		}
	}

	//*****************************************
	//着替えビューチェンジ待ち
	//*****************************************
	private IEnumerator CostumeViewChangeWait( eCOS_SCENE_ID a_NowSceneID, eCOS_SCENE_ID a_NextSceneID ) {
		// コントロールマスク
		CMonoSingleton<CControlMask>.Instance.SetActive( true );

		//現在の画面

		//ウィンドウアウトを待つ
		switch( a_NowSceneID ) {
		// The outgoing view plays its out animation, then one frame is yielded before
		// IsEndAnimation is polled every frame; the incoming view was already filled by the
		// caller's Setup call.
		case eCOS_SCENE_ID.eCOS_CHANGE :
			m_CostumeChange.PlayAnimation( false, false );

			//１ウェイト(1フレームだと動いてないっぽい)
			yield return 0;

			while( !m_CostumeChange.IsEndAnimation() ) {
				yield return 0;
			}

			break;

		case eCOS_SCENE_ID.eCOS_SELECT :
			m_CostumeSelect.PlayAnimation( false, false );

			//１ウェイト(1フレームだと動いてないっぽい)
			yield return 0;

			while( !m_CostumeSelect.IsEndAnimation() ) {
				yield return 0;
			}

			break;

		case eCOS_SCENE_ID.eCOS_SET :
			m_CostumeSet.PlayAnimation( false, false );

			//１ウェイト(1フレームだと動いてないっぽい)
			yield return 0;

			while( !m_CostumeSet.IsEndAnimation() ) {
				yield return 0;
			}

			break;

		case eCOS_SCENE_ID.eCOS_INFO :
			// An info view as the source gets no out animation and no wait.
			break;
		}

		//次の画面

		//アニメーション再生
		switch( a_NextSceneID ) {
		// The in animation only starts here; it is not awaited, so the mask drops and m_SceneID
		// changes in this same frame. Until that point m_SceneID still names the old view, and
		// only the mask stops TouchBackButton from acting on it mid-swap.
		case eCOS_SCENE_ID.eCOS_CHANGE :
			m_CostumeChange.PlayAnimation( true, false );
			break;

		case eCOS_SCENE_ID.eCOS_SELECT :
			m_CostumeSelect.PlayAnimation( true, false );
			break;

		case eCOS_SCENE_ID.eCOS_SET :
			m_CostumeSet.PlayAnimation( true, false );
			break;

		case eCOS_SCENE_ID.eCOS_INFO :
			m_CostumeInfoDialog.PlayAnimation( true );
			break;
		}

		//コントロールマスクターンオフ
		CMonoSingleton<CControlMask>.Instance.SetActive( false );

		//今のシーン書き換え
		m_SceneID	= a_NextSceneID;
	}
}
