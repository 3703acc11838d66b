using JsonFx.Json;

/// <summary>
/// [クライアント向けapi]定番ライブ終了データを送信 データクラス.
/// </summary>
public class CAsEndLive{
	/// <summary> ライブID </summary>
	public string log_live_id;
	/// <summary> ライブスコア </summary>
	public int score;
	/// <summary> 最大コンボ数 </summary>
	public int max_combo;
	/// <summary> 正確さPERFECT数 </summary>
	public int perfect_count;
	/// <summary> 正確さGREAT数 </summary>
	public int great_count;
	/// <summary> 正確さGOOD数 </summary>
	public int good_count;
	/// <summary> 正確さMISS数 </summary>
	public int miss_count;
	/// <summary> プレイランク </summary>
	public int play_rank;
	/// <summary> 獲得アイテムリスト </summary>
	public CAsLiveGetItem[] get_item_list;
	/// <summary> ☆（きらめきゲージ） </summary>
	public int twinkle_gauge;
	/// <summary> ☆の最小値 </summary>
	public int twinkle_gauge_min;
	/// <summary> ☆の最大値 </summary>
	public int twinkle_gauge_max;
	/// <summary> ライブ★ボーナス数 </summary>
	public int live_spot_bonus;
	/// <summary> 開始時ファン数 </summary>
	public int before_fan_num;
	/// <summary> 終了時ファン数 </summary>
	public int after_fan_num;
	/// <summary> 開始時経験値 </summary>
	public int before_experience;
	/// <summary> 終了時経験値 </summary>
	public int after_experience;
	/// <summary> プレイしたアイドルのレベル </summary>
	public int level;
	/// <summary> フルコンボしたか FULL COMBO:1, not FULL COMBO:0 </summary>
	public int full_combo;
	/// <summary> ハイスコア更新 </summary>
	public int new_record;
	/// <summary> 公開されたストーリーID </summary>
	public int[] mst_story_ids;
	/// <summary> 衣装移動フラグ（0:しない、1:する） </summary>
	public int wear_move;
	/// <summary> 移動した衣装のIDリスト </summary>
	public int[] mst_wear_ids;
	/// <summary> イベントID </summary>
	public int mst_event_id;
	/// <summary> 所持しているイベントポイント </summary>
	public int event_point;
	/// <summary> ライブでもらえたイベントポイント数 </summary>
	public int event_get_point;
	/// <summary> ライブで衣装を取得したかどうか 1:取得した 0:取得してない </summary>
	public int event_wear_bonus;
	/// <summary> ライブで得たアイテムリスト </summary>
	public CAsLiveGetItem[] event_get_item;
	/// <summary> デコレーション次回開放アイテム </summary>
	public CAsLiveGetItem[] event_next_item;
	/// <summary> イベント開放フラグ </summary>
	public int event_open_flag;
	
	/// <summary> コンストラクタ </summary>
	public CAsEndLive(){
	    // Arrays default to null, so the item, story and wear lists need null checks.
	    log_live_id = string.Empty;
        score = 0;
        max_combo = 0;
        perfect_count = 0;
        great_count = 0;
        good_count = 0;
        miss_count = 0;
        play_rank = 0;
        get_item_list = null;
        twinkle_gauge = 0;
        twinkle_gauge_min = 0;
        twinkle_gauge_max = 0;
        live_spot_bonus = 0;
        before_fan_num = 0;
        after_fan_num = 0;
        before_experience = 0;
        after_experience = 0;
        level = 0;
        // full_combo is 1 for a full combo and 0 otherwise.
        full_combo = 0;
        new_record = 0;
        mst_story_ids = null;
        // wear_move is 0 or 1; mst_wear_ids lists the moved wear only when it is 1.
        wear_move = 0;
        mst_wear_ids = null;

        // Event fields stay zero or null for a live outside an event.
        mst_event_id = 0;
        event_point = 0;
        event_get_point = 0;
        event_wear_bonus = 0;
        event_get_item = null;
        event_next_item = null;
        event_open_flag = 0;
	}
}
