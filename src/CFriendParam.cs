/*
 * Keeps the player's friend list, a separate friend status list and one friend found by search.
 * Entries are added and read back by index. No code here links the two lists, though DummyInit
 * fills them in step with matching ids.
 */
using System.Collections.Generic;

public class CFriendParam
{

	// フレンド検索用の情報
	private	CAsGetMyFriend m_SearchFriendParam;
	
	// マイフレンド一覧
	private List<CAsGetMyFriend> m_MyFriendParam = new List<CAsGetMyFriend>();

	// フレンドステータス一覧
	private List<CAsGetFriendStatus> m_FriendStatusParam = new List<CAsGetFriendStatus>();

	
	
	
	
	const int kFRIEND_MAX = 10;


	public CFriendParam()
	{

	}

	/// <summary>
	/// Clears both lists, then adds kFRIEND_MAX friends with ids "1" to "10", each with a status
	/// entry of the same id. Unity's integer Random.Range excludes its upper bound, so Range(0, 3)
	/// yields 0 to 2. Character ids therefore fall in 1 to 3, and mst_2d_assetbundle_id, computed
	/// as 4 plus the character id minus 1, falls in 4 to 6.
	/// </summary>
	public void DummyInit()
	{
		ResetMyFriendData();
		ResetFriendStatusData();
		for( int i = 0; i < kFRIEND_MAX; i ++ )
		{
			CAsGetMyFriend tmpParam = new CAsGetMyFriend();
			tmpParam.id = ( i + 1 ).ToString(); 
			tmpParam.name = "フレンド" + i.ToString();
			tmpParam.nickname_id_first = 1 + UnityEngine.Random.Range( 0 , 3 );
			tmpParam.nickname_id_last = 10001 + UnityEngine.Random.Range( 0 , 3 );
			tmpParam.live_times = 0;
			tmpParam.fan_num = 0;
			tmpParam.fan_rank = 0;
			tmpParam.mst_music_id = "1";
			tmpParam.mst_style_id = 1;
			tmpParam.mst_rhythm_difficulty_id = 1;
			tmpParam.best_score = 1234567890;
			tmpParam.mst_character_id = 1 + UnityEngine.Random.Range( 0 , 3 );
			tmpParam.mst_2d_assetbundle_id = 4 + ( tmpParam.mst_character_id - 1 );
			tmpParam.mst_class_id = 1 + UnityEngine.Random.Range( 0 , 3 );
			tmpParam.mst_wear_id_upper = 20000;		
			tmpParam.mst_wear_id_lower = 30000;
			tmpParam.mst_wear_id_accessory1 = 0;
			tmpParam.mst_wear_id_accessory2 = 0;
			
			AddMyFriendData( tmpParam );

			CAsGetFriendStatus tmpData = new CAsGetFriendStatus();
			tmpData.id = ( i + 1 ).ToString();
			tmpData.status = UnityEngine.Random.Range( 0 , 3 );
			AddFriendStatusData( tmpData );
		}
	}




	////////////////////
	// マイフレンド処理 //
	////////////////////

	//-------------------------------------------
	// マイフレンド情報を得る
	//-------------------------------------------
	public int GetMyFriendMax()
	{
		return m_MyFriendParam.Count;
	}
	public CAsGetMyFriend GetMyFriendData( int a_iNum )
	{
		// No bounds check; a_iNum must be below GetMyFriendMax.
		return m_MyFriendParam[a_iNum];
	}
	public void AddMyFriendData( CAsGetMyFriend a_Param )
	{
		m_MyFriendParam.Add( a_Param );
	}
	//-------------------------------------------
	// マイフレンド情報を破棄
	//-------------------------------------------
	public void ResetMyFriendData()
	{
		m_MyFriendParam.Clear();
	}

	//-------------------------------------------
	// フレンドステータスを得る
	//-------------------------------------------
	public int GetFriendStatusMax()
	{
		return m_FriendStatusParam.Count;
	}
	public CAsGetFriendStatus GetFriendStatusData( int a_iNum )
	{
		return m_FriendStatusParam[a_iNum];
	}

	//-------------------------------------------
	// フレンドステータスを取得
	//-------------------------------------------
	public CAsGetFriendStatus GetFriendStatusDataFrom(int a_iNum)
	{
		// Reads the same list at the same index as GetFriendStatusData; an index outside 0 to
		// GetFriendStatusMax minus 1 throws.
		return m_FriendStatusParam[a_iNum];
	}



	public void AddFriendStatusData( CAsGetFriendStatus a_Param )
	{
		m_FriendStatusParam.Add( a_Param );
	}
	public void ResetFriendStatusData()
	{
		m_FriendStatusParam.Clear();
	}




	//----------------------------
	// フレンド検索用情報
	//----------------------------
	public void SetSearchFriendData( CAsGetMyFriend a_Param )
	{
		// Stores the reference as given; null is accepted and comes back from GetSearchFriendData.
		m_SearchFriendParam = a_Param;
	}
	public CAsGetMyFriend GetSearchFriendData()
	{
		return m_SearchFriendParam;
	}

}
