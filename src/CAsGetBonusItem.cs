using JsonFx.Json;

/// <summary>
/// [クライアント向けapi]継続ボーナスの取得 データクラス.
/// </summary>
public class CAsGetBonusItem{
	/// <summary> 継続ボーナス日数 </summary>
	public int login_day;
	/// <summary> 名前 </summary>
	public string name;
	/// <summary> マスタデータの報酬種別ID </summary>
	public int mst_reward_type_id;
	/// <summary> マスタデータの報酬生成種別ID </summary>
	public int mst_reward_production_type_id;
	/// <summary> オブジェクトID </summary>
	public int obj_id;
	/// <summary> 個数 </summary>
	public int num;
	/// <summary> マスタデータのウェアカラーID </summary>
	public int mst_wear_color_id;
	/// <summary> 画像のリソースID </summary>
	public int resource_id;
	/// <summary> 画像のスプライト名 </summary>
	public string sprite_name;
	
	/// <summary> コンストラクタ </summary>
	public CAsGetBonusItem(){
	    // obj_id and num depend on mst_reward_type_id; all default to zero or empty.
	    login_day = 0;
        name = string.Empty;
        mst_reward_type_id = 0;
        mst_reward_production_type_id = 0;
        obj_id = 0;
        num = 0;
        mst_wear_color_id = 0;
        resource_id = 0;
        sprite_name = string.Empty;
	}
}
