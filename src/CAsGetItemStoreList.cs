using JsonFx.Json;

/// <summary>
/// [クライアント向けapi]アイテム一覧データの取得 子クラス.
/// </summary>
public class CAsGetItemStoreList{
	/// <summary> マスタデータのアイテム販売エリアID </summary>
	public string mst_item_store_id;
	/// <summary> 表示エリア（１：アイテムタブ　２：お得パックタブ　３：ダイヤタブ） </summary>
	public int type;
	/// <summary> ユーザ毎のアイテム一覧 </summary>
	public CAsGetItemBuyList[] item_buy_list;
	
	/// <summary> コンストラクタ </summary>
	public CAsGetItemStoreList(){
	    // type 1 is the item tab, 2 the pack tab, 3 the diamond tab; the list stays null when
	    // absent.
	    mst_item_store_id = string.Empty;
        type = 0;
        item_buy_list = null;
	}
}
