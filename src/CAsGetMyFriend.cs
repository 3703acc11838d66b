using System;
using JsonFx.Json;

/// <summary>
/// [クライアント向けapi]登録済みのフレンド情報取得 子クラス.
/// </summary>
public class CAsGetMyFriend{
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
	/// <summary> マスタデータの楽曲ID </summary>
	public string mst_music_id;
	/// <summary> マスタデータのスタイルID </summary>
	public int mst_style_id;
	/// <summary> マスタデータの難易度ID </summary>
	public int mst_rhythm_difficulty_id;
	/// <summary> ハイスコア </summary>
	public int best_score;
	/// <summary> マスタデータのキャラID </summary>
	public int mst_character_id;
	/// <summary> マスタデータのキャラ2D画像のアセットバンドルID </summary>
	public int mst_2d_assetbundle_id;
	/// <summary> マスタデータのクラスID </summary>
	public int mst_class_id;
	/// <summary> マスタデータのトップスID </summary>
	public int mst_wear_id_upper;
	/// <summary> マスタデータのボトムスID </summary>
	public int mst_wear_id_lower;
	/// <summary> マスタデータのアクセサリー1のID </summary>
	public int mst_wear_id_accessory1;
	/// <summary> マスタデータのアクセサリー2のID </summary>
	public int mst_wear_id_accessory2;
	/// <summary> プレイヤーの最終ログイン時間 GMTで来る既存仕様 2012/12/07 16:28:47 </summary>
	public DateTime last_login;
	/// <summary> コメント </summary>
	public string comment;
	
	/// <summary> コンストラクタ </summary>
	public CAsGetMyFriend(){
	    // last_login has no initial value; its comment says it is sent in GMT.
	    id = string.Empty;
        name = string.Empty;
        nickname_id_first = 0;
        nickname_id_last = 0;
        live_times = 0;
        fan_num = 0;
        fan_rank = 0;
        // mst_music_id is a string here while CMusicParameter uses an int.
        mst_music_id = string.Empty;
        mst_style_id = 0;
        mst_rhythm_difficulty_id = 0;
        best_score = 0;
        mst_character_id = 0;
        mst_2d_assetbundle_id = 0;
        mst_class_id = 0;
        mst_wear_id_upper = 0;
        mst_wear_id_lower = 0;
        mst_wear_id_accessory1 = 0;
        mst_wear_id_accessory2 = 0;
        comment = string.Empty;
	}
}
