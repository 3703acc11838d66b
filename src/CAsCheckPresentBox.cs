using JsonFx.Json;

/// <summary>
/// [クライアント向けapi]プレゼント受け取り確認 データクラス.
/// </summary>
public class CAsCheckPresentBox{
	/// <summary> プレゼント情報配列 </summary>
	public CAsGetPresentBox[] presentbox;
	/// <summary> プレイヤー情報リスト </summary>
	public CAsCheckPresentBoxPlayer player_data;
	/// <summary> ウェア情報リスト </summary>
	public CAsWear[] wear_data;
	
	/// <summary> コンストラクタ </summary>
	public CAsCheckPresentBox(){
	    // Arrays and the player object stay null when absent, so readers must check for null.
	    presentbox = null;
        player_data = null;
        wear_data = null;
	}
}
