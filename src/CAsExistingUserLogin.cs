using JsonFx.Json;

/// <summary>
/// [クライアント向けapi]ログイン データクラス.
/// </summary>
public class CAsExistingUserLogin{
	/// <summary> セッションID </summary>
	public string session_id;
	/// <summary> 回復フラグ（1:ゲームデータの回復） </summary>
	public int recovery_flag;
	/// <summary> リソースバージョン </summary>
	public int res_version;
	
	/// <summary> コンストラクタ </summary>
	public CAsExistingUserLogin(){
	    // The session id starts empty; recovery_flag 1 asks for game data recovery.
	    session_id = string.Empty;
	    recovery_flag = 0;
	    res_version = 0;
	}
}
