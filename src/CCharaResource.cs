/*
 * Holds voice pack and cue IDs for one idol, one CDataList per class, and returns the entry for a
 * given idol and class.
 */
using UnityEngine;

public class CCharaResource
{
	public class CDataList
	{
		public int			ClassID;
		public int			DownloadSysVoicePackID;
		public int			DownloadSysVoiceCueID;
		public int			TitleCallVoicePackID;
		public int			TitleCallVoiceCueID;
		public int			MusicSelectVoicePackID;
		public int			MusicSelectVoiceCueID;
	}

	public int			IdoleID;
	public CDataList[]	DataList;

	/// <summary>
	/// Returns null when the idol ID differs from IdoleID, when DataList is null, or when no entry
	/// has the class ID; otherwise it returns the first matching entry.
	/// </summary>
	public CDataList GetDataList( int a_CharaID , int a_ClassID )
	{
		CDataList list = null;

		if( IdoleID == a_CharaID )
		{
			if( DataList == null )
			{
				return list;
			}

			for( int i = 0; i < DataList.Length; ++i )
			{
				if( DataList[i].ClassID == a_ClassID )
				{
					list = DataList[i];
					break;
				}
			}
		}
		return list;
	}
}
