using JsonFx.Json;

/// <summary>
/// [クライアント向けapi]ゲストユーザからプレイヤーIDを取得 データクラス.
/// takeover_change_playerid_new専用
/// </summary>
public class CAsCreateNewPlayerID{
	/// <summary> プレイヤーID </summary>
	public string playerid;
	/// <summary> パスワード </summary>
	public string password;
    /// <summary>
    /// Length limit returned with the new id; zero if absent.
    /// </summary>
    public int max_length;
	
	/// <summary> コンストラクタ </summary>
	public CAsCreateNewPlayerID(){
	    // Strings start empty so they are never null before the response is read.
	    playerid = string.Empty;
	    password = string.Empty;
        max_length = 0;
	}
}
