using UnityEngine;

/// <summary>
/// スクリプトからシーンに渡すパラメータ。
/// What the script commands create and keep between commands: the scene they run in (m_ADV), the
/// actors and the sounds, each a row of slots indexed by ePARAM_TYPE (a row of the other kind is
/// empty). A slot's handle is -1 while nothing is in it.
/// </summary>
public class CScriptParam
{
	/// <summary>
	/// スロットの種類。アクターの行とサウンドの行で同じ番号を使う。
	/// </summary>
	public enum ePARAM_TYPE
	{
		eACTOR = 0,		// キャラクター (アクター)
		eBGM,			// BGM
		eSE,			// SE
		eVOICE,			// ボイス
		eMAX,
	}

	// 各スロット数
	public const int kACTOR_MAX = 4;
	public const int kBGM_MAX = 1;
	public const int kSE_MAX = 4;
	public const int kVOICE_MAX = 1;

	/// <summary>
	/// アクター1体分
	/// </summary>
	public struct stActorParam
	{
		public int m_iHandle;		// CActorManager のハンドル
		public int m_iCharaID;		// キャラID (mst_character_id)
	}

	/// <summary>
	/// サウンド1つ分
	/// </summary>
	public struct stSoundParam
	{
		public int m_iHandle;		// CSoundManager のハンドル
		public int m_iFileID;
		public int m_iCueID;
	}

	public stActorParam[][] m_ActorParam;
	public stSoundParam[][] m_SoundParam;

	// スクリプトを動かしているシーン
	public CAdventureBase m_ADV;

	// 次に使うSEスロット
	public int m_iNextSE;

	public CScriptParam()
	{
		m_ActorParam = new stActorParam[ (int)ePARAM_TYPE.eMAX ][];
		m_SoundParam = new stSoundParam[ (int)ePARAM_TYPE.eMAX ][];
		for( int i = 0; i < (int)ePARAM_TYPE.eMAX; ++i )
		{
			m_ActorParam[ i ] = new stActorParam[ ( i == (int)ePARAM_TYPE.eACTOR ) ? kACTOR_MAX : 0 ];
			m_SoundParam[ i ] = new stSoundParam[ GetSoundSlotNum( (ePARAM_TYPE)i ) ];
		}
		Clear();
		m_ADV = null;
	}

	static int GetSoundSlotNum( ePARAM_TYPE a_Type )
	{
		switch( a_Type )
		{
		case ePARAM_TYPE.eBGM:		return kBGM_MAX;
		case ePARAM_TYPE.eSE:		return kSE_MAX;
		case ePARAM_TYPE.eVOICE:	return kVOICE_MAX;
		}
		return 0;
	}

	/// <summary>
	/// 全スロットを空にする (ハンドルの解放は呼び出し側)
	/// </summary>
	public void Clear()
	{
		for( int i = 0; i < m_ActorParam.Length; ++i )
		{
			for( int j = 0; j < m_ActorParam[ i ].Length; ++j )
			{
				m_ActorParam[ i ][ j ].m_iHandle = -1;
				m_ActorParam[ i ][ j ].m_iCharaID = 0;
			}
		}
		for( int i = 0; i < m_SoundParam.Length; ++i )
		{
			for( int j = 0; j < m_SoundParam[ i ].Length; ++j )
			{
				m_SoundParam[ i ][ j ].m_iHandle = -1;
				m_SoundParam[ i ][ j ].m_iFileID = 0;
				m_SoundParam[ i ][ j ].m_iCueID = 0;
			}
		}
		m_iNextSE = 0;
	}
}
