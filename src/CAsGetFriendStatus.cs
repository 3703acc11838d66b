using JsonFx.Json;

/// <summary>
/// [クライアント向けapi]自分のフレンド状況リスト 子クラス.
/// </summary>
public class CAsGetFriendStatus{
	/// <summary> プレイヤーID </summary>
	public string id;
	/// <summary> フレンド状態 </summary>
	public int status;
	
	/// <summary> コンストラクタ </summary>
	public CAsGetFriendStatus(){
	    // The meaning of status values is not fixed by this class.
	    id = string.Empty;
	    status = 0;
	}
}
