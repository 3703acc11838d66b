using JsonFx.Json;

/// <summary>
/// [クライアント向けapi]周辺のプレイヤー一覧の取得 子クラス.
/// </summary>
public class CAsGetNearPlayer{
	/// <summary> フレンドのプレイヤーID </summary>
	public string id;
	/// <summary> フレンドの名前 </summary>
	public string name;
	/// <summary> 通常称号のIDとして使用 </summary>
	public int nickname_id_first;
	/// <summary> 称号のIDとして使用 </summary>
	public int nickname_id_last;
	/// <summary> ライブした数 </summary>
	public int live_times;
	/// <summary> ファン数 </summary>
	public int fan_num;
	/// <summary> ファンランク </summary>
	public int fan_rank;
	/// <summary> マスタデータの楽曲ID（先頭にｱﾙﾌｧﾍﾞｯﾄ） </summary>
	public string mst_music_id;
	/// <summary> マスタデータのスタイルID </summary>
	public int mst_style_id;
	/// <summary> マスタデータの難易度ID </summary>
	public int mst_rhythm_difficulty_id;
	/// <summary> ハイスコア </summary>
	public int best_score;
	/// <summary> マスタデータのキャラ2D画像のアセットバンドルID </summary>
	public int mst_2d_assetbundle_id;
	/// <summary> アイドルネーム </summary>
	public string idol_name;
	/// <summary> マスタデータのトップスID </summary>
	public int mst_wear_id_upper;
	/// <summary> マスタデータのボトムスID </summary>
	public int mst_wear_id_lower;
	/// <summary> アクセサリー1ID </summary>
	public int mst_wear_id_accessory1;
	/// <summary> マスタデータのアクセサリー2のID </summary>
	public int mst_wear_id_accessory2;
	/// <summary> プレイヤーの経度 </summary>
	public double longitude;
	/// <summary> プレイヤーの緯度 </summary>
	public double latitude;
	
	/// <summary> コンストラクタ </summary>
	public CAsGetNearPlayer(){
        // Coordinates default to 0 when absent from the response.
        id = string.Empty;
        name = string.Empty;
        nickname_id_first = 0;
        nickname_id_last = 0;
        live_times = 0;
        fan_num = 0;
        fan_rank = 0;
        // The music id starts with a letter, so it is kept as a string.
        mst_music_id = string.Empty;
        mst_style_id = 0;
        mst_rhythm_difficulty_id = 0;
        best_score = 0;
        mst_2d_assetbundle_id = 0;
        idol_name = string.Empty;
        mst_wear_id_upper = 0;
        mst_wear_id_lower = 0;
        mst_wear_id_accessory1 = 0;
        mst_wear_id_accessory2 = 0;
        longitude = 0;
        latitude = 0;
	}
}
