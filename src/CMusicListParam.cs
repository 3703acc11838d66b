//--------------------------------------------------
//
// CMusicListParam.cs
// 楽曲リストのパラメータークラス
// 
//--------------------------------------------------

using UnityEngine;
using System.Collections.Generic;


/// <summary>
/// Holds music entries grouped by music ID, one inner list per song, and links list positions to
/// the music selection kept in the save data's music record. SetData builds the groups, the getters
/// read them by list index, and the Select methods read or write that shared save record.
/// </summary>
public class CMusicListParam
{
	/// <summary>
	/// One playable chart of a song. Several of these can share an m_MusicID while differing in
	/// m_Difficulty and m_Style, and SetData puts all of them in the same group.
	/// </summary>
	public class CMusicData
	{
		public int m_MusicID;
		public int m_GenreID;
		public string m_Genre;
		public string m_Title;
		public int m_Difficulty;
		public int m_Level;
		public int m_Style;
		public int m_Rank;
		public bool m_FullCombo;
		public long m_HiScore;
		public int m_UseGenki;
		public int m_JacketID;
		public string m_JacketName;
		public int m_BGresourceID;
		public int m_BGMotRerouceID;
		public int m_EffectResourceID;
		public int m_BGMresourceID;
		public int m_BGMCueID;

		public int m_Bpm;
	}
	public enum eDIFF
	{
		eEASY = 1,
		eNORMAL = 2,
		eHARD = 3,
		eEXPERT = 4,
		eSPECIAL = 5,

		eMAX,
	};
	/// <summary>
	/// The outer index is the song position that every a_Index parameter refers to. SetData only
	/// creates a group while adding to it, so each inner list has at least one entry, and [i][0]
	/// gives the song's ID.
	/// </summary>
	public	List<List<CMusicData>>	m_Data = new List<List<CMusicData>>();

	public List<CAsGetOpenMusicList>	m_MusicOpenList = new List<CAsGetOpenMusicList>();

	/// <summary>
	/// Adds songs 1 to 3 to the open list, each at difficulty 1 in styles 1 and 2. It then adds two
	/// charts of music 1 that differ only in style, so m_Data ends up with one group of two
	/// entries.
	/// </summary>
	public void DummyInit()
	{
		for( int loop = 0, cnt = 3; loop < cnt; loop++ )
		{
			CAsGetOpenMusicList wk = new CAsGetOpenMusicList();

			wk.mst_music_id				= loop + 1;
			wk.mst_rhythm_difficulty_id	= 1;
			wk.mst_style_id				= 1;
			m_MusicOpenList.Add( wk );
			wk							= new CAsGetOpenMusicList();
			wk.mst_music_id				= loop + 1;
			wk.mst_rhythm_difficulty_id	= 1;
			wk.mst_style_id				= 2;
			m_MusicOpenList.Add( wk );
		}

		CMusicData Data0 = new CMusicData();
		Data0.m_BGresourceID = 10;
		Data0.m_BGMotRerouceID = 97;
		Data0.m_BGMresourceID = 3;
		Data0.m_BGMCueID = 1;
		Data0.m_MusicID = 1;
		Data0.m_Difficulty = 1;
		Data0.m_Style = 2;	//ハーフ
		Data0.m_Bpm = 60;
		SetData(1, Data0);

		CMusicData Data1 = new CMusicData();
		Data1.m_BGresourceID = 10;
		Data1.m_BGMotRerouceID = 97;
		Data1.m_BGMresourceID = 3;
		Data1.m_BGMCueID = 1;
		Data1.m_MusicID = 1;
		Data1.m_Difficulty = 1;
		Data1.m_Style = 1;	//フル

		Data1.m_Bpm = 60;
		SetData(1, Data1);
	}

	/// <summary>
	/// Removes the groups from the end backwards and leaves m_Data empty. m_MusicOpenList is not
	/// touched.
	/// </summary>
	public void Clear()
	{
		for( int i = m_Data.Count-1; i >= 0; i-- )
		{
			m_Data.RemoveAt(i);
		}
	}

	/// <summary>
	/// Searches by the first entry of each group. An ID not seen before appends a new group at the
	/// end, so groups keep the order in which their IDs first arrive. Adding the same difficulty
	/// and style twice keeps both entries.
	/// </summary>
	public void SetData(int a_MusicID, CMusicData a_Data)
	{
		int idx = -1;
		for( int i = 0; i < m_Data.Count; i++ )
		{
			if( m_Data[i][0].m_MusicID == a_MusicID )
			{
				idx = i;
				break;
			}
		}
		if( idx == -1 )
		{
			idx = m_Data.Count;
			m_Data.Add(new List<CMusicData>());
		}

		m_Data[idx].Add(a_Data);
	}

	/// <summary>
	/// Returns one entry per song, the first one added to each group, in group order. Returns null
	/// rather than an empty array when no group exists.
	/// </summary>
	public CMusicData[] GetMusicList()
	{
		if( m_Data.Count <= 0 )
		{
			return null;
		}

		CMusicData[] wk = new CMusicData[m_Data.Count];

		for( int i = 0; i < m_Data.Count; i++ )
		{
			wk[i] = null;
		}

		int cnt = 0;
		for( int i = 0; i < m_Data.Count; i++ )
		{
			wk[cnt] = m_Data[i][0];
			cnt++;
		}
		return wk;
	}

	/// <summary>
	/// Slots are indexed by m_Difficulty, so slot 0 stays null and eEASY to eSPECIAL (1 to 5) fill
	/// slots 1 to 5. m_Difficulty must lie in 0 to 5 to fit the six slots. Example: a group with
	/// difficulties 1 and 3 in style 2, asked for style 2, returns null everywhere except wk[1] and
	/// wk[3]. A later entry with the same difficulty replaces an earlier one.
	/// </summary>
	public CMusicData[] GetMusicParamList(int a_Index, int a_Style)
	{
		if( m_Data.Count <= a_Index )
		{
			return null;
		}

		CMusicData[] wk = new CMusicData[6];

		for( int i = 0; i < 6; i++ )
		{
			wk[i] = null;
		}

		for( int i = 0; i < m_Data[a_Index].Count; i++ )
		{
			if( m_Data[a_Index][i].m_Style == a_Style )
			{
				wk[m_Data[a_Index][i].m_Difficulty] = m_Data[a_Index][i];
			}
		}

		return wk;
	}

	/// <summary>
	/// Unlike GetMusicParamList, this returns the first matching entry and does not check a_Index
	/// against the group count.
	/// </summary>
	public CMusicData GetMusicParam(int a_Index, int a_Diff, int a_Style)
	{
		for( int i = 0; i < m_Data[a_Index].Count; i++ )
		{
			if( (m_Data[a_Index][i].m_Difficulty == a_Diff)
			&& 	(m_Data[a_Index][i].m_Style == a_Style) )
			{
				return m_Data[a_Index][i];
			}
		}

		return null;
	}

	/// <summary>
	/// Maps the saved music ID to its group position. It returns 0 when no group matches, which is
	/// the same value as a real match on the first group.
	/// </summary>
	public int GetIndex()
	{
		CMusicParameter wk = CMonoSingleton<CSaveDataManager>.Instance.GetData<CMusicParameter>( CSaveDataManager.eDATA_TYPE.eMUSIC_DATA );

		for( int i = 0; i < m_Data.Count; i++ )
		{
			if( (wk.mst_music_id == m_Data[i][0].m_MusicID) )
			{
				return i;
			}
		}
		return 0;
	}

	public int GetDifficulty()
	{
		CMusicParameter wk = CMonoSingleton<CSaveDataManager>.Instance.GetData<CMusicParameter>( CSaveDataManager.eDATA_TYPE.eMUSIC_DATA );

		return wk.mst_rhythm_difficulty_id;
	}

	public int GetStyle()
	{
		CMusicParameter wk = CMonoSingleton<CSaveDataManager>.Instance.GetData<CMusicParameter>( CSaveDataManager.eDATA_TYPE.eMUSIC_DATA );

		return wk.mst_style_id;
	}

	/// <summary>
	/// Takes the song ID from group a_Index and stores it with the style and difficulty in the
	/// shared save record. GetMusicSelectParam, GetDifficulty and GetStyle read these values back.
	/// </summary>
	public void SetMusicSelectParam(int a_Index, int a_Style, int a_Difficulty)
	{
		CMusicParameter wk = CMonoSingleton<CSaveDataManager>.Instance.GetData<CMusicParameter>( CSaveDataManager.eDATA_TYPE.eMUSIC_DATA );

		wk.mst_music_id = m_Data[a_Index][0].m_MusicID;
		wk.mst_rhythm_difficulty_id = a_Difficulty;
		wk.mst_style_id = a_Style;
	}

	public void SetMusicIDSelectParam(int a_MusicID, int a_Style, int a_Difficulty )
	{
		CMusicParameter wk = CMonoSingleton<CSaveDataManager>.Instance.GetData<CMusicParameter>( CSaveDataManager.eDATA_TYPE.eMUSIC_DATA );

		wk.mst_music_id = a_MusicID;
		wk.mst_rhythm_difficulty_id = a_Difficulty;
		wk.mst_style_id = a_Style;
	}
	/// <summary>
	/// Finds the group whose first entry has the saved ID, then the entry in it that also matches
	/// the saved difficulty and style. Returns null when either step finds nothing. SetData keeps
	/// one group per ID, so at most one group can match.
	/// </summary>
	public CMusicData GetMusicSelectParam()
	{
		CMusicParameter wk = CMonoSingleton<CSaveDataManager>.Instance.GetData<CMusicParameter>( CSaveDataManager.eDATA_TYPE.eMUSIC_DATA );

		for( int i = 0; i < m_Data.Count; i++ )
		{
			if( m_Data[i][0].m_MusicID == wk.mst_music_id )
			{
				for( int j = 0; j < m_Data[i].Count; j++ )
				{
					if( (m_Data[i][j].m_MusicID == wk.mst_music_id )
					&&  (m_Data[i][j].m_Difficulty == wk.mst_rhythm_difficulty_id )
					&&  (m_Data[i][j].m_Style == wk.mst_style_id) )
					{
						return m_Data[i][j];
					}
				}
			}
		}
		return null;
	}
}
