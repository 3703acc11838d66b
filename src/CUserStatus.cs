/*
 * Shows a player's profile panel from server data, turning IDs into names through five master
 * tables. The first Update starts the LoadTable coroutine, which loads the tables, waits frame by
 * frame until all are done, deserializes them and then replays stored data through SetNow. SetNow
 * stores its argument on every call but fills the labels only once the nickname table exists, so
 * data passed in early appears when loading completes. PlayAnimation and IsEndAnimation run the
 * panel's in and out animations, tracking visibility so a repeated request is ignored.
 */
using UnityEngine;
using System.Collections.Generic;
using JsonFx.Json;

/// <summary>
/// ユーザーステータス表示
/// </summary>
public class CUserStatus : MonoBehaviour
{
	/// <summary>
	/// テーブル
	/// </summary>
	private enum eTABLE
	{
		/// <summary>
		/// The values index m_iLoadID, so each entry needs a matching load in LoadTable; eMAX sizes
		/// the array.
		/// </summary>
		eMST_MUSIC,					// 楽曲
		eMST_RHYTHM_DIFFICULTY,		// 難易度
		eMST_STYLE,					// スタイル
		eMST_WEAR,					// ウェア
		eMST_NICKNAME,				// 称号
		
		eMAX,
	}
	
	public UILabel	m_PlayerName;
	public UILabel	m_NickName;
	public UILabel	m_Comment;
	public UILabel	m_LiveCount;
	public UILabel	m_FanCount;
	public UILabel	m_FanCountRank;
	
	public UILabel	m_MusicName;
	public UILabel	m_StyleName;
	public UILabel	m_Difficulty;
	public UILabel	m_BestScore;

	public UISprite	m_IdolIcon;
	public UISprite m_IdolName;

	public List<UILabel>	m_WearName;
	public List<UISprite>	m_WearIcon;

	private Animator m_Anim;
	/// <summary>
	/// False until the first animation plays, so IsEndAnimation reports finished before any play.
	/// </summary>
	private bool m_bPlayInit;
	private bool m_bVisible;
	
	// ロードリクエスト
	private bool m_bLoadRequest;

	// テーブルロード用
	private int[] m_iLoadID = new int[(int)eTABLE.eMAX];

	// テーブル
	private CMstMusic m_MstMusic;
	private CMstRhythmDifficulty m_MstRhythmDifficulty;
	private CMstStyle m_MstStyle;
	private CMstWear m_MstWear;
	private CMstNickName m_MstNickName;


	/// <summary>
	/// Last data passed to each SetNow, kept so LoadTable can apply it once the tables are ready.
	/// </summary>
	private CAsGetMyFriend m_FriendData;
	private CAsGetNearPlayer m_NearPlayerData;

	void Start()
	{
		m_Anim = GetComponent<Animator>();
		m_bPlayInit = false;
		m_bVisible = false;
		// Queues the table load for the first Update.
		m_bLoadRequest = true;

		m_FriendData = null;
		m_NearPlayerData = null;
	}
	
	void Update ()
	{
		if( m_bLoadRequest == false )
		{
			return;
		}

		// m_bLoadRequest is cleared before the tables finish loading; the stored data is replayed
		// once LoadTable has filled the table fields.
		StartCoroutine( LoadTable() );
		m_bLoadRequest = false;
	}

	// テーブルのロード読み込みが終るまで待つ関数
	System.Collections.IEnumerator LoadTable()
	{
		CResourceManager res = CMonoSingleton<CResourceManager>.Instance;
		m_iLoadID[ (int)eTABLE.eMST_MUSIC ]					= res.Load((int)CDefine.FILE_CATEGORY.kTABLE, (int)GameDefine.CLIENT_TABLE_ID.MST_MUSIC );
		m_iLoadID[ (int)eTABLE.eMST_RHYTHM_DIFFICULTY ]		= res.Load((int)CDefine.FILE_CATEGORY.kTABLE, (int)GameDefine.CLIENT_TABLE_ID.MST_RHYTHM_DIFFICULTY );
		m_iLoadID[ (int)eTABLE.eMST_STYLE ]					= res.Load((int)CDefine.FILE_CATEGORY.kTABLE, (int)GameDefine.CLIENT_TABLE_ID.MST_STYLE );
		m_iLoadID[ (int)eTABLE.eMST_WEAR ]					= res.Load((int)CDefine.FILE_CATEGORY.kTABLE, (int)GameDefine.CLIENT_TABLE_ID.MST_WEAR );
		m_iLoadID[ (int)eTABLE.eMST_NICKNAME ]				= res.Load((int)CDefine.FILE_CATEGORY.kTABLE, (int)GameDefine.CLIENT_TABLE_ID.MST_NICKNAME );

		// すべてのテーブルが終るまで繰り返す
		while(true)
		{
			bool bEnd = true;
			// Stops scanning at the first unfinished table; the loop exits only on a frame when
			// all five report done.
			for( int ii = 0; ii < (int)eTABLE.eMAX; ii++ )
			{
				// テーブルのロードが終っているかどうか
				if( res.IsLoadEnd( m_iLoadID[ ii ] ) == false )
				{
					bEnd = false;
					break;
				}
			}

			// 終ってなかったら１フレーム待つ
			if( bEnd == false )
			{
				yield return null;
			}
			// すべて終っていたら脱出
			else
			{
				break;
			}
		}

		// 楽曲
		var json = CMonoSingleton<CResourceManager>.Instance.GetTableData( m_iLoadID[ (int)eTABLE.eMST_MUSIC ] );
		m_MstMusic = JsonReader.Deserialize<CMstMusic>(json);

		// 難易度
		json = CMonoSingleton<CResourceManager>.Instance.GetTableData( m_iLoadID[ (int)eTABLE.eMST_RHYTHM_DIFFICULTY ] );
		m_MstRhythmDifficulty = JsonReader.Deserialize<CMstRhythmDifficulty>(json);

		// スタイル
		json = CMonoSingleton<CResourceManager>.Instance.GetTableData( m_iLoadID[ (int)eTABLE.eMST_STYLE ] );
		m_MstStyle = JsonReader.Deserialize<CMstStyle>(json);

		// ウェア
		json = CMonoSingleton<CResourceManager>.Instance.GetTableData( m_iLoadID[ (int)eTABLE.eMST_WEAR ] );
		m_MstWear = JsonReader.Deserialize<CMstWear>(json);

		// 称号
		json = CMonoSingleton<CResourceManager>.Instance.GetTableData( m_iLoadID[ (int)eTABLE.eMST_NICKNAME ] );
		// The nickname table is deserialized last, and SetNow waits on it, so every table is in
		// place once it is non-null.
		m_MstNickName = JsonReader.Deserialize<CMstNickName>(json);

		// Replays whatever data arrived while the tables were loading, since SetNow returned early
		// until then.
		SetNow( m_FriendData );
		SetNow( m_NearPlayerData );
	}

	/// <summary>
	/// 現在のステータス表示にセット（マイフレンド）
	/// </summary>
	public void SetNow( CAsGetMyFriend a_Param )
	{
		// Stored before the null and readiness checks, so a null argument clears the saved data
		// and an early call is kept for the replay.
		m_FriendData = a_Param;

		if( m_FriendData == null )
		{
			return;
		}

		// m_bLoadRequest is true only before the first Update; after that, a null nickname table
		// means loading is still under way.
		if( m_bLoadRequest == true || m_MstNickName == null )
		{
			return;
		}
		
		CResourceManager res = CMonoSingleton<CResourceManager>.Instance;

		// アクター（脱衣所人形ではなくサムネイル画像）
		var iTop = res.Load( (int)CDefine.FILE_CATEGORY.k2D, m_FriendData.mst_2d_assetbundle_id );
		GameObject prefabTop = res.GetData( iTop ) as GameObject;
		UIAtlas atlasTop = prefabTop.GetComponent<UIAtlas>();
		m_IdolIcon.atlas = atlasTop;
		// Class IDs start at 1 and their icons start at sprite index 6, so class 1 uses sprite 6
		// and class 3 uses sprite 8.
		m_IdolIcon.spriteName = atlasTop.spriteList[6 + (m_FriendData.mst_class_id - 1)].name;
		m_IdolIcon.MakePixelPerfect();

		// Character IDs become two-digit zero-based numbers: ID 1 gives 00 and ID 12 gives 11.
		string c_strCharacter = string.Format( "{0:D2}", m_FriendData.mst_character_id - 1 );
		m_IdolName.spriteName = "tex_07common_" + c_strCharacter + "_01";
		m_IdolName.MakePixelPerfect();

		// テキストのセット
		m_LiveCount.text		= string.Format("{0:#,0}回", m_FriendData.live_times );
		m_FanCount.text			= string.Format("{0:#,0}人", m_FriendData.fan_num );
		m_FanCountRank.text		= string.Format("{0:#,0}位", m_FriendData.fan_rank );
		m_PlayerName.text		= m_FriendData.name;
		// The title joins the first and last nickname parts; an unknown ID contributes an empty
		// string.
		m_NickName.text			= GetNickName( m_FriendData.nickname_id_first ) + GetNickName( m_FriendData.nickname_id_last );
		m_Comment.text			= m_FriendData.comment;

		// 曲未選択
		if( ( m_FriendData.mst_music_id == null ) || ( m_FriendData.mst_music_id == "0" ) )
		{
			// A null or "0" music ID means no song, so every music field shows a dash.
			m_MusicName.text		= "   -";
			m_StyleName.text		= "   -";
			m_Difficulty.text		= "   -";
			m_BestScore.text		= "   -";

		}
		//曲選択済み
		else
		{
			// The music ID arrives as a string and is parsed to compare against the table's int
			// IDs.
			m_MusicName.text		= GetMusicName( int.Parse( m_FriendData.mst_music_id ) );
			m_StyleName.text		= GetStyleName( m_FriendData.mst_style_id );
			m_Difficulty.text		= GetDifficulty( m_FriendData.mst_rhythm_difficulty_id );
			m_BestScore.text		= string.Format("{0:#,0}", m_FriendData.best_score );
		}

		// 着衣の表示
		m_WearName[0].text		= GetWearName( m_FriendData.mst_wear_id_upper );
		m_WearName[1].text		= GetWearName( m_FriendData.mst_wear_id_lower );
		m_WearName[2].text		= GetWearName( m_FriendData.mst_wear_id_accessory1 );
		m_WearName[3].text		= GetWearName( m_FriendData.mst_wear_id_accessory2 );

		// The genre number is appended to the sprite prefix: genre 2 gives tex_03mana_att02, and
		// an unknown wear gives genre 0.
		m_WearIcon[0].spriteName	= "tex_03mana_att0" + GetWearGenre( m_FriendData.mst_wear_id_upper );
		m_WearIcon[1].spriteName	= "tex_03mana_att0" + GetWearGenre( m_FriendData.mst_wear_id_lower );
		m_WearIcon[2].spriteName	= "tex_03mana_att0" + GetWearGenre( m_FriendData.mst_wear_id_accessory1 );
		m_WearIcon[3].spriteName	= "tex_03mana_att0" + GetWearGenre( m_FriendData.mst_wear_id_accessory2 );
	}
	
	/// <summary>
	/// 現在のステータス表示にセット（近くのプレイヤー）
	/// </summary>
	public void SetNow( CAsGetNearPlayer a_Param )
	{
		// Stored before the checks, as in the friend overload, so LoadTable can pass it back in
		// later.
		m_NearPlayerData = a_Param;
		
		if( m_NearPlayerData == null )
		{
			return;
		}
		
		if( m_bLoadRequest == true )
		{
			return;
		}
	}

	/// <summary>
	/// 称号名の取得
	/// </summary>
	string GetNickName( int a_nickname_id )
	{
		// A linear scan that returns the first match; an ID not in the table gives an empty
		// string.
		for( int ii = 0; ii < m_MstNickName.mst_nickname.Length; ii++ )
		{
			if( m_MstNickName.mst_nickname[ ii ].id == a_nickname_id )
			{
				return m_MstNickName.mst_nickname[ ii ].name;
			}
		}

		return string.Empty;
	}

	/// <summary>
	/// 楽曲名の取得
	/// </summary>
	string GetMusicName( int a_music_id )
	{
		for( int ii = 0; ii < m_MstMusic.mst_music.Length; ii++ )
		{
			if( m_MstMusic.mst_music[ ii ].id == a_music_id )
			{
				return m_MstMusic.mst_music[ ii ].name;
			}
		}

		return string.Empty;
	}

	/// <summary>
	/// スタイル名の取得
	/// </summary>
	string GetStyleName( int a_style_id )
	{
		for( int ii = 0; ii < m_MstStyle.mst_style.Length; ii++ )
		{
			if( m_MstStyle.mst_style[ ii ].id == a_style_id )
			{
				return m_MstStyle.mst_style[ ii ].name;
			}
		}
		
		return string.Empty;
	}

	/// <summary>
	/// 難易度の取得
	/// </summary>
	string GetDifficulty( int a_rhythm_difficulty_id )
	{
		for( int ii = 0; ii < m_MstRhythmDifficulty.mst_rhythm_difficulty.Length; ii++ )
		{
			if( m_MstRhythmDifficulty.mst_rhythm_difficulty[ ii ].id == a_rhythm_difficulty_id )
			{
				return m_MstRhythmDifficulty.mst_rhythm_difficulty[ ii ].name;
			}
		}

		return string.Empty;
	}

	/// <summary>
	/// 着衣名の取得
	/// </summary>
	string GetWearName( int a_mst_wear_id )
	{
		for( int ii = 0; ii < m_MstWear.mst_wear.Length; ii++ )
		{
			if( m_MstWear.mst_wear[ ii ].id == a_mst_wear_id )
			{
				return m_MstWear.mst_wear[ ii ].name;
			}
		}
		
		// Unlike the other lookups, an unknown wear ID shows the fixed text なし instead of an empty
		// string.
		return "なし";
	}

	/// <summary>
	/// 着衣ジャンルの取得
	/// </summary>
	int GetWearGenre( int a_mst_wear_id )
	{
		for( int ii = 0; ii < m_MstWear.mst_wear.Length; ii++ )
		{
			if( m_MstWear.mst_wear[ ii ].id == a_mst_wear_id )
			{
				return m_MstWear.mst_wear[ ii ].mst_genre_id;
			}
		}
		
		return 0;
	}

	/// <summary>
	/// アニメーション再生
	/// </summary>
	public void PlayAnimation( bool a_bIn )
	{
		// Requesting the state already shown does nothing, so repeated in or out calls don't
		// restart the animation.
		if( m_bVisible == a_bIn )
		{
			return;
		}
		
		// m_Anim is set in Start; before then no animation plays and the visibility flag is left
		// unchanged.
		if( m_Anim == null )
		{
			return;
		}
		
		if( a_bIn )
		{
			m_Anim.Play("UserStatusIn");
		}
		else
		{
			m_Anim.Play("UserStatusOut");
		}
		
		m_bVisible = a_bIn;
		m_bPlayInit = true;
	}

	/// <summary>
	/// アニメーションが終了したかどうか確認
	/// </summary>
	public bool IsEndAnimation()
	{
		if( !( m_bPlayInit ) )
		{
			return true;
		}
		
		var b = false;
		// The animation counts as done once layer 0's current state reaches normalizedTime 1 or
		// more.
		if( ( m_Anim.GetCurrentAnimatorStateInfo( 0 ).normalizedTime >= 1.0f ) )
		{
			b = true;
		}
		
		return b;
	}

	/// <summary>
	/// ウィンドウがクリックされたので表示を消す
	/// </summary>
	public void OnViewClick()
	{
		// Clicking the panel only hides it; showing it is left to callers of PlayAnimation.
		PlayAnimation( false );
	}
}
