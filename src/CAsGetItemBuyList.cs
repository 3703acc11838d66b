using JsonFx.Json;

/// <summary>
/// [クライアント向けapi]アイテム一覧データの取得 子クラス.
/// </summary>
public class CAsGetItemBuyList{
	/// <summary> マスタデータのアイテム販売ID </summary>
	public string mst_item_buy_id;
	/// <summary> 画像のリソースID </summary>
	public int resource_id;
	/// <summary> 画像のスプライト名 </summary>
	public string sprite_name;
	/// <summary> 購入した数 </summary>
	public int buy_num;
	/// <summary> 購入できる数 </summary>
	public int buy_limit;
	
	/// <summary> コンストラクタ </summary>
	public CAsGetItemBuyList(){
	    // The item sale id is a string; buy_num and buy_limit together give what is left to buy.
	    mst_item_buy_id = string.Empty;
        resource_id = 0;
        sprite_name = string.Empty;
        buy_num = 0;
        buy_limit = 0;
	}
}
