using UnityEngine;

public class CVoiceResource
{
	public int IdoleID;							// Index Row
	public CDataList[] DataList;

	public CVoiceResource(){

	}

	// Idolの一覧を引き出すメソッド
	// None found is null
	public CDataList GetDataList( int a_CharaID, int a_ClassID )
	{
		// idol idによって配列を引き出し。
		// classidによって配列を引き出し。
		// 返す

		int i;
		// Stays null when the character id differs, DataList is null, or no class id matches.
		CDataList list = null;
		if( IdoleID == a_CharaID ) {
			if( DataList == null ) {
				return list;
			}

			for( i=0; i < DataList.Length; i++ ) {
				// Returns the first entry with the class id; later duplicates are ignored.
				if( DataList[i].ClassID == a_ClassID ) {
					list = DataList[i];
					break;
				}
			}
		}

		return list;

	}

	public class CDataList {
		public int ClassID;
		public int[] VoicePackID;				// VoicePackTable
		public int[] VoiceCueID;				// array of int

		public CDataList(){
	
		}


	}
}
