using JsonFx.Json;

/// <summary>
/// [クライアント向けapi]チャレンジミッションの取得 子クラス.
/// </summary>
public class CAsGetChallengeList{
	/// <summary> status の値 </summary>
	public enum eCHALLENGE_STATUS {
		PROGRESS = 1,	// ミッション開始
		COMPLETE = 2,	// ミッション達成済み
	}

	/// <summary> reward_flag の値 </summary>
	public enum eCHALLENGE_REWARD_FLAG {
		NO_RECEIVE = 0,	// 未受取
		RECEIVE = 1,	// 受取済み
	}

	/// <summary> チャレンジミッションのユーザID </summary>
	public string usr_challenge_id;
	/// <summary> 名前 </summary>
	public string name;
	/// <summary> 詳細テキスト </summary>
	public string detail;
	/// <summary> マスタデータのチャレンジ種別ID </summary>
	public int challenge_type;
	/// <summary> マスタデータの報酬種別ID </summary>
	public int mst_reward_type_id;
	/// <summary> 画像のリソースID </summary>
	public int reward_resource_id;
	/// <summary> 画像のスプライト名 </summary>
	public string reward_sprite_name;
	/// <summary> 報酬の名前 </summary>
	public string reward_name;
	/// <summary> オブジェクトID </summary>
	public int obj_id;
	/// <summary> マスタデータのウェアカラーID </summary>
	public int mst_wear_color_id;
	/// <summary> 個数 </summary>
	public int reward_num;
	/// <summary> ステータス 1:ミッション開始し他、2:ミッション達成済み未報酬受け取り、3:ミッション達成済み報酬受取済み </summary>
	public int status;
	/// <summary> 報酬取得フラグ 1:受取済み 、0:未受取 </summary>
	public int reward_flag;
	/// <summary> 現在の条件達成回数 </summary>
	public int execution_num;
	/// <summary> 達成条件数 </summary>
	public int condition_num;
	
	/// <summary> コンストラクタ </summary>
	public CAsGetChallengeList(){
	    // status runs 1 to 3, from started to reward received; reward_flag is 1 once the reward
	    // has been taken.
	    usr_challenge_id = string.Empty;
        name = string.Empty;
        detail = string.Empty;
        challenge_type = 0;
        mst_reward_type_id = 0;
        reward_resource_id = 0;
        reward_sprite_name = string.Empty;
        reward_name = string.Empty;
        obj_id = 0;
        mst_wear_color_id = 0;
        reward_num = 0;
        status = 0;
        reward_flag = 0;
        execution_num = 0;
        condition_num = 0;
	}
}
