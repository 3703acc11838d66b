using JsonFx.Json;

/// <summary>
/// [クライアント向けapi]ガチャ結果 子クラス.
/// </summary>
public class CAsGachaEject{
	/// <summary> 開始位置から何番目の出力されたウェアか（スタート位置「0」） </summary>
	public int place;
	/// <summary> 獲得するジェム（10レア以下は「-1」） </summary>
	public int coin_num;
	/// <summary> マスタデータのウェアID </summary>
	public int mst_wear_id;
	/// <summary> マスタデータのウェアカラーID </summary>
	public int mst_wear_color_id;
	/// <summary> 名前 </summary>
	public string name;
	/// <summary> 説明文 </summary>
	public string description;
	/// <summary> 画像のリソースID </summary>
	public int resource_id;
	/// <summary> 画像のスプライト名 </summary>
	public string sprite_name;
	/// <summary> マスタデータのウェアレアリティID </summary>
	public int mst_wear_rarity_id;
	/// <summary> マスタデータのスキルID（無い場合「-1」） </summary>
	public int mst_skill_id;
	/// <summary> マスタデータのジャンルID </summary>
	public int mst_genre_id;
	/// <summary> より先のスキルのレベル（開発中閾値未設定の場合「-1」、現状0～7の値を返す） </summary>
	public int skill_level;
	
	/// <summary> コンストラクタ </summary>
	public CAsGachaEject(){
	    // place starts at 0. coin_num is -1 below rarity 10, and skill values are -1 when there is
	    // no skill or no threshold.
	    place = 0;
        coin_num = 0;
        mst_wear_id = 0;
        mst_wear_color_id = 0;
        name = string.Empty;
        description = string.Empty;
        resource_id = 0;
        sprite_name = string.Empty;
        mst_wear_rarity_id = 0;
        mst_skill_id = 0;
        mst_genre_id = 0;
        skill_level = 0;
	}
}
