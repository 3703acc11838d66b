using JsonFx.Json;

/// <summary>
/// [クライアント向けapi]新着表示情報の取得 データクラス.
/// </summary>
public class CAsGetNewInformation{
	/// <summary> プレゼントの数 </summary>
	public int present_count;
	/// <summary> 新規申請のフレンド数 </summary>
	public int friend_new_count;
	/// <summary> インフォメーションの数 </summary>
	public int information_count;
	/// <summary> インフォメーションの文字 </summary>
	public string information_string;
	/// <summary> インフォメーションの移動先パラメータ </summary>
	public int information_move_scene;
	/// <summary> アナウンスごとのID </summary>
	public int usr_announcement_id;
	/// <summary> アナウンス先の画面名 </summary>
	public string target_name;
	/// <summary> アナウンス先の移動先パラメータ </summary>
	public int target_move_scene;
	
	/// <summary> コンストラクタ </summary>
	public CAsGetNewInformation(){
	    // Counts stay zero and strings empty when there is nothing new.
	    present_count = 0;
	    friend_new_count = 0;
	    information_count = 0;
	    information_string = string.Empty;
	    information_move_scene = 0;
	    usr_announcement_id = 0;
	    target_name = string.Empty;
	    target_move_scene = 0;
	}
}
