using System;
using JsonFx.Json;

/// <summary>
/// [クライアント向けapi]イベント画面データ データクラス.
/// </summary>
public class CAsGetEventTopData{
	/// <summary> イベント名 </summary>
	public string event_name;
	/// <summary> イベント開催時間 </summary>
	public DateTime start_datetime;
	/// <summary> イベント終了時間 </summary>
	public DateTime close_datetaime;
	/// <summary> 所持しているポイント </summary>
	public int point;
	/// <summary> 累計ポイント </summary>
	public int total_point;
	/// <summary> 次に取得できるポイント </summary>
	public int next_reward_point;
	/// <summary> 次に取得できる報酬名 </summary>
	public string next_reward_name;
	
	/// <summary> コンストラクタ </summary>
	public CAsGetEventTopData(){
        // The dates have no initial value and stay at the DateTime default when absent.
        event_name = string.Empty;
        point = 0;
        total_point = 0;
        next_reward_point = 0;
        next_reward_name = string.Empty;
	}
}
