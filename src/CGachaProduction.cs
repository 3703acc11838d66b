/*
 * Runs the gacha reveal scene as a state machine driven by Update: it loads the production and
 * wear-colour tables, creates the character, background and effect actors from them, waits until
 * every handle has finished loading, then steps Act once per frame until the scene changes.
 * Resource and actor handles share a -1 "unused" sentinel, so the load checks and Release simply
 * skip empty slots. Setup also fills a time-ordered sound table that ActSound plays against a
 * timer started when the curtain opens. The timer is advanced in Act, and a tap can skip it
 * forward. The production parameters come from a static create parameter that is copied into
 * m_ProductionInfo before anything loads.
 */
using UnityEngine;
using System;
using System.IO;
using System.Collections.Generic;

using JsonFx.Json;

public class CGachaProduction : CSceneBase
{
	/*----------------------------------------------------------------*/
	//!< structure for create.
	public class CGachaProductionCreateParam : CSceneBase.CCreateSceneParameter
	{
		/// <summary>
		/// Copied into m_ProductionInfo by CopyCreateParam; the scene reads nothing else from this
		/// wrapper.
		/// </summary>
		public stGachaProductionInfo	m_info;
	}

	//!< この演出を再生するために必要な情報.
	[System.Serializable]
	public struct stGachaProductionInfo
	{
		public int		m_CharacterID;				//!< キャラクターID.
		public int		m_ClassID;					//!< クラス.
		/// <summary>
		/// Expected range 1 to 4 (the eRARITY values); Setup subtracts 1 from it to index a
		/// four-entry texture array.
		/// </summary>
		public int		m_PresentBoxRarity;			//!< プレゼントBOXのレアリティ.
		/// <summary>
		/// Compared only against eEXPECT.eSMALL (0). Any other value, including 1, selects the
		/// large box model and the large effect.
		/// </summary>
		public int		m_PresentBoxExpectValue;	//!< プレゼントBOXの予想本数.
		public int		m_PresentBoxEffectRarity;	//!< プレゼントBOXエフェクトのレアリティ.
		/// <summary>
		/// Setup reads indexes 0 to 2 (left, centre, right), and each value is expected to be 1 to
		/// 4. For example, {1,3,4} loads CurtainTexture1, 3 and 4 and queues curtain sound cues 62,
		/// 63 and 64.
		/// </summary>
		public int[]	m_CurtainRarity;			//!< カーテンのレアリティ.
		public bool		m_isHeartEffect;			//!< ハート演出の有無.
		public int		m_CostumeID;				//!< 衣装ID.
		public int		m_GachaType;				//!< ガチャ種別.
		/// <summary>
		/// Stored as an int, not a bool, and passed unchanged to GetGachatypeDataList to pick the
		/// stage data.
		/// </summary>
		public int		m_isEventGacha;				//!< イベントガチャかどうか.
		/// <summary>
		/// When true, Setup creates a second, uncostumed character plus the freeze and wipe
		/// effects, and Act runs states 6 to 9 before the costume reveal.
		/// </summary>
		public bool		m_isFreeze;					//!< 氷結演出の有無.
		/// <summary>
		/// When true, the tap in Act state 104 leads to the storage-full popup in states 105 and
		/// 106 instead of going straight to the fade-in.
		/// </summary>
		public bool		m_isStorageOver;			//!< 共用衣装棚の容量超過.
	}

	/*----------------------------------------------------------------*/
	//!< structure.
	private class SoundPlayData
	{
		/// <summary>
		/// One scheduled sound. Setup builds these, ActSound plays each one once when the sound
		/// timer reaches m_fTime, and SkipActSound can mark one as played without playing it.
		/// </summary>
		public SoundPlayData(int a_Type, int a_FileID, int a_CueID, float a_Time)
		{
			m_iType		= a_Type;
			m_iFileID	= a_FileID;
			m_iCueID	= a_CueID;
			m_fTime		= a_Time;
			m_bPlayed	= false;
		}

		public int m_iType;		//!< type.
		public int m_iFileID;	//!< fileID.
		public int m_iCueID;	//!< cueID.
		public float m_fTime;	//!< 再生タイミング(秒).
		/// <summary>
		/// Set the first time the entry plays or is skipped, and never cleared, so no entry can
		/// play twice.
		/// </summary>
		public bool m_bPlayed;	//!< 再生済みフラグ.
	}

	/*----------------------------------------------------------------*/
	//!< enum.
	//!< ジャスト進出演出の状態.
	public enum eSTATE
	{
		/// <summary>
		/// Update advances through these one step per frame, except the two wait states, which hold
		/// until their check passes. After eEND the state becomes eMAX, which no case matches, so
		/// the scene change is requested only once.
		/// </summary>
		eSTART = 0,	//!< 開始.
		eLOAD,		//!< ロード.
		eLOAD_WAIT,	//!< ロード待ち.
		eSETUP,		//!< セットアップ.
		eSETUP_WAIT,//!< セットアップ待ち.
		eACT,		//!< アクト.
		eEND,		//!< 終了.
		eMAX,
	}
	//!< ボタンボックス画像.
	public enum eCURTAIN_STAGE
	{
		/// <summary>
		/// Declared but not read by this class; the curtain texture slots are indexed directly by
		/// eRESOURCE_HANDLE.
		/// </summary>
		eSTAGE_1 = 0,	// 1個
		eSTAGE_2,		// 3個
		eSTAGE_3,		// 5個
		eMAX,
	}
	//!< ガチャ予想時の本数.
	public enum eEXPECT
	{
		eSMALL = 0,	// 0~2
		eLARGE,		// 3~5
		eMAX,
	}
	//!< レアリティ.
	public enum eRARITY
	{
		/// <summary>
		/// Starts at 1 so it matches the rarity ids in the data. Subtracting 1 turns a rarity into
		/// an index into the four-entry texture, voice and lip arrays.
		/// </summary>
		eNORMAL = 1,// 非レア
		eSILVER,	// シルバー
		eGOLD,		// ゴールド
		eRAINBOW,	// レインボー
		/// <summary>
		/// Equal to eRAINBOW rather than one past it; the lip and voice lookups use it as an upper
		/// bound on the zero-based index.
		/// </summary>
		eMAX = 4,
	}

	//!< プレゼントBOXの種類 (レアリティと同じ値).
	public enum eBoxType
	{
		/// <summary>
		/// Mirrors eRARITY numerically, so a box type and a rarity can be compared as ints.
		/// </summary>
		eBOX_IRON = (int)eRARITY.eNORMAL,	// 鉄
		eBOX_SILVER,						// 銀
		eBOX_GOLD,							// 金
		eBOX_RAINBOW,						// 虹
	}
	//!< カーテンの位置 (m_CurtainRarity の添字).
	public enum eCurtainType
	{
		eLEFT = 0,		// 左
		eCENTER,		// 中央
		eRIGHT,			// 右
		eCURTAIN_MAX,
	}

	//!< アクターハンドル.
	private enum eACTOR_HANDLE
	{
		/// <summary>
		/// Each value indexes m_iActorHandle. A slot stays -1 when the matching actor is never
		/// created, for example the heart slot when m_isHeartEffect is false.
		/// </summary>
		eCHARA_NORMAL = 0,	//!< キャラ通常.
		eCHARA_COSTUME,		//!< キャラ衣装装着.
		eBG,				//!< 背景.
		eCURTAIN_EFF,		//!< カーテンエフェクト.
		ePRESENT_BOX,		//!< プレゼントBOX.
		ePRESENT_BOX_EFF,	//!< プレゼントBOXエフェクト.
		eSILHOUETTE,		//!< 頭部エフェクト.
		eWHITE_FADE,		//!< ホワイトフェードエフェクト.
		eRARITY_OBJ,		//!< レアリティオブジェクト.
		eHEART_OBJ,			//!< ハートオブジェクト.
		eFREEZE_OBJ,		//!< 氷エフェクト.
		eWIPE_OBJ,			//!< ワイプエフェクト.

		/// <summary>
		/// Sizes m_iActorHandle, so a new actor type must be added above this entry.
		/// </summary>
		eHANDLE_MAX,
	}

	//!< リソースハンドル.
	private enum eRESOURCE_HANDLE
	{
		/// <summary>
		/// Each value indexes m_iResourceHandle. The three curtain slots must stay consecutive,
		/// because Setup addresses them as eCURTAIN_TEX1 + i.
		/// </summary>
		ePRODUCTION_JSON_DATA = 0,	//!< 演出JSONデータ.
		eMST_JSON_DATA,				//!< MSTテーブルJSONデータ.
		eCURTAIN_TEX1,				//!< カーテン画像(1個).
		eCURTAIN_TEX2,				//!< カーテン画像(3個).
		eCURTAIN_TEX3,				//!< カーテン画像(5個).
		ePRESENTBOX_TEX,			//!< プレゼントBOX画像.
		ePRESENTBOX_EFF_TEX,		//!< プレゼントBOXエフェクト画像.
		eSILHOUETTE_TEX,			//!< キャラクター頭部画像.
		eTHUMBNAIL_TEX,				//!< サムネイル画像.

		/// <summary>
		/// Sizes m_iResourceHandle and bounds the loops in IsResourceLoadEnd and Release.
		/// </summary>
		eHANDLE_MAX,
	}

	//!< divide.
	#region ユーザー変数

	//!< constant.
	private const float kWIPE_FADE_TIME				= 1.5f;						//!< ワイプフェードの消費時間(秒).
	/// <summary>
	/// 34/60 ≈ 0.567 seconds, the time between the wipe starting and the frozen character being
	/// hidden in Act state 9.
	/// </summary>
	private const float kCHARA_CHANGE_TIME			= 34f / 60f;				//!< キャラクター変更待ち時間(秒).
	/// <summary>
	/// Setup subtracts this from the rarity-sound frame counts when there is no freeze. For
	/// example, the rarity 1 cue at 363 frames is queued at (363-70)/30 ≈ 9.77 seconds instead of
	/// 12.1.
	/// </summary>
	private const float kFREEZE_ACT_TOTALTIME		= 70.0f;					//!< 氷結演出パート終了より後の演出パートの時間(秒).
	/// <summary>
	/// 212/30 ≈ 7.07 seconds. A tap skip moves the sound timer straight to this value.
	/// </summary>
	private const float kBEFORE_ACT_TOTALTIME		= 212.0f / 30.0f;			//!< 氷結演出あり演出パート終了より前の演出パートの時間(秒).

	// ポップアップ文言.
	private const string c_sPopupMessage1 = "共用衣装棚に空きがない為\n入手したアイテムを\nプレゼントボックスに送りました。\n\nプレゼントボックス：";
	private const string c_sPopupMessage2 = "\n※プレゼントボックスが満杯の場合\n古いアイテムから順に削除されます。";

	//!< serialize.
	#region シリアライズ項目
	[SerializeField] private CCameraController m_cameraCtr;			//!< カメラコントローラー.
	/// <summary>
	/// Parent transform for the white fade, rarity, heart, freeze and wipe actors (see
	/// FollowEffectSetting).
	/// </summary>
	[SerializeField] private Transform m_EffectDataTransform;		//!< ホワイトフェードエフェクトにアタッチするTransform.
	[SerializeField] private Animator m_ThumbnailAnim;				//!< サムネイルのアニメーター.
	[SerializeField] private UISprite m_Thumbnail;					//!< サムネイル画像.
	[SerializeField] private UISprite m_ThumbnailFrame;				//!< サムネイルフレーム画像.
	[SerializeField] private UISprite m_ThumbnailColor;				//!< サムネイルカラー画像.
	[SerializeField] private UILabel m_ThumbnailName;				//!< サムネイル名前ラベル.
	/// <summary>
	/// Created and shown only when m_isStorageOver is set.
	/// </summary>
	[SerializeField] private CPopup m_Popup;						//!< 共用衣装棚限界時のポップアップ.

	//!< この演出を再生するために必要な情報
	[SerializeField] private stGachaProductionInfo m_ProductionInfo;
	#endregion

	//!< integer.
	private eSTATE m_iState;						//!< 状態.
	/// <summary>
	/// Indexed by eRESOURCE_HANDLE; Start fills it with -1. A slot gets a real handle only when
	/// that resource is requested, so optional textures can stay -1.
	/// </summary>
	private int[] m_iResourceHandle = new int[(int)eRESOURCE_HANDLE.eHANDLE_MAX];	//!< ハンドル.
	private int[] m_iActorHandle = new int[(int)eACTOR_HANDLE.eHANDLE_MAX];		//!< アクターのハンドル.
	/// <summary>
	/// Sub-state of Act. The common opening uses 0 to 5, the freeze branch 6 to 9, and the costume
	/// reveal and exit 100 to 108.
	/// </summary>
	private int m_iActState;						//!< アクト内部状態.
	/// <summary>
	/// A frame count at 30 fps, not seconds. Act state 0 divides it by 30, so the default of 218
	/// gives about 7.27 seconds before the white fade starts.
	/// </summary>
	[SerializeField] private float m_fWhiteFadeFrame = 218.0f;

	//!< class.
	private CGachaProductionResource m_ProductionJsonList;	//!< JSONデータ.
	/// <summary>
	/// Built in Setup from the table data; Setup reads the thumbnail tint from it by wear colour
	/// id.
	/// </summary>
	private CMstWearColor m_MstWearColor;					//!< 衣装カラーテーブル
	/// <summary>
	/// Set only by SettingFromGachaViewer. It decides whether eEND returns to the viewer scene or
	/// to the gacha wait scene.
	/// </summary>
	private bool m_fromViewer;								//!< ガチャビューアから来たかどうか.
	/// <summary>
	/// Filled once in Setup, in no particular order; ActSound checks every entry against the timer,
	/// so the order of entries does not matter.
	/// </summary>
	private List<SoundPlayData> m_SoundPlayTable = new List<SoundPlayData>();
	/// <summary>
	/// General countdown in seconds for Act. It is lowered by deltaTime on every Act call after the
	/// state logic runs, so a value set in a state is already reduced in that same frame.
	/// </summary>
	private float m_fActTimer;
	/// <summary>
	/// Counts seconds since the curtain opened; it is reset to 0 in Act state 2. The matching flag
	/// below keeps ActSound silent until then.
	/// </summary>
	private float m_fSoundTimer;
	private bool  m_bSoundStart;

	#endregion

	//!< methods.
	#region メソッド

	/// <summary>
	/// <para>Use this for initialization.</para>
	/// <para>初期化.</para>
	/// </summary>
	void Start()
	{
		// -1 marks "not loaded". The load checks and Release skip such slots, so this must run
		// before any load or create call.
		for( int i = 0; i < m_iResourceHandle.Length; i++ )
		{
			m_iResourceHandle[i] = -1;
		}
		for( int i = 0; i < m_iActorHandle.Length; i++ )
		{
			m_iActorHandle[i] = -1;
		}
		// Runs after the reset, so a parameter passed in beforehand, for example by
		// SettingFromGachaViewer, is read again here.
		CopyCreateParam();
	}

	/// <summary>
	/// <para>記載テスト用</para>
	/// </summary>
	public void CopyCreateParam()
	{
		// 通常はそのシーンのマネージャーに記載.
		CGachaProductionCreateParam param = CSceneBase.m_CreateParam as CGachaProductionCreateParam;
		// A missing parameter, or one of another scene type, leaves the serialized
		// m_ProductionInfo in place. This lets the scene run from Inspector values alone.
		if( param != null )
		{
			m_ProductionInfo = param.m_info;
		}
	}

	/// <summary>
	/// Update is called once per frame.
	/// </summary>
	void Update()
	{
		switch( m_iState )
		{
			case eSTATE.eSTART:
				// eSTART does nothing except move on, so loading begins one frame after Start.
				m_iState++;
				break;

			// ロード.
			case eSTATE.eLOAD:
				{
					LoadJson();

					m_iState++;
				}
				break;
			case eSTATE.eLOAD_WAIT:
				{
					// The requests made in LoadJson must finish before Setup reads the table data.
					if( IsResourceLoadEnd() )
					{
						m_iState++;
					}
				}
				break;

			// セットアップ.
			case eSTATE.eSETUP:
				{
					Setup();

					m_iState++;
				}
				break;
			case eSTATE.eSETUP_WAIT:
				{
					// SetupWait keeps returning false until the textures requested in Setup and
					// every created actor have loaded. After that it does its one-time setup work
					// and returns true.
					if( SetupWait() )
					{
						m_iState++;
					}
				}
				break;
			
			// 演出.
			case eSTATE.eACT:
				{
					if( Act() )
					{
						m_iState++;
					}
				}
				break;

			// 終了.
			case eSTATE.eEND:
				{
					// Unloads resources and detaches actors before the scene change is requested,
					// so nothing this scene holds outlives it.
					Release();

					// 画像タップ後シーン遷移
					if( m_fromViewer )
					{
						Application.LoadLevel( "GachaViewer" );
					}
					else
					{
						// ガチャ待機画面へ遷移.
						CGachaWait.CGachaWaitCreateParam param = new CGachaWait.CGachaWaitCreateParam();

						param.m_iMstGachaID = CMonoSingleton<CParamManager>.Instance.m_GachaParam.m_SelectGachaId;
						// The next scene is built from the gacha id selected in the shared
						// parameters and from this production's gacha type.
						param.m_iGachaType = m_ProductionInfo.m_GachaType;

						CMonoSingleton<CSceneManager>.Instance.ChangeScene((int)CSceneList.eSCENE.eGACHA_WAIT, param, false);
					}

					// Moves to eMAX, which no case handles, so the release and the scene change
					// happen only once.
					m_iState++;
				}
				break;
		}
	}

	/// <summary>
	/// <para>リソースのロード開始</para>
	/// </summary>
	private void LoadJson()
	{
		// キャラクターロード.
		CMonoSingleton<CTableManager>.Instance.LoadRequest( CTableManager.eTABLE_TYPE.eMST_CHARACTER );

		// 演出データ.
		m_iResourceHandle[(int)eRESOURCE_HANDLE.ePRODUCTION_JSON_DATA] = CMonoSingleton<CResourceManager>.Instance.Load( 11, 5 );	// その他からSeq2ページ目.
		// ユーザー装着衣装IDやガチャ用のサムネイル色を特定する為、mst_wearだけロードしておく.
		m_iResourceHandle[(int)eRESOURCE_HANDLE.eMST_JSON_DATA] = CMonoSingleton<CResourceManager>.Instance.Load( 12, 37 );	// アイドル1ページ目.
	}
	
	/// <summary>
	/// <para>ロードが終了したかどうかの確認</para>
	/// </summary>
	private bool IsResourceLoadEnd()
	{
		// Finished only when three checks pass together: every requested resource has loaded, the
		// camera controller has loaded, and the table manager is no longer loading.
		bool bEnd = true;

		for( int i = 0; i < (int)eRESOURCE_HANDLE.eHANDLE_MAX; i++ )
		{
			int iHandle = m_iResourceHandle[i];
			// Slots still at -1 were never requested and count as finished.
			if( iHandle != -1 )
			{
				if( !CMonoSingleton<CResourceManager>.Instance.IsLoadEnd( iHandle ) )
				{
					bEnd = false;
					break;
				}
			}
		}

		if( bEnd )
		{
			if( !m_cameraCtr.IsLoadEnd() )
			{
				bEnd = false;
			}
		}

		// masterデータロード対象のテーブルロードが全終了したかどうか.
		if( CMonoSingleton<CTableManager>.Instance.isLoad() )
		{
			bEnd = false;
		}

		return bEnd;
	}
	
	/// <summary>
	/// <para>アクターのロードが終了したかどうかの確認</para>
	/// </summary>
	private bool IsActorLoadEnd()
	{
		// Counts an actor as ready when it is created and its motion has loaded. A -1 handle, or a
		// handle whose actor cannot be found, does not hold up the wait.
		bool bEnd = true;

		for( int i = 0; i < (int)eACTOR_HANDLE.eHANDLE_MAX; i++ )
		{
			int iHandle = m_iActorHandle[i];
			if( iHandle != -1 )
			{
				CActorBase actorBase = CMonoSingleton<CActorManager>.Instance.GetActor( iHandle );
				if( actorBase != null )
				{
					if( !actorBase.m_bCreate || !actorBase.IsLoadMotionEnd() )
					{
						bEnd = false;
						break;
					}
				}
			}
		}

		return bEnd;
	}

	/// <summary>
	/// <para>セットアップ.</para>
	/// </summary>
	private void Setup()
	{
		// Both tables must be deserialized before GetCharacterMotion runs, because that method
		// iterates m_ProductionJsonList.CharaData.
		string strJson = CMonoSingleton<CResourceManager>.Instance.GetTableData( m_iResourceHandle[(int)eRESOURCE_HANDLE.ePRODUCTION_JSON_DATA] );
		m_ProductionJsonList = JsonFx.Json.JsonReader.Deserialize<CGachaProductionResource>( strJson );

		strJson = CMonoSingleton<CResourceManager>.Instance.GetTableData( m_iResourceHandle[(int)eRESOURCE_HANDLE.eMST_JSON_DATA] );
		m_MstWearColor = JsonFx.Json.JsonReader.Deserialize<CMstWearColor>( strJson );

		// Stage data for this gacha type and event flag. Background, curtain, box, silhouette,
		// heart, camera and freeze assets all come from it.
		CGachaProductionResource.CGachaGachatypeDataList gachatypeData = m_ProductionJsonList.GetGachatypeDataList( m_ProductionInfo.m_GachaType, m_ProductionInfo.m_isEventGacha );

		// Motion id 0 is used when no row matches both the character and the class.
		int iMotionID			= GetCharacterMotion( m_ProductionInfo.m_CharacterID, m_ProductionInfo.m_ClassID );

		// The costume versions start from the character's default parts and then swap in the won
		// costume at the slot its part type selects.
		int[] aiAccPartsID		= GetCostumeAccessaryPartsID( m_ProductionInfo.m_CharacterID, m_ProductionInfo.m_CostumeID );
		List<int> aiModelID		= GetCostumeCharacterModelID( m_ProductionInfo.m_CharacterID, m_ProductionInfo.m_ClassID, m_ProductionInfo.m_CostumeID );

		// キャラクター.
		m_iActorHandle[(int)eACTOR_HANDLE.eCHARA_COSTUME]		= CreateCharacter( aiModelID, aiAccPartsID, iMotionID );

		// 背景.
		m_iActorHandle[(int)eACTOR_HANDLE.eBG]					= CreateBG( gachatypeData.BgObj, gachatypeData.BgObjMotion );
		
		// カーテンエフェクト.
		m_iActorHandle[(int)eACTOR_HANDLE.eCURTAIN_EFF]			= CreateEffect( gachatypeData.CurtainEffect3, gachatypeData.CurtainEffect3Motion );
		
		// プレゼントBOX.
		if( gachatypeData != null )
		{
			// Expected-value 0 selects the small box model; any other value selects the large one.
			int iModelID = 0;

			// 当たりの本数で箱を変える.
			if( m_ProductionInfo.m_PresentBoxExpectValue == (int)eEXPECT.eSMALL ) iModelID = gachatypeData.PresentBoxObjSmall;
			else																  iModelID = gachatypeData.PresentBoxObjLarge;

			// 演出抑制時にスキップさせる都合上、プレゼントBOXのモデルをエフェクトに当てはめる.
			m_iActorHandle[(int)eACTOR_HANDLE.ePRESENT_BOX]		= CreateEffect( iModelID, -1 );
		}

		// プレゼントBOXエフェクト.
		if( gachatypeData != null )
		{
			int iModelID = 0;
			int iEffectMotionID = 0;

			// 当たりの本数でエフェクトを変える.
			if( m_ProductionInfo.m_PresentBoxExpectValue == (int)eEXPECT.eSMALL )
			{
				iModelID  = gachatypeData.PresentBoxEffectSmall;
				iEffectMotionID = gachatypeData.PresentBoxEffectSmallMotion;
			}
			else
			{
				iModelID  = gachatypeData.PresentBoxEffectLarge;
				iEffectMotionID = gachatypeData.PresentBoxEffectLargeMotion;
			}

			m_iActorHandle[(int)eACTOR_HANDLE.ePRESENT_BOX_EFF] = CreateEffect( iModelID, iEffectMotionID );
		}

		// 頭部エフェクト.
		m_iActorHandle[(int)eACTOR_HANDLE.eSILHOUETTE]				= CreateEffect( gachatypeData.CharaSilhouetteObj, gachatypeData.CharaSilhouetteObjMotion );

		// ホワイトフェードエフェクト.
		m_iActorHandle[(int)eACTOR_HANDLE.eWHITE_FADE]				= CreateEffect( m_ProductionJsonList.FixData[0].WhiteFadeObj, m_ProductionJsonList.FixData[0].WhiteFadeObjMotion );

		// レアリティ別の演出を組み込む.
		int iMstWearRarity							= CMonoSingleton<CParamManager>.Instance.m_GachaParam.m_EjectWear.mst_wear_rarity_id;
		CGachaProductionResource.CGachaRareDataList rareData = m_ProductionJsonList.GetRareDataList( iMstWearRarity );
		// レアリティオブジェクト.
		if( rareData != null )
		{
			// Created only when a rare-data row matches that rarity; otherwise the slot stays -1
			// and the later show and play calls do nothing.
			m_iActorHandle[(int)eACTOR_HANDLE.eRARITY_OBJ]		= CreateEffect( rareData.RareObj, rareData.RareObjMotion );
		}

		// ハートオブジェクト.
		if( m_ProductionInfo.m_isHeartEffect )
		{
			m_iActorHandle[(int)eACTOR_HANDLE.eHEART_OBJ]		= CreateEffect( gachatypeData.HeartEffect, gachatypeData.HeartEffectMotion );
		}

		// カメラモーション.
		m_cameraCtr.LoadMotion( gachatypeData.CameraMotion );

		// カーテンのSE (下のサウンド設定でも使う).
		// Any rarity outside 1 to 4 leaves the sound cue at 0.
		int[] aiCurtainSE							= { 0, 0, 0 };

		// カーテン、プレゼントBOX.
		{
			int[] aiCutainResID						= {	gachatypeData.CurtainTexture1,
														gachatypeData.CurtainTexture2,
														gachatypeData.CurtainTexture3,
														gachatypeData.CurtainTexture4,
													};

			// Only the first three curtain rarities are read. Each one picks one of the four
			// curtain textures (rarity minus 1) and loads it into the consecutive slots
			// eCURTAIN_TEX1 to eCURTAIN_TEX3.
			for( int i = 0; i < 3; ++i )
			{
				m_iResourceHandle[(int)eRESOURCE_HANDLE.eCURTAIN_TEX1 + i]
														= CMonoSingleton<CResourceManager>.Instance.Load( 2, aiCutainResID[(int)m_ProductionInfo.m_CurtainRarity[i]-1] );

				// Normal and silver share cue 62, gold uses 63 and rainbow uses 64.
				switch( m_ProductionInfo.m_CurtainRarity[ i ] )
				{
					case (int)eRARITY.eNORMAL:	aiCurtainSE[ i ] = 62; break;
					case (int)eRARITY.eSILVER:	aiCurtainSE[ i ] = 62; break;
					case (int)eRARITY.eGOLD:	aiCurtainSE[ i ] = 63; break;
					case (int)eRARITY.eRAINBOW:	aiCurtainSE[ i ] = 64; break;
				}
			}

			if( gachatypeData != null )
			{
				int[] aiPresentBoxTex			= {	gachatypeData.PresentBoxTex1,
													gachatypeData.PresentBoxTex2,
													gachatypeData.PresentBoxTex3,
													gachatypeData.PresentBoxTex4,
												};
				
				// A box rarity of 1 to 4 maps to indexes 0 to 3, so rarity 2 loads PresentBoxTex2.
				int iResID						= (int)m_ProductionInfo.m_PresentBoxRarity-1;
				m_iResourceHandle[(int)eRESOURCE_HANDLE.ePRESENTBOX_TEX]
												= CMonoSingleton<CResourceManager>.Instance.Load( 2, aiPresentBoxTex[iResID] );
			}
			
			// プレゼントBOXエフェクト.
			{
				int[] aiPresentBoxEffectTex		= {	gachatypeData.PresentboxEffectTexture1,
													gachatypeData.PresentboxEffectTexture2,
													gachatypeData.PresentboxEffectTexture3,
													gachatypeData.PresentboxEffectTexture4,
												};
				
				// The effect rarity is separate from the box rarity, so the box and its glow can
				// use different rarity textures.
				int iResID						= (int)m_ProductionInfo.m_PresentBoxEffectRarity-1;
				m_iResourceHandle[(int)eRESOURCE_HANDLE.ePRESENTBOX_EFF_TEX]
												= CMonoSingleton<CResourceManager>.Instance.Load( 2, aiPresentBoxEffectTex[iResID] );
			}
			
			// 影.
			CGachaProductionResource.CGachaCharaDataList charaData = m_ProductionJsonList.GetCharaDataList( m_ProductionInfo.m_CharacterID, m_ProductionInfo.m_ClassID );
			// With no row for this character and class, the silhouette texture slot stays -1 and
			// ChangeTextureSetting leaves the silhouette without a swapped texture.
			if( charaData != null )
			{
				m_iResourceHandle[(int)eRESOURCE_HANDLE.eSILHOUETTE_TEX]
												= CMonoSingleton<CResourceManager>.Instance.Load( 2, charaData.ShadowTex );
			}
		}

		// 氷結演出.
		if( m_ProductionInfo.m_isFreeze )
		{
			// The uncostumed character uses the same motion as the costumed one, so both can stand
			// in the same pose as the freeze effect swaps them.
			aiModelID				= GetNormalCharacterModelID( m_ProductionInfo.m_CharacterID, m_ProductionInfo.m_ClassID );
			aiAccPartsID			= GetNormalAccessaryPartsID( m_ProductionInfo.m_CharacterID );
			m_iActorHandle[(int)eACTOR_HANDLE.eCHARA_NORMAL]
									= CreateCharacter( aiModelID, aiAccPartsID, iMotionID );

			// 氷结演出.
			m_iActorHandle[(int)eACTOR_HANDLE.eFREEZE_OBJ] = CreateEffect( gachatypeData.FreezeEffectObj, gachatypeData.FreezeEffectObjMotion );

			// ワイプ演出.
			m_iActorHandle[(int)eACTOR_HANDLE.eWIPE_OBJ] = CreateEffect( gachatypeData.WipeEffectObj, gachatypeData.WipeEffectObjMotion );
		}

		// 衣装テクスチャ読み込み.
		if( CMonoSingleton<CParamManager>.Instance.m_GachaParam.m_EjectWear != null )
		{
			// The thumbnail resource is only requested when a won wear exists;
			// ChangeTextureSetting checks the slot for -1 before reading it.
			m_iResourceHandle[(int)eRESOURCE_HANDLE.eTHUMBNAIL_TEX] = CMonoSingleton<CResourceManager>.Instance.Load( 2, CMonoSingleton<CParamManager>.Instance.m_GachaParam.m_EjectWear.resource_id );
		}

		// サムネイルの設定.
		m_ThumbnailFrame.spriteName = "tex_21thum_thumbBG_" + String.Format( "{0:D2}", iMstWearRarity );

		// 当選カードが通常以外ならそのカラーにしておく.
		int iColor = CMonoSingleton<CParamManager>.Instance.m_GachaParam.m_EjectWear.mst_wear_color_id;
		Color iColColor = m_MstWearColor.GetColor( iColor );
		// Colour id 1 hides the tint sprite entirely; any other id tints it with the colour from
		// the wear-colour table.
		if( iColor == 1 )	m_ThumbnailColor.enabled = false;
		else				m_ThumbnailColor.color = iColColor;

		// 名前.
		m_ThumbnailName.text = CMonoSingleton<CParamManager>.Instance.m_GachaParam.m_EjectWear.name;

		// Without a freeze the rarity cues below move 70 frames earlier; with a freeze they keep
		// their full frame counts.
		float fTmpFreezeTime = kFREEZE_ACT_TOTALTIME;
		if( m_ProductionInfo.m_isFreeze == true )	fTmpFreezeTime = 0;

		// サウンドの設定
		// ※30fps -> 1frame = 0.0333333 sec

		CGachaProductionResource.CGachaCharaDataList charaSEData = m_ProductionJsonList.GetCharaDataList( m_ProductionInfo.m_CharacterID, m_ProductionInfo.m_ClassID );
		// The start voice is queued only when the production data has a row for this character and
		// class.
		if( charaSEData != null )
		{
			// 2.0フレーム後 -> 0.0666667 sec 再生開始.
			m_SoundPlayTable.Add( new SoundPlayData( (int)CSoundManager.eSoundType.eST_VOICE, charaSEData.StartVoicePackID, charaSEData.StartVoiceCueID, 2.0f / 30.0f) );
		}

		// 10.0フレーム後 -> 0.33333 sec 再生開始.
		m_SoundPlayTable.Add( new SoundPlayData( (int)CSoundManager.eSoundType.eST_SE, 7,  27, 10.0f / 30.0f ) );

		// 68.0フレーム後 -> 2.2666667 sec 再生開始.
		m_SoundPlayTable.Add( new SoundPlayData( (int)CSoundManager.eSoundType.eST_SE, 7,  27, 68.0f / 30.0f ) );

		// 108.0フレーム後 -> 3.6 sec 再生開始.
		m_SoundPlayTable.Add( new SoundPlayData( (int)CSoundManager.eSoundType.eST_SE, 7,  27, 108.0f / 30.0f ) );

		// 148.0フレーム後 -> 4.9333334 sec 再生開始.
		m_SoundPlayTable.Add( new SoundPlayData( (int)CSoundManager.eSoundType.eST_SE, 7,  27, 148.0f / 30.0f ) );

		// 26.0フレーム後 -> 0.8666667 sec 再生開始.
		m_SoundPlayTable.Add( new SoundPlayData( (int)CSoundManager.eSoundType.eST_SE, 7,  28, 26.0f / 30.0f ) );

		// 84.0フレーム後 -> 2.799999 sec 再生開始.
		m_SoundPlayTable.Add( new SoundPlayData( (int)CSoundManager.eSoundType.eST_SE, 7,  aiCurtainSE[ 0 ], 84.0f / 30.0f ) );

		// 124.0フレーム後 -> 4.1333334 sec 再生開始.
		m_SoundPlayTable.Add( new SoundPlayData( (int)CSoundManager.eSoundType.eST_SE, 7,  aiCurtainSE[ 1 ], 124.0f / 30.0f ) );

		// 164.0フレーム後 -> 5.466666 sec 再生開始.
		m_SoundPlayTable.Add( new SoundPlayData( (int)CSoundManager.eSoundType.eST_SE, 7,  aiCurtainSE[ 2 ], 164.0f / 30.0f ) );

		// 192.0フレーム後 -> 6.399999 sec 再生開始.
		m_SoundPlayTable.Add( new SoundPlayData( (int)CSoundManager.eSoundType.eST_SE, 7,  29, 192.0f / 30.0f ) );

		// 264.0フレーム後 -> 8.8 sec 再生開始.
		m_SoundPlayTable.Add( new SoundPlayData( (int)CSoundManager.eSoundType.eST_SE, 7,  62, 264.0f / 30.0f ) );

		// 313.0フレーム後 -> 10.433332 sec 再生開始.
		if( m_ProductionInfo.m_isFreeze )
		m_SoundPlayTable.Add( new SoundPlayData( (int)CSoundManager.eSoundType.eST_SE, 7,  30, 313.0f / 30.0f ) );

		// 328.0フレーム後 -> 10.933332 sec 再生開始.
		if( m_ProductionInfo.m_isFreeze )
		m_SoundPlayTable.Add( new SoundPlayData( (int)CSoundManager.eSoundType.eST_SE, 7,  31, 328.0f / 30.0f ) );

		// Higher rarities queue more cues. Rarity 4 queues five entries and rarity 1 queues two; a
		// rarity outside 1 to 4 adds no rarity cues.
		switch( CMonoSingleton<CParamManager>.Instance.m_GachaParam.m_EjectWear.mst_wear_rarity_id )
		{
			case 4:
				{
					// 406.0フレーム後 -> 13.53333 sec 再生開始.
					m_SoundPlayTable.Add( new SoundPlayData( (int)CSoundManager.eSoundType.eST_SE, 7,  13, (406.0f - fTmpFreezeTime) / 30.0f ) );

					// 379.0フレーム後 -> 12.6333332 sec 再生開始.
					m_SoundPlayTable.Add( new SoundPlayData( (int)CSoundManager.eSoundType.eST_SE, 7,  12, (379.0f - fTmpFreezeTime) / 30.0f ) );

					// 372.0フレーム後 -> 12.4 sec 再生開始.
					m_SoundPlayTable.Add( new SoundPlayData( (int)CSoundManager.eSoundType.eST_SE, 7,  12, (372.0f - fTmpFreezeTime) / 30.0f ) );

					// 362.0フレーム後 -> 12.06666 sec 再生開始.
					m_SoundPlayTable.Add( new SoundPlayData( (int)CSoundManager.eSoundType.eST_SE, 7,  12, (362.0f - fTmpFreezeTime) / 30.0f ) );

					// 419.0フレーム後 -> 13.96666 sec 再生開始.
					m_SoundPlayTable.Add( new SoundPlayData( (int)CSoundManager.eSoundType.eST_SE, 7,  26, (419.0f - fTmpFreezeTime) / 30.0f ) );
				}
				break;
			case 3:
				{
					// 379.0フレーム後 -> 12.63332 sec 再生開始.
					m_SoundPlayTable.Add( new SoundPlayData( (int)CSoundManager.eSoundType.eST_SE, 7,  12, (379.0f - fTmpFreezeTime) / 30.0f ) );

					// 372.0フレーム後 -> 12.4 sec 再生開始.
					m_SoundPlayTable.Add( new SoundPlayData( (int)CSoundManager.eSoundType.eST_SE, 7,  12, (372.0f - fTmpFreezeTime) / 30.0f ) );

					// 362.0フレーム後 -> 12.06666 sec 再生開始.
					m_SoundPlayTable.Add( new SoundPlayData( (int)CSoundManager.eSoundType.eST_SE, 7,  12, (362.0f - fTmpFreezeTime) / 30.0f ) );

					// 397.0フレーム後 -> 13.233333 sec 再生開始.
					m_SoundPlayTable.Add( new SoundPlayData( (int)CSoundManager.eSoundType.eST_SE, 7,  25, (397.0f - fTmpFreezeTime) / 30.0f ) );
				}
				break;
			case 2:
				{
					// 372.0フレーム後 -> 12.4 sec 再生開始.
					m_SoundPlayTable.Add( new SoundPlayData( (int)CSoundManager.eSoundType.eST_SE, 7,  12, (372.0f - fTmpFreezeTime) / 30.0f ) );

					// 362.0フレーム後 -> 12.06666 sec 再生開始.
					m_SoundPlayTable.Add( new SoundPlayData( (int)CSoundManager.eSoundType.eST_SE, 7,  12, (362.0f - fTmpFreezeTime) / 30.0f ) );

					// 390.0フレーム後 -> 13 sec 再生開始.
					m_SoundPlayTable.Add( new SoundPlayData( (int)CSoundManager.eSoundType.eST_SE, 7,  24, (390.0f- fTmpFreezeTime) / 30.0f ) );
				}
				break;
			case 1:
				{
					// 363.0フレーム後 -> 12.1 sec 再生開始.
					m_SoundPlayTable.Add( new SoundPlayData( (int)CSoundManager.eSoundType.eST_SE, 7,  12, (363.0f- fTmpFreezeTime) / 30.0f ) );

					// 381.0フレーム後 -> 12.7 sec 再生開始.
					m_SoundPlayTable.Add( new SoundPlayData( (int)CSoundManager.eSoundType.eST_SE, 7,  24, (381.0f- fTmpFreezeTime) / 30.0f ) );
				}
				break;
		}

		// This cue is the only entry tied to the heart effect.
		if( m_ProductionInfo.m_isHeartEffect )
		{

			// 90.0フレーム後 -> 3.0 sec 再生開始.
			m_SoundPlayTable.Add( new SoundPlayData( (int)CSoundManager.eSoundType.eST_SE, 7,  9, 90.0f / 30.0f ) );
		}
	}

	/// <summary>
	/// <para>セットアップの待ち.</para>
	/// </summary>
	private bool SetupWait()
	{
		bool bEnd = false;
		bool bResourceEnd = true;

		// Resources are checked first and actors only after them, so the actor query runs only
		// once textures are in.
		if( !IsResourceLoadEnd() )
		{
			bResourceEnd = false;
		}
		// アセットの読み込みが終わるまで待つ.
		if( bResourceEnd )
		{
			if( !IsActorLoadEnd() )
			{
				bResourceEnd = false;
			}
		}
		// ロードが終わったらスタート.
		if( bResourceEnd )
		{
			// リップシンクの切り替え設定
			CCharacter actor = (CCharacter)CMonoSingleton<CActorManager>.Instance.GetActor( m_iActorHandle[(int)eACTOR_HANDLE.eCHARA_COSTUME] );
			if( actor != null )
			{
				CGachaProductionResource.CGachaCharaDataList charaData = m_ProductionJsonList.GetCharaDataList( m_ProductionInfo.m_CharacterID, m_ProductionInfo.m_ClassID );
				if( charaData != null )
				{
					// レアリティ毎のリップシンク
					int[] aiLipID = { charaData.GetVoiceCueID3,	charaData.GetVoiceCueID3, charaData.GetVoiceCueID2, charaData.GetVoiceCueID1 };

					int iResID = CMonoSingleton<CParamManager>.Instance.m_GachaParam.m_EjectWear.mst_wear_rarity_id-1;
					if( iResID < (int)eRARITY.eMAX )
					{
						actor.ChangeLip( aiLipID[iResID] );
					}
				}
			}

			// SkinMeshの表示品質設定.
			CActorBase tmpActor = CMonoSingleton<CActorManager>.Instance.GetActor( m_iActorHandle[(int)eACTOR_HANDLE.eCURTAIN_EFF] );
			// The curtain and background actors get four-bone skinning after they load, because
			// their meshes only exist then.
			tmpActor.SetSkinQuality( tmpActor.GetTransform().gameObject, SkinQuality.Bone4 );
			tmpActor = CMonoSingleton<CActorManager>.Instance.GetActor( m_iActorHandle[(int)eACTOR_HANDLE.eBG] );
			tmpActor.SetSkinQuality( tmpActor.GetTransform().gameObject, SkinQuality.Bone4 );

			// テクスチャの適用.
			ChangeTextureSetting();

			// 追い搭載タイプの設定.
			if( m_iActorHandle[(int)eACTOR_HANDLE.eBG] != -1 )
			{
				CActorBase actorBase = CMonoSingleton<CActorManager>.Instance.GetActor( m_iActorHandle[(int)eACTOR_HANDLE.eBG] );
				if( actorBase != null )
				{
					if( m_iActorHandle[(int)eACTOR_HANDLE.ePRESENT_BOX] != -1 )
					{
						CActorBase actor_push = CMonoSingleton<CActorManager>.Instance.GetActor( m_iActorHandle[(int)eACTOR_HANDLE.ePRESENT_BOX] );
						if( actor_push != null )
						{
							// Hangs the box from a named node on the background so the box moves
							// with the background motion. The node name comes from the first
							// FixData row.
							actor_push.Attach( actorBase.GetTransform().gameObject, m_ProductionJsonList.FixData[0].AttachName );
						}
					}
					
					if( m_iActorHandle[(int)eACTOR_HANDLE.ePRESENT_BOX_EFF] != -1 )
					{
						CActorBase actor_push = CMonoSingleton<CActorManager>.Instance.GetActor( m_iActorHandle[(int)eACTOR_HANDLE.ePRESENT_BOX_EFF] );
						if( actor_push != null )
						{
							actor_push.Attach( actorBase.GetTransform().gameObject, m_ProductionJsonList.FixData[0].EffectAttachName );
						}
					}
				}
			}

			// 固定エフェクト.
			FollowEffectSetting();

			// カメラモーション再生.
			m_cameraCtr.Play();

			// Returning true moves Update to eACT, so this block runs only once.
			bEnd = true;
		}

		return bEnd;
	}

	/// <summary>
	/// <para>テクスチャの設定.</para>
	/// </summary>
	private void ChangeTextureSetting()
	{
		// カーテン画像.
		CActorBase actor = CMonoSingleton<CActorManager>.Instance.GetActor( m_iActorHandle[(int)eACTOR_HANDLE.eCURTAIN_EFF] );
		if( actor != null )
		{
			// Texture i, chosen from m_CurtainRarity[i], goes onto material i, keeping the left,
			// centre, right order.
			string[] aMaterilaName	= { "con_cutain_01", "con_cutain_02", "con_cutain_03" };
			Texture[] aTexture		= {
										(CMonoSingleton<CResourceManager>.Instance.GetData( m_iResourceHandle[(int)eRESOURCE_HANDLE.eCURTAIN_TEX1] ) as Texture),
										(CMonoSingleton<CResourceManager>.Instance.GetData( m_iResourceHandle[(int)eRESOURCE_HANDLE.eCURTAIN_TEX2] ) as Texture),
										(CMonoSingleton<CResourceManager>.Instance.GetData( m_iResourceHandle[(int)eRESOURCE_HANDLE.eCURTAIN_TEX3] ) as Texture),
									};

			if( aTexture != null )
			{
				for( int i = 0; i < 3; ++i )
				{
					actor.ChangeTexture( aMaterilaName[i], aTexture[i] );
				}
			}
		}

		// プレゼントボックス画像.
		actor = CMonoSingleton<CActorManager>.Instance.GetActor( m_iActorHandle[(int)eACTOR_HANDLE.ePRESENT_BOX] );
		if( actor != null )
		{
			Texture texture = (CMonoSingleton<CResourceManager>.Instance.GetData( m_iResourceHandle[(int)eRESOURCE_HANDLE.ePRESENTBOX_TEX] ) as Texture);
			actor.ChangeTexture( "cof_present", texture );
		}

		// プレゼントBOXエフェクト画像.
		actor = CMonoSingleton<CActorManager>.Instance.GetActor( m_iActorHandle[(int)eACTOR_HANDLE.ePRESENT_BOX_EFF] );
		if( actor != null )
		{
			Texture texture = (CMonoSingleton<CResourceManager>.Instance.GetData( m_iResourceHandle[(int)eRESOURCE_HANDLE.ePRESENTBOX_EFF_TEX] ) as Texture);
			actor.ChangeTexture( "van_pre_kira", texture );
		}

		// 頭部画像.
		actor = CMonoSingleton<CActorManager>.Instance.GetActor( m_iActorHandle[(int)eACTOR_HANDLE.eSILHOUETTE] );
		if( actor != null )
		{
			Texture texture = (CMonoSingleton<CResourceManager>.Instance.GetData( m_iResourceHandle[(int)eRESOURCE_HANDLE.eSILHOUETTE_TEX] ) as Texture);
			actor.ChangeTexture( "van_silhouette", texture );
		}

		// 衣装.
		int iTextureHandle = m_iResourceHandle[(int)eRESOURCE_HANDLE.eTHUMBNAIL_TEX];

		// Only the thumbnail slot is checked for -1 here; the other textures go to their actors
		// only when the actor exists.
		if( iTextureHandle != -1 )
		{
			// The thumbnail resource is a prefab that carries a UIAtlas. The sprite named by the
			// won wear is then taken from that atlas.
			GameObject go = (CMonoSingleton<CResourceManager>.Instance.GetData( m_iResourceHandle[(int)eRESOURCE_HANDLE.eTHUMBNAIL_TEX] ) as GameObject); 

			if( go != null )
			{
				UIAtlas tmpAtlas = go.GetComponent<UIAtlas>();
				if( tmpAtlas != null )
				{
					m_Thumbnail.atlas = tmpAtlas;
					m_Thumbnail.spriteName = CMonoSingleton<CParamManager>.Instance.m_GachaParam.m_EjectWear.sprite_name;
				}
			}
		}
	}

	/// <summary>
	/// <para>設定のアタッチ.</para>
	/// </summary>
	private void FollowEffectSetting()
	{
		// ホワイトフェードエフェクトは演出途中で表示する為、ここで設定.
		AttachEffectData( eACTOR_HANDLE.eWHITE_FADE );

		// レアリティオブジェクトは演出途中で表示する為、ここで設定.
		AttachEffectData( eACTOR_HANDLE.eRARITY_OBJ );

		// ハートオブジェクトは演出途中で表示する為、ここで設定.
		if( m_ProductionInfo.m_isHeartEffect )
		{
			AttachEffectData( eACTOR_HANDLE.eHEART_OBJ );
		}

		// The freeze and wipe actors exist only in freeze mode, so they are attached only then.
		if( m_ProductionInfo.m_isFreeze )
		{
			AttachEffectData( eACTOR_HANDLE.eFREEZE_OBJ );

			AttachEffectData( eACTOR_HANDLE.eWIPE_OBJ );
		}
	}

	/// <summary>
	/// <para>アタッチ関数.</para>
	/// </summary>
	/// <param name='a_handleType'>アクターハンドル</param>
	private void AttachEffectData( eACTOR_HANDLE a_handleType )
	{
		// Every actor helper below follows one rule: a -1 handle, or an actor that cannot be
		// found, makes the call do nothing. For the query helpers it returns false or 0.
		CActorBase actorBase = CMonoSingleton<CActorManager>.Instance.GetActor( m_iActorHandle[(int)a_handleType] );
		if( actorBase != null )
		{
			actorBase.Attach( m_EffectDataTransform );
		}
	}

	/// <summary>
	/// <para>表示非表示.</para>
	/// </summary>
	/// <param name='a_handleType'>アクターハンドル</param>
	/// <param name='a_visible'>ブーリアン.</param>
	private void SetVisible( eACTOR_HANDLE a_handleType, bool a_visible )
	{
		CActorBase actorBase = CMonoSingleton<CActorManager>.Instance.GetActor( m_iActorHandle[(int)a_handleType] );
		if( actorBase != null )
		{
			actorBase.SetActive( a_visible );
		}
	}
	
	/// <summary>
	/// <para>再生.</para>
	/// </summary>
	/// <param name='a_handleType'>アクターハンドル</param>
	private void PlayActor( eACTOR_HANDLE a_handleType )
	{
		CActorBase actorBase = CMonoSingleton<CActorManager>.Instance.GetActor( m_iActorHandle[(int)a_handleType] );
		if( actorBase != null )
		{
			actorBase.GetMotion().PlayMotion();
		}
	}
	
	/// <summary>
	/// <para>停止.</para>
	/// </summary>
	/// <param name='a_handleType'>アクターハンドル</param>
	private void StopActor( eACTOR_HANDLE a_handleType )
	{
		CActorBase actorBase = CMonoSingleton<CActorManager>.Instance.GetActor( m_iActorHandle[(int)a_handleType] );
		if( actorBase != null )
		{
			actorBase.GetMotion().StopMotion();
		}
	}
	
	/// <summary>
	/// <para>強制終了.</para>
	/// </summary>
	/// <param name='a_handleType'>アクターハンドル</param>
	private void SkipActor( eACTOR_HANDLE a_handleType )
	{
		CActorBase actorBase = CMonoSingleton<CActorManager>.Instance.GetActor( m_iActorHandle[(int)a_handleType] );
		if( actorBase != null )
		{
			// Jumps the current motion to its end, normalized time 1.0, so a tap or a white fade
			// shows the final pose.
			actorBase.GetMotion().SkipMotion( 1.0f );
		}
	}

	/// <summary>
	/// <para>モーション変更.</para>
	/// </summary>
	/// <param name='a_handleType'>アクターハンドル</param>
	/// <param name='a_iMotID'>モーションID.</param>
	/// <param name='a_fTime'>タイム.</param>
	private void ChangeMotionActor( eACTOR_HANDLE a_handleType, int a_iMotID, float a_fTime = 0 )
	{
		CActorBase actorBase = CMonoSingleton<CActorManager>.Instance.GetActor( m_iActorHandle[(int)a_handleType] );
		if( actorBase != null )
		{
			actorBase.GetMotion().ChangeMotion( a_iMotID, a_fTime );
		}
	}
	
	/// <summary>
	/// <para>アニメの終了確認.</para>
	/// </summary>
	/// <param name='a_handleType'>アクターハンドル</param>
	private bool IsPlayEndActor( eACTOR_HANDLE a_handleType )
	{
		bool bRet = false;
		CActorBase actorBase = CMonoSingleton<CActorManager>.Instance.GetActor( m_iActorHandle[(int)a_handleType] );
		if( actorBase != null )
		{
			// Called every frame in Act states 7 and 101 until the white fade motion reports its
			// end.
			bRet = actorBase.GetMotion().isMotionEnd( 1 );
		}

		return bRet;
	}
	
	/// <summary>
	/// <para>アニメの終盤確認.</para>
	/// </summary>
	/// <param name='a_handleType'>アクターハンドル</param>
	private bool IsPlayEndHalfActor( eACTOR_HANDLE a_handleType )
	{
		bool bRet = false;
		CActorBase actorBase = CMonoSingleton<CActorManager>.Instance.GetActor( m_iActorHandle[(int)a_handleType] );
		if( actorBase != null )
		{
			// Reads animator layer 0. Once the fade reaches half its length (normalized time 0.5),
			// Act hides the curtain-stage actors behind it.
			if( actorBase.GetMotion().GetAnimator().GetCurrentAnimatorStateInfo( 0 ).normalizedTime >= 0.5f )
			{
				bRet = true;
			}
		}
		
		return bRet;
	}
	
	/// <summary>
	/// <para>モーションの再生時間.</para>
	/// </summary>
	/// <param name='a_handleType'>アクターハンドル</param>
	private float GetMotionTimeActor( eACTOR_HANDLE a_handleType )
	{
		float fRet = 0;
		CActorBase actorBase = CMonoSingleton<CActorManager>.Instance.GetActor( m_iActorHandle[(int)a_handleType] );
		if( actorBase != null )
		{
			// Returns the current state's length in seconds. Act state 102 waits this long, so a
			// missing rarity actor gives 0 and the state moves on next frame.
			fRet = actorBase.GetMotion().GetAnimator().GetCurrentAnimatorStateInfo( 0 ).length;
		}
		
		return fRet;
	}
	
	/// <summary>
	/// <para>終了処理.</para>
	/// </summary>
	private void Release()
	{
		// リソースの解放.
		for( int i = 0; i < (int)eRESOURCE_HANDLE.eHANDLE_MAX; ++i )
		{
			// Handles are not reset to -1 afterwards. This runs once only because Update moves to
			// eMAX right after eEND.
			if( m_iResourceHandle[i] != -1 )
			{
				CMonoSingleton<CResourceManager>.Instance.Unload( m_iResourceHandle[i] );
			}
		}
		// アクターの解放.
		for( int i = 0; i < (int)eACTOR_HANDLE.eHANDLE_MAX; ++i )
		{
			if( m_iActorHandle[i] != -1 )
			{
				// Actors are detached through the actor manager by handle; the same -1 skip
				// applies.
				CMonoSingleton<CActorManager>.Instance.Detach( m_iActorHandle[i] );
			}
		}

		// カメラのリソース解放.
		m_cameraCtr.Release();
	}


	/// <summary>
	/// <para>ガチャビューアから遷移した場合の関数.</para>
	/// </summary>
	public void SettingFromGachaViewer( CGachaProductionCreateParam a_param )
	{
		m_fromViewer = true;

		// Writes the shared static create parameter, so Start, if it runs later, copies the same
		// values again.
		CSceneBase.m_CreateParam = a_param;

		CopyCreateParam();
	}

	/// <summary>
	/// <para>通常キャラモデルID.</para>
	/// </summary>
	/// <param name='a_id'>MSTアイドルID.</param>
	/// <param name='a_class'>クラス.</param>
	private List<int> GetNormalCharacterModelID( int a_id, int a_class )
	{
		// Returns five entries in a fixed order: head, upper, lower, accessory 1, accessory 2,
		// each looked up with colour 1. If the character id is not in the table, the list is
		// empty.
		List<int> aiModelIDList = new List<int>();

		int iTmpModelID = 0;

		// キャラリストから対象キャラを検索.
		foreach( CMstCharacter.CMstCharacterData mstCharData in CMonoSingleton<CTableManager>.Instance.m_MstCharacter.mst_character )
		{
			if( mstCharData.id == a_id )
			{
				// 頭.
				iTmpModelID		= CMonoSingleton<CParamManager>.Instance.m_CostumeParam.GetResourceID( a_id, mstCharData.mst_wear_id_head, a_class, 1 );
				aiModelIDList.Add( iTmpModelID );

				// 上.
				iTmpModelID		= CMonoSingleton<CParamManager>.Instance.m_CostumeParam.GetResourceID( a_id, mstCharData.mst_wear_id_upper, a_class, 1 );
				aiModelIDList.Add( iTmpModelID );

				// 下.
				iTmpModelID		= CMonoSingleton<CParamManager>.Instance.m_CostumeParam.GetResourceID( a_id, mstCharData.mst_wear_id_lower, a_class, 1 );
				aiModelIDList.Add( iTmpModelID );

				// アクセ.
				iTmpModelID		= CMonoSingleton<CParamManager>.Instance.m_CostumeParam.GetResourceID( a_id, mstCharData.mst_wear_id_acce1, a_class, 1 );
				aiModelIDList.Add( iTmpModelID );

				iTmpModelID		= CMonoSingleton<CParamManager>.Instance.m_CostumeParam.GetResourceID( a_id, mstCharData.mst_wear_id_acce2, a_class, 1 );
				aiModelIDList.Add( iTmpModelID );

				// Only the first table row with a matching id is used.
				break;
			}
		}

		return aiModelIDList;
	}

	/// <summary>
	/// <para>初期アイドルモデルID.</para>
	/// </summary>
	/// <param name='a_id'>MSTアイドルID.</param>
	private int[] GetNormalAccessaryPartsID( int a_id )
	{
		// Both entries stay 0 when the character id is not in the table.
		int[] aiAccParts = new int[ 2 ];
	
		foreach( CMstCharacter.CMstCharacterData mstCharData in CMonoSingleton<CTableManager>.Instance.m_MstCharacter.mst_character )
		{
			if( mstCharData.id == a_id )
			{
				aiAccParts[ 0 ]  = GetCostumePartsID( mstCharData.mst_wear_id_acce1 );
				aiAccParts[ 1 ]  = GetCostumePartsID( mstCharData.mst_wear_id_acce2 );
				break;
			}
		}
			
		return aiAccParts;
	}

	/// <summary>
	/// <para>衣装ありキャラモデルID.</para>
	/// </summary>
	/// <param name='a_id'>MSTアイドルID.</param>
	/// <param name='a_costume'>衣装ID.</param>
	private List<int> GetCostumeCharacterModelID( int a_id, int a_class, int a_costume )
	{
		// Starts from the five default entries and overwrites the slots the won costume's part
		// type covers. It needs the character to exist, because the switch writes indexes up to 4.
		List<int> aiModelIDList = GetNormalCharacterModelID( a_id, a_class );

		int iPartsType = GetCostumePartsID( a_costume );

		int iCostumeColor = CMonoSingleton<CParamManager>.Instance.m_GachaParam.m_EjectWear.mst_wear_color_id;

		// The costume model is looked up with the won wear's colour, while the default parts use
		// colour 1.
		int iTmpModelID = CMonoSingleton<CParamManager>.Instance.m_CostumeParam.GetResourceID( a_id, a_costume, a_class, iCostumeColor );

		switch( iPartsType )
		{
			// A full costume replaces both the upper and lower slots with the same model id.
			case 2:	// 衣装[フル].
				aiModelIDList[ 1 ] = iTmpModelID;
				aiModelIDList[ 2 ] = iTmpModelID;
				break;
			case 3:	// 衣装[上]
				aiModelIDList[ 1 ] = iTmpModelID;
				break;
			case 4: // 衣装[下].
				aiModelIDList[ 2 ] = iTmpModelID;
				break;
			// Type 7 writes to index 3, which is the first accessory slot in the default list.
			case 7:	// HEAD
				aiModelIDList[ 3 ] = iTmpModelID;
				break;
			case 5:
			case 6:
			case 8:
			case 9:
			case 10:
			case 11:
			case 12:
				// Part types 5, 6 and 8 to 12 all replace the second accessory slot. Types not
				// listed, including 0 for an unknown wear, leave the default list unchanged.
				aiModelIDList[ 4 ] = iTmpModelID;
				break;
		}

		return aiModelIDList;
	}

	/// <summary>
	/// <para>衣装ありアイドルモデルID.</para>
	/// </summary>
	/// <param name='a_id'>MSTアイドルID.</param>
	/// <param name='a_costume'>衣装ID.</param>
	private int[] GetCostumeAccessaryPartsID( int a_id, int a_costume )
	{
		int[] aiAccParts = GetNormalAccessaryPartsID( a_id );

		int iPartsType = GetCostumePartsID( a_costume );

		switch( iPartsType )
		{
			// The slot receives the part type value itself, using the same split as the model
			// list: type 7 goes to slot 0, and types 5, 6 and 8 to 12 go to slot 1.
			case 7: aiAccParts[ 0 ] = iPartsType; break;
			case 5:
			case 6:
			case 8:
			case 9:
			case 10:
			case 11:
			case 12:
				aiAccParts[ 1 ] = iPartsType; break;
		}
		
		return aiAccParts;
	}

	/// <summary>
	/// <para>衣装のパーツ種別取得.</para>
	/// </summary>
	/// <param name='a_costume'>衣装ID.</param>
	private int GetCostumePartsID( int a_costume )
	{
		// Returns 0 when the wear id is not found, and the switch statements treat 0 as "no
		// change".
		int iRet = 0;
		CMstWear.CMstWearData wearData = CMonoSingleton<CParamManager>.Instance.m_CostumeParam.GetMstWear( a_costume );
		if( wearData != null )
		{
			iRet = wearData.mst_wear_part_id;
		}

		return iRet;
	}

	/// <summary>
	/// <para>キャラクターのモーションID.</para>
	/// </summary>
	private int GetCharacterMotion( int a_id, int a_class )
	{
		int iMotionID = 0;

		// The first row matching both the idol id and the class wins.
		foreach( CGachaProductionResource.CGachaCharaDataList tmpCharData in m_ProductionJsonList.CharaData )
		{
			if( tmpCharData.IdolID == a_id &&
				tmpCharData.ClassID == a_class )
			{
				iMotionID = tmpCharData.Motion;
				break;
			}
		}

		return iMotionID;
	}

	/// <summary>
	/// <para>キャラクターの生成.</para>
	/// </summary>
	private int CreateCharacter( List<int> a_ModelList, int[] a_AccPartsID, int a_MotionID )
	{
		int iHandle = -1;

		if( a_ModelList != null )
		{
			CCharacter actorCharacter = CMonoSingleton<CActorManager>.Instance.CreateActorComponent<CCharacter>();
			CCharacter.CSetupParameter setupParameter = new CCharacter.CSetupParameter();
			setupParameter.Create();

			// The setup expects six model slots. Entries beyond six are dropped, and slots with no
			// entry stay 0, so the usual five-entry list leaves the last slot at 0.
			int[] aiModelID = new int[6];
			for( int i = 0; i < a_ModelList.Count; i++ )
			{
				if( i < aiModelID.Length )
				{
					aiModelID[i] = a_ModelList[i];
				}
			}
			setupParameter.m_iModelIDList = aiModelID;
			setupParameter.m_iCategory = 1;
			setupParameter.m_sAttachNodeName = "CharacterNode";
			setupParameter.m_iMotionID = a_MotionID;
			setupParameter.m_iMstIdolID = m_ProductionInfo.m_CharacterID;
			// The class id is stored zero-based, so class 1 becomes 0.
			setupParameter.m_uiClassNum = (uint)(m_ProductionInfo.m_ClassID-1);

			// レアリティに合わせてボイスとリップシンクのID設定.
			CGachaProductionResource.CGachaCharaDataList charaData = m_ProductionJsonList.GetCharaDataList( m_ProductionInfo.m_CharacterID, m_ProductionInfo.m_ClassID );
			if( charaData != null )
			{
				// レアリティ毎の設定.
				int[] aiVoiceID		= { charaData.GetVoicePackID3,	charaData.GetVoicePackID3, charaData.GetVoicePackID2,	charaData.GetVoicePackID1 };
				int[] aiLipID		= { charaData.GetVoiceLipID3,	charaData.GetVoiceLipID3, charaData.GetVoiceLipID2,		charaData.GetVoiceLipID1 };

				int iResID = CMonoSingleton<CParamManager>.Instance.m_GachaParam.m_EjectWear.mst_wear_rarity_id-1;
				if( iResID < (int)eRARITY.eMAX )
				{
					setupParameter.m_iVoiceID = aiVoiceID[iResID];
					setupParameter.m_iLipID = aiLipID[iResID];
				}
			}
			
			actorCharacter.SetAccPartsID( a_AccPartsID );
			
			// The returned handle goes into m_iActorHandle; -1 is returned only when the model
			// list is null.
			iHandle = CMonoSingleton<CActorManager>.Instance.Attach( actorCharacter, setupParameter );
		}

		return iHandle;
	}
	
	/// <summary>
	/// <para>背景の生成.</para>
	/// </summary>
	private int CreateBG( int a_ModelID, int a_MotionID )
	{
		int iHandle = -1;
		
		// A model id of 0 or less creates nothing and returns -1, so a stage without a background
		// leaves that slot empty.
		if( a_ModelID > 0 )
		{
			CActorShape actorCostume = CMonoSingleton<CActorManager>.Instance.CreateActorComponent<CActorShape>();
			CActorShape.CSetupParameter shapeParameter = new CActorShape.CSetupParameter();
			shapeParameter.Create();
			
			shapeParameter.m_iModelIDList[0] = a_ModelID;
			shapeParameter.m_iCategory = 5;

			if( a_MotionID > 0 )
			{
				shapeParameter.m_iMotionID = a_MotionID;
			}
			
			iHandle = CMonoSingleton<CActorManager>.Instance.Attach( actorCostume, shapeParameter );
		}
		
		return iHandle;
	}
	
	/// <summary>
	/// <para>エフェクトの生成.</para>
	/// </summary>
	private int CreateEffect( int a_ModelID, int a_MotionID )
	{
		int iHandle = -1;
		
		// Same rule as CreateBG: a model id of 0 or less gives -1, and a motion id of 0 or less is
		// left unset. Unlike CreateBG it uses category 4.
		if( a_ModelID > 0 )
		{
			CActorShape actorEffect = CMonoSingleton<CActorManager>.Instance.CreateActorComponent<CActorShape>();
			CActorShape.CSetupParameter shapeParameter = new CActorShape.CSetupParameter();
			shapeParameter.Create();
			
			shapeParameter.m_iModelIDList[0] = a_ModelID;
			shapeParameter.m_iCategory = 4;

			if( a_MotionID > 0 )
			{
				shapeParameter.m_iMotionID = a_MotionID;
			}
			
			iHandle = CMonoSingleton<CActorManager>.Instance.Attach( actorEffect, shapeParameter );
		}
		
		return iHandle;
	}

	// サムネイル演出
	private void ThumbnailIn()
	{
		// Restarts the thumbnail animation from its first frame on layer 0.
		m_ThumbnailAnim.Play( "GachaProductionThumbnailIn", 0, 0.0f );
	}

	/// <summary>
	/// <para>演出関数。</para>
	/// </summary>
	private bool Act()
	{
		bool bEnd = false;

		switch( m_iActState )
		{
			case 0:
				{
					// The countdown to the white fade starts here, so the 0.2-second fade-out in
					// states 1 and 2 also counts toward it.
					m_fActTimer = m_fWhiteFadeFrame/30.0f;

					// 表示切替.
					SetVisible( eACTOR_HANDLE.eBG,				true );
					SetVisible( eACTOR_HANDLE.ePRESENT_BOX,		true );
					SetVisible( eACTOR_HANDLE.ePRESENT_BOX_EFF,	true );
					SetVisible( eACTOR_HANDLE.eCURTAIN_EFF,		true );
					SetVisible( eACTOR_HANDLE.eSILHOUETTE,		true );

					if( m_ProductionInfo.m_isHeartEffect )
					{
						SetVisible( eACTOR_HANDLE.eHEART_OBJ,		true );
					}

					// Only actors that exist are shown; the character actors stay hidden until the
					// white fade covers them.
					m_iActState++;
				}
				break;

			case 1:
				{
					// フェードアウト開始.
					CMonoSingleton<CFadeManager>.Instance.FadeOut( 0.2f, 0 );

					m_iActState++;
				}
				break;
			
			// The sound timer starts only when the fade-out finishes, so every sound table time
			// counts from the moment the curtain opens.
			case 2:
				{
					// フェードの終了を待つ.
					if( !CMonoSingleton<CFadeManager>.Instance.IsFade() )
					{
						// フェードアウト終了でカーテンが開き始め,常に裏に映ってるキャラも.
						// 一緒に表示しなおすことで不具合をなくす.
						PlayActor( eACTOR_HANDLE.eBG );
						PlayActor( eACTOR_HANDLE.eCURTAIN_EFF );
						PlayActor( eACTOR_HANDLE.eSILHOUETTE );
						PlayActor( eACTOR_HANDLE.ePRESENT_BOX_EFF );

						if( m_ProductionInfo.m_isHeartEffect )
						{
							PlayActor( eACTOR_HANDLE.eHEART_OBJ );
						}

						m_bSoundStart = true;
						m_fSoundTimer = 0.0f;

						// 表示切替.
						m_iActState++;
					}
				}
				break;

			case 3:
				{
					// ホワイトフェード開始まで待つ.
					if( m_fActTimer <= 0.0f )
					{
						m_iActState++;
					}
				}
				break;

			// Shows the fade and plays it; its halfway point and its end drive states 5, 7 and
			// 101.
			case 4:
				{
					// 表示切替.
					SetVisible( eACTOR_HANDLE.eWHITE_FADE,		true );

					PlayActor( eACTOR_HANDLE.eWHITE_FADE );

					m_iActState++;
				}
				break;

			// Once the fade passes halfway, the curtain-stage actors are skipped to their end,
			// stopped and hidden behind it. The background is stopped but stays visible.
			case 5:
				{
					// 再生確認.
					if( IsPlayEndHalfActor( eACTOR_HANDLE.eWHITE_FADE ) )
					{
						// 強制終了.
						SkipActor( eACTOR_HANDLE.eBG );
						SkipActor( eACTOR_HANDLE.eCURTAIN_EFF );
						SkipActor( eACTOR_HANDLE.eSILHOUETTE );
						SkipActor( eACTOR_HANDLE.ePRESENT_BOX_EFF );

						if( m_ProductionInfo.m_isHeartEffect )
						{
							SkipActor( eACTOR_HANDLE.eHEART_OBJ );
						}

						// 強制停止.
						StopActor( eACTOR_HANDLE.eBG );
						StopActor( eACTOR_HANDLE.eCURTAIN_EFF );
						StopActor( eACTOR_HANDLE.eSILHOUETTE );
						StopActor( eACTOR_HANDLE.ePRESENT_BOX_EFF );

						if( m_ProductionInfo.m_isHeartEffect )
						{
							StopActor( eACTOR_HANDLE.eHEART_OBJ );
						}

						// プレゼントBOX
						SetVisible( eACTOR_HANDLE.ePRESENT_BOX,		false );
						SetVisible( eACTOR_HANDLE.eCURTAIN_EFF,		false );
						SetVisible( eACTOR_HANDLE.eSILHOUETTE,		false );
						SetVisible( eACTOR_HANDLE.ePRESENT_BOX_EFF,	false );

						if( m_ProductionInfo.m_isHeartEffect )
						{
							SetVisible( eACTOR_HANDLE.eHEART_OBJ,		false );
						}

						// カメラをキャラクター演出に移行.
						m_cameraCtr.ChangeMotion( 1, 0.0f );

						// 表示できるのは今だけ.
						if( m_ProductionInfo.m_isFreeze )
						{
							// Without a freeze, the reveal jumps straight to state 100, which
							// shows the costumed character.
							m_iActState++;
						}
						else
						{
							m_iActState = 100;
						}
					}
				}
				break;

			// 氷Ver.
			case 6:
				{
					// 表示切替.
					SetVisible( eACTOR_HANDLE.eCHARA_NORMAL,	true );

					// 表示時にモーションをスタートさせないとホワイトアウト.
					PlayActor( eACTOR_HANDLE.eCHARA_NORMAL );

					// ※以降はwait_loop.
					ChangeMotionActor( eACTOR_HANDLE.eCHARA_NORMAL, 2, 0 );

					m_iActState++;
				}
				break;

			case 7:
				{
					// ホワイトフェードの終了待ち.
					if( IsPlayEndActor( eACTOR_HANDLE.eWHITE_FADE ) )
					{
						// 表示切替.
						SetVisible( eACTOR_HANDLE.eWHITE_FADE, false );
						
						// 強制終了.
						StopActor( eACTOR_HANDLE.eWHITE_FADE );

						SetVisible( eACTOR_HANDLE.eFREEZE_OBJ, true );
						PlayActor( eACTOR_HANDLE.eFREEZE_OBJ );

						// The freeze effect runs for 1.5 seconds before the wipe starts.
						m_fActTimer = kWIPE_FADE_TIME;

						m_iActState++;
					}
				}
				break;

			case 8:
				{
					// ワイプ開始まで待つ.
					if( m_fActTimer <= 0 )
					{
						SetVisible( eACTOR_HANDLE.eWIPE_OBJ, true );
						PlayActor( eACTOR_HANDLE.eWIPE_OBJ );

						m_fActTimer = kCHARA_CHANGE_TIME;

						m_iActState++;
					}
				}
				break;

			case 9:
				{
					// キャラクター変更まで待つ.
					if( m_fActTimer <= 0 )
					{
						// 表示切替.
						SetVisible( eACTOR_HANDLE.eFREEZE_OBJ,		false );
						StopActor( eACTOR_HANDLE.eFREEZE_OBJ );
						SetVisible( eACTOR_HANDLE.eCHARA_NORMAL,	false );
						// 強制終了.
						StopActor( eACTOR_HANDLE.eCHARA_NORMAL );

						// The frozen character is hidden here, just before state 100 shows the
						// costumed one, so the swap happens under the wipe.
						m_iActState = 100;
					}
				}
				break;

			// 衣装Ver.
			case 100:
				{
					// 表示切替.
					SetVisible( eACTOR_HANDLE.eCHARA_COSTUME,	true );

					// 表示時にモーションをスタートさせないとホワイトアウト.
					PlayActor( eACTOR_HANDLE.eCHARA_COSTUME );

					// ※以降はwait_loop.
					ChangeMotionActor( eACTOR_HANDLE.eCHARA_COSTUME, 1, 0 );

					m_iActState++;
				}
				break;

			case 101:
				{
					// ホワイトフェードの終了待ち.
					if( IsPlayEndActor( eACTOR_HANDLE.eWHITE_FADE ) )
					{
						// 表示切替.
						SetVisible( eACTOR_HANDLE.eWHITE_FADE, false );
						
						// 強制終了.
						StopActor( eACTOR_HANDLE.eWHITE_FADE );

						SetVisible( eACTOR_HANDLE.eRARITY_OBJ, true );
						PlayActor( eACTOR_HANDLE.eRARITY_OBJ );
						// State 102 waits for the rarity object's motion length before starting
						// the lip sync.
						m_fActTimer = GetMotionTimeActor( eACTOR_HANDLE.eRARITY_OBJ );

						m_iActState++;
					}
				}
				break;

			case 102:
				{
					if( m_fActTimer <= 0 )
					{
						// この段階でリップを始動させる.
						CCharacter actor = (CCharacter)CMonoSingleton<CActorManager>.Instance.GetActor( m_iActorHandle[(int)eACTOR_HANDLE.eCHARA_COSTUME] );
						if( actor != null )
						{
							actor.PlayLip( 0 );
						}

						m_iActState++;
					}
				}
				break;

			// The first tap after the lip sync starts slides the thumbnail in; a second tap in
			// state 104 plays a sound and continues.
			case 103:
				{
					if( CSingleton<CTouch>.Instance.GetTouchEnded( 0 ) )
					{
						// サムネイルアニメーションの再生
						ThumbnailIn();
						m_iActState++;
					}
				}
				break;

			case 104:
				{
					// タップでSE再生.
					if( CSingleton<CTouch>.Instance.GetTouchEnded( 0 ) )
					{
						CMonoSingleton<CSoundManager>.Instance.Play( CSoundManager.eSoundType.eST_SE, 8, 2 );

						if( m_ProductionInfo.m_isStorageOver )
						{
							m_iActState++;
						}
						else
						{
							// Without storage overflow, the popup states 105 and 106 are skipped.
							m_iActState = 107;
						}
					}
				}
				break;

			case 105:
				{
					// 共用衣装ストレージが満杯になった場合、アイテムがプレゼントボックスへ飛んでいくのでポップアップ表示.
					int iPresNum = CMonoSingleton<CParamManager>.Instance.m_GachaParam.m_GachaItem.now_present_num;
					int iMaxPresNum = CMonoSingleton<CParamManager>.Instance.m_GachaParam.m_GachaItem.max_present_box_num;
					// For example, 40 presents out of 100 puts "40/100" between the two fixed
					// texts.
					string strMessage =
						c_sPopupMessage1 + iPresNum.ToString() + "/" + iMaxPresNum.ToString() + c_sPopupMessage2;
					m_Popup.Create( strMessage, CPopup.ePOPUP_TYPE.ePOPUP_TYPE_OK );
					m_Popup.PlayViewAnimation( true );
					m_iActState++;
				}
				break;

			case 106:
				{
					CPopup.ePOPUP_BUTTON_RET eRet = m_Popup.GetPushButton();
					// Any other button result keeps this state waiting.
					if( eRet == CPopup.ePOPUP_BUTTON_RET.BUTTON_RET_OK )
					{
						m_Popup.PlayViewAnimation( false );
						m_iActState++;
					}
				}
				break;

			case 107:
				{
					// フェードイン開始.
					CMonoSingleton<CFadeManager>.Instance.FadeIn( 0.2f, 0 );

					m_iActState++;
				}
				break;

			case 108:
				{
					// フェードの終了を待つ.
					if( !CMonoSingleton<CFadeManager>.Instance.IsFade() )
					{
						// Returning true makes Update move to eEND, which releases everything and
						// changes scene.
						bEnd = true;
					}
				}
				break;
		}

		// Called every frame, so sounds keep playing through every state once the timer has
		// started.
		ActSound();

		// デルタタイム計測.
		m_fActTimer -= Time.deltaTime;
		m_fSoundTimer += Time.deltaTime;

		// 演出途中でのスキップ.
		if( 2 < m_iActState && m_iActState < 4 )
		{
			if( CSingleton<CTouch>.Instance.GetTouchEnded( 0 ) )
			{
				// A tap in state 3 skips both the countdown and the sound schedule. The sound
				// timer jumps to about 7.07 seconds, and entries at or before about 6.37 seconds
				// are marked as played so they never sound. Entries between those two times, such
				// as the 6.4-second one, play on the next ActSound call.
				float fTime = kBEFORE_ACT_TOTALTIME;
				// 途中skipで飛ばしたSEは鳴らさない.
				// フレーム数は30fps基準で記載.
				float fLastTime = 6.4f;
				SkipActSound( fLastTime - 1.0f / 30.0f );

				m_fSoundTimer = fTime;
				// Setting state 4 directly starts the white fade, even if m_fActTimer has not
				// reached zero.
				m_iActState = 4;
			}
		}

		return bEnd;
	}

	/// <summary>
	/// <para>演出中のSE再生制御.</para>
	/// </summary>
	private void ActSound()
	{
		if( m_bSoundStart )
		{
			for( int i = 0; i < m_SoundPlayTable.Count; ++i )
			{
				// Entries are checked independently, so several overdue entries can all play in
				// the same frame, each once.
				if( !m_SoundPlayTable[ i ].m_bPlayed && m_SoundPlayTable[ i ].m_fTime <= m_fSoundTimer )
				{
					CMonoSingleton<CSoundManager>.Instance.Play( (CSoundManager.eSoundType)(m_SoundPlayTable[ i ].m_iType), m_SoundPlayTable[ i ].m_iFileID, m_SoundPlayTable[ i ].m_iCueID );
					m_SoundPlayTable[ i ].m_bPlayed = true;
				}
			}
		}
	}

	private void SkipActSound( float a_fTime )
	{
		for( int i = 0; i < m_SoundPlayTable.Count; ++i )
		{
			// Marks entries as played without playing them. Entries after a_fTime keep their flag
			// and stay in the schedule.
			if( !m_SoundPlayTable[ i ].m_bPlayed && m_SoundPlayTable[ i ].m_fTime <= a_fTime )
			{
				m_SoundPlayTable[ i ].m_bPlayed = true;
			}
		}
	}

	#endregion
}
