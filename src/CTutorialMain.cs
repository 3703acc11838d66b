/*
 * Runs a tutorial overlay as a per-frame state machine stepped by Update. TutorialStart records
 * the scene and enters eLOAD. The states then load and parse the JSON table, pick the entry for
 * the scene and ask the server whether it was already seen. Next they load the page atlas and
 * character model, play the intro with the model walking in, and wait in eACTIVE for the page and
 * cancel buttons. Finally they play the outro, record the tutorial as seen and release resources
 * in eEND before returning to eSTART, which IsEnd reports. Most transitions add one to the enum,
 * so the declared order of eSTATE is the order the flow follows. Tween completion callbacks chain
 * the model's turn after its walk.
 */
using UnityEngine;
using JsonFx.Json;			// json用

/// <summary>
/// コントロール用クラス
/// </summary>
public class CTutorialMain : CMonoSingleton<CTutorialMain> {

	/// <summary>
	/// 画面ステート
	/// </summary>
	private enum eSTATE
	{
		/// <summary>
		/// Doubles as idle and finished: Update does nothing here.
		/// </summary>
		eSTART 			= 0,	// 開始/終了
		eLOAD,					// アセットを読み込む
		eLOAD_WAIT,				// アセットのロード待ち
		eTABLE,					// テーブルチェック

		eGET_NETWORK,			// ネットワーク通信（チュートリアルを初めて見たかを確認）
		eGET_NETWORK_WAIT,		// ネットワーク通信待ち

		eSETUP,					// 動的画像表示

		eIN_ANIM,				// イン処理
		eIN_ANIM_CHARA,			// イン処理：アニメ再生
		eIN_ANIM_WAIT,			// イン処理：アニメ終了待ち

		eACTIVE,				// 活動状態
		/// <summary>
		/// OnCancelClick enters this state directly; from here states again advance by one, so
		/// reordering them changes the outro sequence.
		/// </summary>
		eOUT_MODEL,				// アウト処理：モデル
		eOUT_ANIM,				// アウト処理：本体
		eOUT_ANIM_WAIT,			// アウト処理：本体終了待ち
		eOUT_MODEL_WAIT,		// アウト処理：モデル終了待ち

		eSET_NETWORK,			// ネットワーク通信（チュートリアル見ました）
		eSET_NETWORK_WAIT,		// ネットワーク通信待ち

		eEND,					// 画面終了
	}
	
	// 画面進行ステート
	eSTATE	m_State;
	
	// 現在のページ数（0から始まるのも注意な）
	int		m_PageIndex;

	// シーンID
	int		m_SceneID;

	// リソース
	int		m_JsonHandle = -1;
	int		m_AtlasHandle = -1;

	// ボイス再生中のハンドル
	int		m_iVoiceHandle = -1;

	// テーブル
	CTutorialResource	m_TutorialData;
	/// <summary>
	/// Entry for m_SceneID, null until eTABLE runs; the getter helpers below return empty defaults
	/// while it is null.
	/// </summary>
	CTutorialResource.CTutorialData m_Tutorial;
	
	// アニメーター
	[SerializeField]
	Animator	m_Anim;
	
	// 画像
	[SerializeField]
	UISprite	m_MainTexture;
	[SerializeField]
	UILabel		m_Title;
	[SerializeField]
	UILabel		m_NowPage;
	[SerializeField]
	UILabel		m_MaxPage;
	[SerializeField]
	GameObject	m_PrevButton;
	[SerializeField]
	GameObject	m_NextButton;

	// キャラモデル
	[SerializeField]
	CTutorialChara		m_Chara;

	// キャラモデルアニメ用
	GameObject m_ModelRoot;
	Animator m_ModelAnim;

	// チュートリアルネットワーク
	[SerializeField]
	private CTutorialNetwork	m_Network;

	/// <summary>
	/// ゲーム開始
	/// </summary>	
	public void TutorialStart(int a_SceneID)
	{
		// Input is masked for the whole load and intro. eIN_ANIM_WAIT lifts the mask, and
		// OnCancelClick sets it again for the outro.
		CMonoSingleton<CControlMask>.Instance.SetActive(true);
		m_State = eSTATE.eLOAD;
		// -1 marks no handle; eTABLE and eEND test for it before unloading.
		m_JsonHandle = -1;	
		m_AtlasHandle = -1;	
		
		m_PageIndex = 0;
		m_SceneID = a_SceneID;

		m_iVoiceHandle = -1;
	}

	/// <summary>
	/// ゲーム終わってるかどうかチェック
	/// </summary>	
	public bool IsEnd()
	{
		return (m_State == eSTATE.eSTART );
	}
	
	// Update is called once per frame
	void Update () {
	
		switch( m_State )
		{
		case eSTATE.eSTART:
			break;

		case eSTATE.eLOAD:
			m_JsonHandle = CMonoSingleton<CResourceManager>.Instance.Load( (int)CDefine.FILE_CATEGORY.kJSON, (int)CResourcePathManager.FILE_APACK_JSON.tutorial);
			m_State = (eSTATE)((int)m_State + 1);
			break;
			
		case eSTATE.eLOAD_WAIT:
			if( CMonoSingleton<CResourceManager>.Instance.IsLoadEnd(m_JsonHandle) ){
				m_State = (eSTATE)((int)m_State + 1);
			}
			break;
		case eSTATE.eTABLE:
		{
			// テーブルをデシリアライズ
			var JsonText = CMonoSingleton<CResourceManager>.Instance.GetTableData( m_JsonHandle );
			m_TutorialData = JsonReader.Deserialize<CTutorialResource>(JsonText);
			
			// 不要になったので破棄
			if( m_JsonHandle != -1 ){
				CMonoSingleton<CResourceManager>.Instance.Unload( m_JsonHandle );
				m_JsonHandle = -1;
			}
			
			// 存在するシーンＩＤかどうか
			m_Tutorial = m_TutorialData.GetTutorialData(m_SceneID);
			// A scene with no entry goes straight to eEND, which releases whatever is held and
			// returns to eSTART without showing anything.
			if(m_Tutorial == null)
			{
				// シーンＩＤが定義されていない
				Debug.Log("Tutorial Not Found");
				m_State = eSTATE.eEND;
				break;
			}
		
			// 現在のシーンID用のチュートリアルリソース
			m_State = (eSTATE)((int)m_State + 1);
		}
		break;

		case eSTATE.eGET_NETWORK:
			m_Network.SetTutorialID( m_Tutorial.ID );
			m_Network.Request( (int)CTutorialNetwork.eREQUEST_TYPE.eREQUEST_GET );
			m_State = (eSTATE)((int)m_State + 1);
			break;
			
		case eSTATE.eGET_NETWORK_WAIT:
			if( m_Network.isRequest() == false ) {
				// A flag of 1, the value eSET_NETWORK stores after a full showing, skips the
				// overlay and goes to eEND.
				if( m_Network.GetTutorialFlag() == 1 ){
					Debug.Log("Tutorial Flag On");
					m_State = eSTATE.eEND;
					break;
				}
			
				// The atlas is loaded only after the network check, so a skipped tutorial never
				// loads it.
				var id = GetAtlasID();
				m_AtlasHandle = CMonoSingleton<CResourceManager>.Instance.Load( (int)CDefine.FILE_CATEGORY.k2D, id);
				m_State = (eSTATE)((int)m_State + 1);
			}
			break;

		// 動的テクスチャー化
		case eSTATE.eSETUP:
			if( CMonoSingleton<CResourceManager>.Instance.IsLoadEnd(m_AtlasHandle) ){
				// The model load starts only once the atlas is ready. Setup fills in the first
				// page while the model loads, and eIN_ANIM waits for it.
				m_Chara.LoadRequest();
				Setup();
				m_State = (eSTATE)((int)m_State + 1);
			}			
			break;
			
		// イン処理
		case eSTATE.eIN_ANIM:
			if(m_Chara.IsLoad() == true){ break; }	// まだキャラクターのロードが終わっていません
			
			// The tweens below act on the CTutorialChara object, while m_ModelAnim is the loaded
			// model's Animator.
			m_ModelRoot = m_Chara.gameObject;
			
			// モデルに設定されているアニメーター（アニメRoot.A00_P_Root_001m_CGSの方）	
			m_ModelAnim = m_Chara.GetAnim();

			// ページ数ボタンによるギミックの表示制御
			UpdateButton();
			
			CMonoSingleton<CSoundManager>.Instance.Play(CSoundManager.eSoundType.eST_VOICE, 8, 12, false, 0, false);
			m_Anim.Play("TutorialIn");
			m_State = (eSTATE)((int)m_State + 1);
			break;
			
		case eSTATE.eIN_ANIM_CHARA:
			// This waits each frame until the intro finishes, then starts the model movement and
			// advances one state.
			var info = m_Anim.GetCurrentAnimatorStateInfo(0);	// Layer(0)を指定
			if(info.normalizedTime < 1.0f)
			{
				break;
			}
			
			// キャラモデルの移動アニメーションをつける
			var tweenPos = m_ModelRoot.GetComponent<TweenPosition>();
			// Any earlier TweenPosition is removed and a fresh one added, so its callback list
			// holds only this run's handler.
			Destroy(tweenPos);
			// The model is turned 90 degrees on Y, then walks to the origin over 0.4 seconds;
			// TweenPositionEnd then turns it back.
			m_ModelRoot.transform.localRotation = Quaternion.Euler(new Vector3(0.0f, 90.0f, 0.0f));
			tweenPos = m_ModelRoot.AddComponent<TweenPosition>();
			// 移動処理
			tweenPos.from = m_ModelRoot.transform.localPosition;
			tweenPos.to = new Vector3(0.0f, 0.0f, 0.0f);
			tweenPos.duration = 0.4f;
			var endEvent = new EventDelegate();
			endEvent.target = this;
			// The callback is bound by method name, so renaming TweenPositionEnd breaks the chain
			// without a compile error.
			endEvent.methodName = "TweenPositionEnd";
			tweenPos.onFinished.Add( endEvent );
			
			m_State = (eSTATE)((int)m_State + 1);
			break;
			
		case eSTATE.eIN_ANIM_WAIT:
			tweenPos = m_ModelRoot.GetComponent<TweenPosition>();
			// A finished tween is no longer enabled. This check ends the intro; input is then
			// unmasked and one of three voices starts.
			if(tweenPos.isActiveAndEnabled == false)
			{
				CMonoSingleton<CControlMask>.Instance.SetActive(false);
				
				// ボイス再生開始
				int rnd = Random.Range(0,3);	// ボイスは3つ（ 9_1162～1164）
				m_iVoiceHandle = CMonoSingleton<CSoundManager>.Instance.Play(CSoundManager.eSoundType.eST_VOICE, 9, 1162 + rnd, false, 0, false);

				m_State = (eSTATE)((int)m_State + 1);
			}
			break;
			
		// プレイ中
		case eSTATE.eACTIVE:
			// Idle. Only the button handlers, which all require this state, move on from here.
			break;
			
		case eSTATE.eOUT_MODEL:
		{
			// Reuses the TweenRotation and TweenPosition created during the intro, retargeting
			// them to turn the model to -90 on Y and slide it 0.04 units left.
			var tweenRotate = m_ModelRoot.GetComponent<TweenRotation>();
			tweenRotate.from = new Vector3(0.0f, 0.0f, 0.0f);
			tweenRotate.to = new Vector3(0.0f, -90.0f, 0.0f);
			tweenRotate.duration = 0.3f;
			tweenRotate.ResetToBeginning();
			tweenRotate.PlayForward();
			var tweenMove = m_ModelRoot.GetComponent<TweenPosition>();
			tweenMove.from = new Vector3(0.0f, 0.0f, 0.0f);
			tweenMove.to = new Vector3(-0.04f, 0.0f, 0.0f);
			tweenMove.duration = 0.8f;
			tweenMove.ResetToBeginning();
			tweenMove.PlayForward();
			
			// Clearing WalkEnd takes the model out of the idle loop that TweenRotateEnd switched
			// on.
			m_ModelAnim.SetBool("WalkEnd", false);
			
			m_State = (eSTATE)((int)m_State + 1);
			break;
		}
		
		case eSTATE.eOUT_ANIM:
			m_Anim.Play("TutorialOut");
			m_State = (eSTATE)((int)m_State + 1);
			break;
		case eSTATE.eOUT_ANIM_WAIT:
			var Oinfo = m_Anim.GetCurrentAnimatorStateInfo(0);	// Layer(0)を指定			
			// The outro is done once layer 0 reaches normalizedTime 1.
			if(Oinfo.normalizedTime >= 1.0f)
			{
				m_State = (eSTATE)((int)m_State + 1);
			}
			break;
			
		case eSTATE.eOUT_MODEL_WAIT:
			// Waits for the 0.8 second slide; the 0.3 second turn finishes earlier and is not
			// polled.
			tweenPos = m_ModelRoot.GetComponent<TweenPosition>();
			if(tweenPos.isActiveAndEnabled == false)
			{
				m_State = (eSTATE)((int)m_State + 1);
			}
			break;

		case eSTATE.eSET_NETWORK:
			// Marks the tutorial seen on the server, using the ID set in eGET_NETWORK.
			m_Network.SetTutorialFlag( 1 );
			m_Network.Request( (int)CTutorialNetwork.eREQUEST_TYPE.eREQUEST_SET );
			m_State = (eSTATE)((int)m_State + 1);
			break;
			
		case eSTATE.eSET_NETWORK_WAIT:
			if( m_Network.isRequest() == false ) {
				m_State = (eSTATE)((int)m_State + 1);
			}
			break;

		case eSTATE.eEND:
			// eEND is reached after a full run and also from the eTABLE and eGET_NETWORK_WAIT
			// skips. Each release step handles the case where nothing was loaded: this check uses
			// -1, and Release checks its own handle and model.
			if( m_AtlasHandle != -1 ){
				CMonoSingleton<CResourceManager>.Instance.Unload( m_AtlasHandle );
				m_AtlasHandle = -1;
			}
			m_Chara.Release();		// キャラモデル
			CMonoSingleton<CControlMask>.Instance.SetActive(false);
			m_State = eSTATE.eSTART;
			break;
		}
	}
	
	/// <summary>
	/// 位置修正アニメーションが終わったのでローカルＹ回転アニメーションを再生させる
	/// </summary>
	public void TweenPositionEnd()
	{
		// Replaces any TweenRotation with one that turns from the model's current angle, 90 after
		// the intro, back to 0 over 0.2 seconds, then calls TweenRotateEnd.
		var tweenRot = m_ModelRoot.GetComponent<TweenRotation>();
		Destroy(tweenRot);
		tweenRot = m_ModelRoot.AddComponent<TweenRotation>();
		tweenRot.from = m_ModelRoot.transform.localRotation.eulerAngles;
		tweenRot.to = new Vector3(0.0f, 0.0f, 0.0f);
		tweenRot.duration = 0.2f;
		var endEvent = new EventDelegate();
		endEvent.target = this;
		endEvent.methodName = "TweenRotateEnd";
		tweenRot.onFinished.Add( endEvent );
	}
	
	/// <summary>
	/// 回転値修正アニメーションが終わったので待機モーションへ移行
	/// </summary>
	public void TweenRotateEnd()
	{
		// 再生中の時だけ呼ばれるように
		if(m_State == eSTATE.eACTIVE)
		{
			// Animatorを介しての待機モーション移行　WalkEnd to MotionLoop
			m_ModelAnim.SetBool("WalkEnd", true);
		}
	}

	/// <summary>
	/// UI部分の表示処理
	/// </summary>
	private void Setup()
	{
		// アトラス
		GameObject prefabTop = CMonoSingleton<CResourceManager>.Instance.GetData( m_AtlasHandle ) as GameObject;
		// The loaded 2D asset is a prefab carrying the atlas; pages switch sprites inside it by
		// name.
		m_MainTexture.atlas = prefabTop.GetComponent<UIAtlas>();
		m_MainTexture.spriteName = GetTextureName(m_PageIndex);

		m_Title.text = GetTitle();		
		// Labels are 1-based: index 0 shows as 1, out of the texture count.
		m_NowPage.text = (m_PageIndex + 1).ToString();
		m_MaxPage.text = (GetPageNum()).ToString();
	}

	/// <summary>
	/// ページ数に応じて前後ボタンの表示を切り替える
	/// </summary>
	private void UpdateButton()
	{

		// ページ数が1ページしかない時（進む戻る必要ない）
		if(GetPageNum() <= 1){
			// With zero or one page, both buttons are hidden.
			m_PrevButton.SetActive(false);
			m_NextButton.SetActive(false);
		}
		// ページ数が複数あって表示しているのが1枚目の場合
		else if(m_PageIndex == 0){
			m_PrevButton.SetActive(false);
			m_NextButton.SetActive(true);
		}
		// ページ数が複数あって表示しているのが最後の場合
		else if(m_PageIndex == GetPageNum() - 1){
			m_PrevButton.SetActive(true);
			m_NextButton.SetActive(false);
		}
		// ページ数が複数あって表示しているのがまんなかくらい
		else{
			m_PrevButton.SetActive(true);
			m_NextButton.SetActive(true);
		}
	}
	
	/// <summary>
	/// Prevボタンを押したら前のページに戻る
	/// </summary>
	public void OnPrevClick()
	{		
		if(m_State != eSTATE.eACTIVE){ return;}

		m_PageIndex--;	// ページ数減算
		// Clamps at 0, so Prev on the first page just redraws page 1.
		if(m_PageIndex <= 0)						// 最大・最小値修正
			m_PageIndex = 0;
		
		m_MainTexture.spriteName = GetTextureName(m_PageIndex);		// テクスチャーの変更
		
		m_NowPage.text = (m_PageIndex + 1).ToString();

		UpdateButton();		// ページアイコンの表示変更
	}

	/// <summary>
	/// Nextボタンを押したら次のページに進む
	/// </summary>
	public void OnNextClick()
	{		
		if(m_State != eSTATE.eACTIVE){ return;}

		int page = GetPageNum();

		m_PageIndex++;	// ページ数加算
		// Clamps to the last index: with 3 pages, pressing Next at index 2 leaves it at 2.
		if(m_PageIndex >= page - 1)					// 最大・最小値修正
			m_PageIndex = page - 1;

		m_MainTexture.spriteName = GetTextureName(m_PageIndex);		// テクスチャーの変更	
		
		m_NowPage.text = (m_PageIndex + 1).ToString();

		UpdateButton();		// ページアイコンの表示変更
	}

	
	/// <summary>
	/// Cancelボタンを押したらシーンを終了する
	/// </summary>	
	public void OnCancelClick()
	{
		if(m_State != eSTATE.eACTIVE){ return;}
		// Masks input for the whole outro; eEND removes the mask.
		CMonoSingleton<CControlMask>.Instance.SetActive(true);
		// ボイスのストップ
		if( m_iVoiceHandle != -1 )
		{
			// Stops only the voice started in eIN_ANIM_WAIT.
			CMonoSingleton<CSoundManager>.Instance.Stop( CSoundManager.eSoundType.eST_VOICE, m_iVoiceHandle );
		}
		
		// Jumps past the idle state into the outro chain.
		m_State = eSTATE.eOUT_MODEL;
	}

	/// <summary>
	/// 今見ているページのタイトル取得
	/// </summary>
	private string GetTitle()
	{
		string pass = string.Empty;
		// 存在しているかどうかのより
		if(m_Tutorial != null)
		{
			pass = m_Tutorial.Title;	// タイトル
		}		
		
		return pass;
	}
	
	/// <summary>
	/// 今見ているチュートリアルのページ数取得
	/// </summary>
	private int GetPageNum()
	{
		int pass = 0;
		// 存在しているかどうかのより
		if(m_Tutorial != null)
		{
			// The count is the texture array length, but GetTextureName finds pages by ID rather
			// than position, so every page resolves only if the IDs run from 0 to Length-1.
			pass = m_Tutorial.Texture.Length;	// テクスチャー数
		}		
		
		return pass;
	}
	
	/// <summary>
	/// ページ番号を渡すと今見ているテクスチャ名を持ってくる
	/// </summary>
	private string GetTextureName(int a_Index)
	{
		string pass = string.Empty;
		
		// 存在しているかどうかのより
		if(m_Tutorial != null)
		{
			for(int ii = 0 ; ii < m_Tutorial.Texture.Length ; ii ++)
			{
				// Matches on the texture's ID, not its array position; if nothing matches, the
				// sprite name is empty.
				if(a_Index == m_Tutorial.Texture[ii].ID)
				{
					pass = m_Tutorial.Texture[ii].Name;
					break;
				}
			}
		}
		return pass;
	}
	
	/// <summary>
	/// テクスチャのアトラスＩＤ取ってくる
	/// </summary>
	private int GetAtlasID()
	{
		// Returns -1 when no entry is selected.
		int pass = -1;
		
		// 存在しているかどうかのより
		if(m_Tutorial != null)
		{
			pass = m_Tutorial.AtlasID;	// アトラステクスチャー
		}		
		
		return pass;
	}	
}
