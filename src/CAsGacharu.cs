using JsonFx.Json;

/// <summary>
/// [クライアント向けapi]ガチャひく データクラス.
/// </summary>
public class CAsGacharu{
	/// <summary> ガチャの結果 </summary>
	public CAsGachaEject eject_wear;
	/// <summary> プレゼントボックス情報 </summary>
	public CAsGachaItem gacha_item;
	/// <summary> ダイヤのカケラ数の増減フラグ 1:増加、0:なし </summary>
	public int stone_crumb_flag;
	/// <summary> ガチャひくのに使えるチケット </summary>
	public CAsGachaTicket gacha_ticket_list;
	
	/// <summary> コンストラクタ </summary>
	public CAsGacharu(){
	    // gacha_ticket_list is a single object here, not an array as in CAsGacha.
	    eject_wear = null;
        gacha_item = null;
        stone_crumb_flag = 0;
        gacha_ticket_list = null;
	}
}
