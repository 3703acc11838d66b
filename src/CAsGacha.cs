using JsonFx.Json;

/// <summary>
/// [クライアント向けapi]リスト用ガチャ情報 子クラス.
/// </summary>
public class CAsGacha{
	/// <summary> マスタデータのガチャID </summary>
	public int mst_gacha_id;
	/// <summary> 名前 </summary>
	public string name;
	/// <summary> ガチャ種別（通常：１、プレミアム：２） </summary>
	public int gacha_type;
	/// <summary> ガチャテキストが変わる（エースガチャ等） </summary>
	public int event_flag;
	/// <summary> アイコンのリソースID </summary>
	public int resource_id;
	/// <summary> アイコンのスプライト名 </summary>
	public string sprite_name;
	/// <summary> 笛のリソースID </summary>
	public int mini_resource_id;
	/// <summary> 笛のスプライト名 </summary>
	public string mini_sprite_name;
	/// <summary> ガチャひくのに必要なダイヤ数 </summary>
	public int use_stone_num;
	/// <summary> ガチャひくのに使えるチケットリスト </summary>
	public CAsGachaTicket[] gacha_ticket_list;
	
	/// <summary> コンストラクタ </summary>
	public CAsGacha(){
	    // gacha_type 1 is normal and 2 is premium; the ticket list stays null when absent.
	    mst_gacha_id = 0;
        name = string.Empty;
        gacha_type = 0;
        event_flag = 0;
        resource_id = 0;
        sprite_name = string.Empty;
        mini_resource_id = 0;
        mini_sprite_name = string.Empty;
        use_stone_num = 0;
        gacha_ticket_list = null;
	}
}
