/*
 * Runs the resource and stage side of a scene driven by a script. Load is polled once per frame
 * and uses m_iLoadStep to first request the three script-category resources, then wait for them,
 * then hand them to m_ScriptEngine. Resource, background, actor and sound handles are plain ints,
 * with -1 meaning nothing is held, and every release path checks for -1 before unloading. Script
 * commands call back into the public methods to swap the background, attach and pose actors and
 * query voices. EndRelease walks the engine's CScriptParam slots to detach, stop and unload
 * everything the script left behind.
 */
using UnityEngine;

/// <summary>
/// スクリプトで動くシーンの基底 (アドベンチャー、ガチャ待ち)。
/// Holds the script engine and the windows the script draws into, loads the speaker table, the
/// script and its word table from the script category, and gives the script commands (CCmdTable)
/// what they change in the scene: background, fade, actors, back log. A derived scene creates the
/// engine with m_TextWindow after TextWindowCreate, calls Load until it answers true, then updates
/// the engine every frame.
/// </summary>
public class CAdventureBase : CSceneBase
{
	public const int kSPEAKER_TABLE_ID = 1;		// 発話者テーブルのデータID (スクリプトカテゴリ)
	public const int kTEXT_LINE_MAX = 3;		// テキストの行数
	public const int kSELECT_MAX = 3;			// 選択肢の数

	// UI
	[SerializeField]
	protected GameObject m_TextWindowObj = null;	// テキストウィンドウ
	[SerializeField]
	protected UILabel m_NameLabel = null;			// 発話者名
	[SerializeField]
	protected UILabel m_TextLabel1 = null;			// テキスト1行目
	[SerializeField]
	protected UILabel m_TextLabel2 = null;			// テキスト2行目
	[SerializeField]
	protected UILabel m_TextLabel3 = null;			// テキスト3行目
	[SerializeField]
	protected GameObject m_KeyWaitIcon = null;		// キー待ちアイコン
	[SerializeField]
	protected GameObject m_SelectWindowObj = null;	// 選択肢ウィンドウ
	[SerializeField]
	protected UILabel m_SelectLabel1 = null;		// 選択肢1
	[SerializeField]
	protected UILabel m_SelectLabel2 = null;		// 選択肢2
	[SerializeField]
	protected UILabel m_SelectLabel3 = null;		// 選択肢3
	[SerializeField]
	protected UIWidget m_FadeWidget = null;			// スクリプトのフェード
	[SerializeField]
	protected GameObject m_BGRoot = null;			// 背景の親

	// スクリプト
	protected CScriptEngine		m_ScriptEngine = null;
	protected CAdvTextWindow	m_TextWindow = null;
	protected CAdvSelectWindow	m_SelectWindow = null;
	protected CFade				m_Fade = null;

	// 時間
	protected float m_fDeltaTime;		// このフレームの経過時間 (加速込み)
	protected float m_fAccelTime;		// 加速倍率
	protected float m_fAdvTime;			// スクリプトの経過時間
	protected float m_fAutoTime;		// 文字送り終了からの時間 (自動送り)

	// コマンドごとの対象番号 (派生シーンが使う)
	protected int[] m_iTargetIdx;

	// リソース
	protected int m_iScriptID;			// スクリプトのデータID
	protected int m_iWordsID;			// 単語テーブルのデータID
	/// <summary>
	/// These are handles from CResourceManager.Load, with -1 meaning nothing is held. IsLoadEnd
	/// treats -1 as finished, GetLoadData treats it as having no data, and EndRelease skips it when
	/// unloading.
	/// </summary>
	int m_iSpeakerHandle;
	int m_iScriptHandle;
	int m_iWordsHandle;
	/// <summary>
	/// This is Load's state: 0 sends the three requests, 1 waits and then analyzes, and anything
	/// higher returns true at once. Only Initialize sets it back to 0, so loading another script
	/// needs Initialize before Load again.
	/// </summary>
	int m_iLoadStep;

	// 背景
	int m_iBGHandle;
	/// <summary>
	/// Holds the ID of the background on screen, or 0 when there is none. SetBackGround writes it
	/// and ReleaseBackGround clears it.
	/// </summary>
	int m_iBGResourceID;
	GameObject m_BGObj;

	// 一時停止
	protected bool m_bIdolPause;

	/// <summary>
	/// 初期化 (Start で呼ぶ)
	/// </summary>
	protected void Initialize()
	{
		// Handles start at -1 rather than 0 because the release code only skips -1, so a 0 would
		// be handed to Unload as a real handle.
		m_fDeltaTime = 0.0f;
		m_fAccelTime = 1.0f;
		m_fAdvTime = 0.0f;
		m_fAutoTime = 0.0f;
		m_iScriptID = 0;
		m_iWordsID = 0;
		m_iSpeakerHandle = -1;
		m_iScriptHandle = -1;
		m_iWordsHandle = -1;
		m_iLoadStep = 0;
		m_iBGHandle = -1;
		m_iBGResourceID = 0;
		m_BGObj = null;
		m_bIdolPause = false;
	}

	//-------------------------------------------------------------------
	// リソース
	//-------------------------------------------------------------------
	public void SetScriptNum( int a_iScriptID )
	{
		m_iScriptID = a_iScriptID;
	}

	public void SetWordsNum( int a_iWordsID )
	{
		m_iWordsID = a_iWordsID;
	}

	/// <summary>
	/// 発話者テーブル・スクリプト・単語テーブルを読み、エンジンに解析させる。終わったら true。
	/// データIDが0のものは読まない。エンジンを作ってから呼ぶこと。
	/// </summary>
	protected bool Load()
	{
		CResourceManager Resource = CMonoSingleton<CResourceManager>.Instance;
		switch( m_iLoadStep )
		{
		// The first call only sends requests and returns false, so the caller must keep calling
		// Load on later frames.
		case 0:
			m_iSpeakerHandle = Resource.Load( (int)CDefine.FILE_CATEGORY.kSCRIPT, kSPEAKER_TABLE_ID );
			m_iScriptHandle = Resource.Load( (int)CDefine.FILE_CATEGORY.kSCRIPT, m_iScriptID );
			m_iWordsHandle = Resource.Load( (int)CDefine.FILE_CATEGORY.kSCRIPT, m_iWordsID );
			m_iLoadStep++;
			return false;

		case 1:
			// Each handle is checked on its own. A -1 handle counts as done, so a resource that
			// was never requested never holds up the wait.
			if( !IsLoadEnd( m_iSpeakerHandle ) || !IsLoadEnd( m_iScriptHandle ) || !IsLoadEnd( m_iWordsHandle ) )
			{
				return false;
			}
			// The speaker table goes to the engine before the script. If either one's data is
			// null, its Analyze call is skipped.
			Object Speaker = GetLoadData( m_iSpeakerHandle );
			if( Speaker != null )
			{
				m_ScriptEngine.AnalyzeSpeakerTable( Speaker );
			}
			Object Script = GetLoadData( m_iScriptHandle );
			if( Script != null )
			{
				// The word table is passed along with the script. It is null when m_iWordsHandle
				// is -1 or when its data is missing.
				m_ScriptEngine.AnalyzeScript( Script, GetLoadData( m_iWordsHandle ) );
			}
			else if( m_iScriptID != 0 )
			{
				Debug.LogError( "CAdventureBase: no script " + m_iScriptID );
			}
			// Once past step 1, every later call falls through to the final return true without
			// touching the handles again.
			m_iLoadStep++;
			return true;
		}
		return true;
	}

	/// <summary>
	/// A handle of -1 returns true without asking the resource manager.
	/// </summary>
	static bool IsLoadEnd( int a_iHandle )
	{
		return a_iHandle == -1 || CMonoSingleton<CResourceManager>.Instance.IsLoadEnd( a_iHandle );
	}

	static Object GetLoadData( int a_iHandle )
	{
		// A handle of -1 yields null without asking the resource manager.
		return ( a_iHandle == -1 ) ? null : CMonoSingleton<CResourceManager>.Instance.GetData( a_iHandle );
	}

	//-------------------------------------------------------------------
	// ウィンドウ
	//-------------------------------------------------------------------
	/// <summary>
	/// テキストウィンドウ・選択肢ウィンドウ・フェードを作る
	/// </summary>
	protected void TextWindowCreate()
	{
		m_TextWindow = new CAdvTextWindow();
		// The order of the label array fixes the order of the lines, with m_TextLabel1 shown
		// first.
		m_TextWindow.Create( m_TextWindowObj, m_NameLabel, new UILabel[ kTEXT_LINE_MAX ] { m_TextLabel1, m_TextLabel2, m_TextLabel3 }, m_KeyWaitIcon );
		CAsGetNowPlayerStatusAll Player = CMonoSingleton<CParamManager>.Instance.m_PlayerParam.GetPlayerParam();
		// The player name is set only when player parameters exist; otherwise the window keeps its
		// own default.
		if( Player != null )
		{
			m_TextWindow.SetPlayerName( Player.name );
		}

		m_SelectWindow = new CAdvSelectWindow();
		// CCmdTable's CmdSelect always reads kSELECT_MAX word numbers, which matches the labels
		// given here.
		m_SelectWindow.Create( m_SelectWindowObj, new UILabel[ kSELECT_MAX ] { m_SelectLabel1, m_SelectLabel2, m_SelectLabel3 } );

		m_Fade = new CFade();
		m_Fade.Create( m_FadeWidget );
	}

	public CAdvTextWindow GetTextWindow()
	{
		return m_TextWindow;
	}

	public CAdvSelectWindow GetSelectWindow()
	{
		return m_SelectWindow;
	}

	public CFade GetFade()
	{
		return m_Fade;
	}

	public CScriptEngine GetScriptEngine()
	{
		return m_ScriptEngine;
	}

	/// <summary>
	/// 読んだ行をバックログへ (バックログのあるシーンで上書き)
	/// </summary>
	public virtual void AddBackLog( string a_sName, string a_sText )
	{
	}

	//-------------------------------------------------------------------
	// 背景
	//-------------------------------------------------------------------
	/// <summary>
	/// 背景の読み込み開始。ハンドルを返す (IDが0なら -1)
	/// </summary>
	public int LoadBackGround( int a_iResourceID )
	{
		// CmdBG polls IsLoadEndBackGround with the returned handle and then passes the same handle
		// to SetBackGround.
		return CMonoSingleton<CResourceManager>.Instance.Load( (int)CDefine.FILE_CATEGORY.kBG, a_iResourceID );
	}

	public bool IsLoadEndBackGround( int a_iHandle )
	{
		return IsLoadEnd( a_iHandle );
	}

	/// <summary>
	/// 読み込んだ背景に切り替える (前の背景は破棄)。-1 は背景なし。
	/// </summary>
	public void SetBackGround( int a_iHandle, int a_iResourceID )
	{
		// The release comes first so that the old object and its resource handle are freed before
		// the new handle replaces m_iBGHandle.
		ReleaseBackGround();
		m_iBGHandle = a_iHandle;
		// With handle -1 the stored ID becomes 0, so GetBackGroundID reports no background
		// whatever ID was passed.
		m_iBGResourceID = ( a_iHandle == -1 ) ? 0 : a_iResourceID;
		// The "as" cast yields null for a -1 handle or for data that is not a GameObject, and then
		// no object is created.
		GameObject Prefab = GetLoadData( a_iHandle ) as GameObject;
		if( Prefab != null )
		{
			m_BGObj = Instantiate<GameObject>( Prefab );
			// The object is parented under m_BGRoot and given zero position and unit scale, so the
			// prefab sits at the root's origin.
			m_BGObj.transform.parent = m_BGRoot.transform;
			m_BGObj.transform.localPosition = Vector3.zero;
			m_BGObj.transform.localScale = Vector3.one;
			m_BGObj.SetActive( true );
		}
		else if( a_iHandle != -1 )
		{
			// The warning appears only when a real handle produced no prefab, not when no
			// background was asked for.
			Debug.LogWarning( "CAdventureBase: no background " + a_iResourceID );
		}
	}

	/// <summary>
	/// 表示中の背景のリソースID (無ければ0)
	/// </summary>
	public int GetBackGroundID()
	{
		return m_iBGResourceID;
	}

	void ReleaseBackGround()
	{
		if( m_BGObj != null )
		{
			Destroy( m_BGObj );
			m_BGObj = null;
		}
		if( m_iBGHandle != -1 )
		{
			CMonoSingleton<CResourceManager>.Instance.Unload( m_iBGHandle );
			m_iBGHandle = -1;
		}
		m_iBGResourceID = 0;
	}

	//-------------------------------------------------------------------
	// アクター
	//-------------------------------------------------------------------
	/// <summary>
	/// キャラクターを作る (初期衣装)。ハンドルを返す。
	/// </summary>
	public int EntryActor( int a_iCharaID, int a_iClassID, int a_iMotionID )
	{
		// The component is created first and its parameters are filled afterwards. Attach takes
		// both and returns the handle that IsLoadEndActor, ShowActor and ExitActor expect.
		CCharacter Chara = CMonoSingleton<CActorManager>.Instance.CreateActorComponent<CCharacter>();
		CCharacter.CSetupParameter Param = new CCharacter.CSetupParameter();
		Param.Create();

		// 初期衣装のリソース
		CMstCharacter MstCharacter = CMonoSingleton<CTableManager>.Instance.m_MstCharacter;
		if( MstCharacter != null )
		{
			// This is a linear search for the master row with this character ID, and only the
			// first match is used. If there is no table or no match, the model IDs stay as
			// Param.Create left them.
			foreach( CMstCharacter.CMstCharacterData Data in MstCharacter.mst_character )
			{
				if( Data.id != a_iCharaID )
				{
					continue;
				}
				CCostumeParam Costume = CMonoSingleton<CParamManager>.Instance.m_CostumeParam;
				// Each part's resource is chosen from the character, that row's wear ID for the
				// part, and the class ID; the last argument is 1 for every part.
				Param.m_iModelIDList[ (int)CCharacterBase.CSetupParameter.eResourceType.eRT_HEAD ] = Costume.GetResourceID( a_iCharaID, Data.mst_wear_id_head, a_iClassID, 1 );
				Param.m_iModelIDList[ (int)CCharacterBase.CSetupParameter.eResourceType.eRT_BODY ] = Costume.GetResourceID( a_iCharaID, Data.mst_wear_id_upper, a_iClassID, 1 );
				Param.m_iModelIDList[ (int)CCharacterBase.CSetupParameter.eResourceType.eRT_HIP ] = Costume.GetResourceID( a_iCharaID, Data.mst_wear_id_lower, a_iClassID, 1 );
				Param.m_iModelIDList[ (int)CCharacterBase.CSetupParameter.eResourceType.eRT_ACC_1 ] = Costume.GetResourceID( a_iCharaID, Data.mst_wear_id_acce1, a_iClassID, 1 );
				Param.m_iModelIDList[ (int)CCharacterBase.CSetupParameter.eResourceType.eRT_ACC_2 ] = Costume.GetResourceID( a_iCharaID, Data.mst_wear_id_acce2, a_iClassID, 1 );
				break;
			}
		}
		Param.m_iMotionID = a_iMotionID;
		Param.m_iCategory = (int)CActorManager.DefaultCharacterCategory.eIDLE;
		Param.m_iMstIdolID = a_iCharaID;
		// The class ID is lowered by one and clamped at zero: 3 gives 2, while 1, 0 or -4 give 0,
		// so the uint cast never sees a negative value.
		Param.m_uiClassNum = (uint)Mathf.Max( a_iClassID - 1, 0 );

		return CMonoSingleton<CActorManager>.Instance.Attach( Chara, Param );
	}

	public bool IsLoadEndActor( int a_iHandle )
	{
		return CMonoSingleton<CActorManager>.Instance.IsLoadEnd( a_iHandle );
	}

	/// <summary>
	/// 読み込んだキャラクターを出してモーションを始める
	/// </summary>
	public void ShowActor( int a_iHandle )
	{
		// A handle that is unknown or belongs to a non-CCharacter actor makes this method do
		// nothing.
		CCharacter Chara = CMonoSingleton<CActorManager>.Instance.GetActor( a_iHandle ) as CCharacter;
		if( Chara != null )
		{
			Chara.SetActive( true );
			// The motion is started and then stopped at once when paused, so an actor that enters
			// during a pause stays still until AllIdolPause(false).
			Chara.GetMotion().PlayMotion();
			if( m_bIdolPause )
			{
				Chara.GetMotion().StopMotion();
			}
		}
	}

	public void ChangeActorMotion( int a_iHandle, int a_iMotionIndex, float a_fTime )
	{
		CActorBase Actor = CMonoSingleton<CActorManager>.Instance.GetActor( a_iHandle );
		// Actors without a motion are skipped, so a missing motion component is not an error here.
		if( Actor != null && Actor.GetMotion() != null )
		{
			Actor.GetMotion().ChangeMotion( a_iMotionIndex, a_fTime );
		}
	}

	public void ExitActor( int a_iHandle )
	{
		CMonoSingleton<CActorManager>.Instance.Detach( a_iHandle );
	}

	/// <summary>
	/// 全アイドル(アクターのモーション・口パク、ボイス)の一時停止と再開
	/// </summary>
	public void AllIdolPause( bool a_bPause )
	{
		// The flag is stored before the null check, so ShowActor honours it even when no engine or
		// script parameters exist yet.
		m_bIdolPause = a_bPause;
		CScriptParam Param = ( m_ScriptEngine != null ) ? m_ScriptEngine.GetScriptParam() : null;
		if( Param == null )
		{
			return;
		}

		// Every table in m_ActorParam is walked, not only the eACTOR one. Slots holding -1 and
		// actors without a motion are skipped.
		for( int i = 0; i < Param.m_ActorParam.Length; ++i )
		{
			for( int j = 0; j < Param.m_ActorParam[ i ].Length; ++j )
			{
				if( Param.m_ActorParam[ i ][ j ].m_iHandle == -1 )
				{
					continue;
				}
				CActorBase Actor = CMonoSingleton<CActorManager>.Instance.GetActor( Param.m_ActorParam[ i ][ j ].m_iHandle );
				if( Actor == null || Actor.GetMotion() == null )
				{
					continue;
				}
				if( a_bPause )
				{
					Actor.GetMotion().StopMotion();
				}
				else
				{
					Actor.GetMotion().PlayMotion();
				}
				// Lip movement is paused only for CCharacter actors; other actors just have their
				// motion stopped or played.
				CCharacter Chara = Actor as CCharacter;
				if( Chara != null )
				{
					Chara.PauseLip( a_bPause );
				}
			}
		}

		// Only the voice slots are paused; BGM and SE keep playing.
		CScriptParam.stSoundParam[] Voice = Param.m_SoundParam[ (int)CScriptParam.ePARAM_TYPE.eVOICE ];
		for( int j = 0; j < Voice.Length; ++j )
		{
			if( Voice[ j ].m_iHandle != -1 )
			{
				CMonoSingleton<CSoundManager>.Instance.Pause( CSoundManager.eSoundType.eST_VOICE, Voice[ j ].m_iHandle, a_bPause );
			}
		}
	}

	public bool IsIdolPause()
	{
		return m_bIdolPause;
	}

	/// <summary>
	/// ボイス再生中か
	/// </summary>
	public bool IsPlayingVoice()
	{
		// Returns true as soon as any voice slot holding a handle is still playing. With no engine
		// or parameters it returns false.
		CScriptParam Param = ( m_ScriptEngine != null ) ? m_ScriptEngine.GetScriptParam() : null;
		if( Param == null )
		{
			return false;
		}
		foreach( CScriptParam.stSoundParam Voice in Param.m_SoundParam[ (int)CScriptParam.ePARAM_TYPE.eVOICE ] )
		{
			if( Voice.m_iHandle != -1 && CMonoSingleton<CSoundManager>.Instance.IsPlaying( CSoundManager.eSoundType.eST_VOICE, Voice.m_iHandle ) )
			{
				return true;
			}
		}
		return false;
	}

	//-------------------------------------------------------------------
	// 終了
	//-------------------------------------------------------------------
	/// <summary>
	/// シーン終了共通処理: スクリプトが出したアクター・背景・音とスクリプトのリソースを解放する
	/// </summary>
	protected void EndRelease()
	{
		CScriptParam Param = ( m_ScriptEngine != null ) ? m_ScriptEngine.GetScriptParam() : null;
		if( Param != null )
		{
			for( int i = 0; i < Param.m_ActorParam.Length; ++i )
			{
				for( int j = 0; j < Param.m_ActorParam[ i ].Length; ++j )
				{
					// Actors are detached, but their slot handles are not reset one by one;
					// Param.Clear follows the sound stops.
					if( Param.m_ActorParam[ i ][ j ].m_iHandle != -1 )
					{
						ExitActor( Param.m_ActorParam[ i ][ j ].m_iHandle );
					}
				}
			}
			// スクリプトが鳴らした音 (BGM・SE・ボイス)
			StopScriptSound( Param, CScriptParam.ePARAM_TYPE.eBGM, CSoundManager.eSoundType.eST_BGM );
			StopScriptSound( Param, CScriptParam.ePARAM_TYPE.eSE, CSoundManager.eSoundType.eST_SE );
			StopScriptSound( Param, CScriptParam.ePARAM_TYPE.eVOICE, CSoundManager.eSoundType.eST_VOICE );
			// Clear runs only after all actors and sounds have been handled, because the loops
			// above read the handles it holds.
			Param.Clear();
		}

		// The background is released even when there are no script parameters.
		ReleaseBackGround();

		// After unloading, the handles are set back to -1 so that a second EndRelease does not
		// unload them again.
		int[] Handle = { m_iSpeakerHandle, m_iScriptHandle, m_iWordsHandle };
		foreach( int iHandle in Handle )
		{
			if( iHandle != -1 )
			{
				CMonoSingleton<CResourceManager>.Instance.Unload( iHandle );
			}
		}
		m_iSpeakerHandle = -1;
		m_iScriptHandle = -1;
		m_iWordsHandle = -1;

		if( m_TextWindow != null )
		{
			m_TextWindow.Close();
		}
	}

	/// <summary>
	/// Stops every held handle in one sound table without resetting it; EndRelease relies on
	/// Param.Clear for that.
	/// </summary>
	static void StopScriptSound( CScriptParam a_Param, CScriptParam.ePARAM_TYPE a_Slot, CSoundManager.eSoundType a_Type )
	{
		foreach( CScriptParam.stSoundParam Sound in a_Param.m_SoundParam[ (int)a_Slot ] )
		{
			if( Sound.m_iHandle != -1 )
			{
				CMonoSingleton<CSoundManager>.Instance.Stop( a_Type, Sound.m_iHandle );
			}
		}
	}
}
