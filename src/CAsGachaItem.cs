using JsonFx.Json;

/// <summary>
/// [クライアント向けapi]ガチャ結果 子クラス.
/// </summary>
public class CAsGachaItem{
	/// <summary> ダイヤ数 </summary>
	public int stone_num;
	/// <summary> フリーダイヤ数 </summary>
	public int free_stone_num;
	/// <summary> 必要なダイヤのカケラ数 </summary>
	public int stone_crumb_num;
	/// <summary> プレゼントBOXの許容数 </summary>
	public int max_present_box_num;
	/// <summary> 現在のプレゼント数 </summary>
	public int now_present_num;
	
	/// <summary> コンストラクタ </summary>
	public CAsGachaItem(){
	    // Present box capacity and current count come together, so they can be compared directly.
	    stone_num = 0;
        free_stone_num = 0;
        stone_crumb_num = 0;
        max_present_box_num = 0;
        now_present_num = 0;
	}
}
