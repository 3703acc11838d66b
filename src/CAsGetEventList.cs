using JsonFx.Json;

/// <summary>
/// [クライアント向けapi]現在開催中のイベント情報と関数 子クラス.
/// </summary>
public class CAsGetEventList{
	/// <summary> マスタデータのイベントID </summary>
	public int mst_event_id;
	/// <summary> 名前 </summary>
	public string name;
	/// <summary> 移動先パラメータ </summary>
	public int move_scene;
	/// <summary> メニュー用画像のリソースID </summary>
	public int resource_id;
	/// <summary> メニュー用画像のスプライト名 </summary>
	public string sprite_name;
	/// <summary> 背景にあるポイント用画像のリソースID </summary>
	public int point_resource_id;
	/// <summary> 背景にあるポイント用画像のスプライト名 </summary>
	public string point_sprite_name;
	/// <summary> 背景に出る装飾用画像のリソースID </summary>
	public int decoration_resource_id;
	/// <summary> 背景に出る装飾用画像のスプライト名 </summary>
	public string decoration_sprite_name;
	
	/// <summary> コンストラクタ </summary>
	public CAsGetEventList(){
        // Each image has its own resource id and sprite name, which stay 0 or empty when absent.
        mst_event_id = 0;
        name = string.Empty;
        move_scene = 0;
        resource_id = 0;
        sprite_name = string.Empty;
        point_resource_id = 0;
        point_sprite_name = string.Empty;
        decoration_resource_id = 0;
        decoration_sprite_name = string.Empty;
	}
}
