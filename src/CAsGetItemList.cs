using JsonFx.Json;

/// <summary>
/// [クライアント向けapi]ユーザの所持アイテムの取得 子クラス.
/// </summary>
public class CAsGetItemList{
	/// <summary> マスタデータのアイテムID </summary>
	public int mst_item_id;
	/// <summary> 名前 </summary>
	public string name;
	/// <summary> 画像のリソースID </summary>
	public int resource_id;
	/// <summary> 画像のスプライト名 </summary>
	public string sprite_name;
	/// <summary> 説明文 </summary>
	public string description;
	/// <summary> 使用説明 </summary>
	public string usage_info;
	/// <summary> 個数 </summary>
	public int num;
	/// <summary> 移動先パラメータ </summary>
	public int move_scene;
	
	/// <summary> コンストラクタ </summary>
	public CAsGetItemList(){
	    // move_scene is the destination parameter used when the item is used.
	    mst_item_id = 0;
        name = string.Empty;
        resource_id = 0;
        sprite_name = string.Empty;
        description = string.Empty;
        usage_info = string.Empty;
        num = 0;
        move_scene = 0;
	}
}
