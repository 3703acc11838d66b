using System;
using JsonFx.Json;

/// <summary>
/// [クライアント向けapi]現在配信中のインフォメーション情報の取得 データクラス.
/// </summary>
public class CAsGetInformationList{
	/// <summary> 名前 </summary>
	public string name;
	/// <summary> 移動先パラメータ </summary>
	public int move_scene;
	/// <summary> 画像のリソースID（０の場合メニューにｲﾝﾌｫﾒｰｼｮﾝを出さない） </summary>
	public int resource_id;
	/// <summary> 画像のスプライト名（ｲﾝﾌｫﾒｰｼｮﾝを出さない場合は出力なし） </summary>
	public string sprite_name;
	/// <summary> インフォメーション配信開始（表示用、内部処理には使わない） </summary>
	public DateTime start_datetime;
	/// <summary> インフォメーション配信終了（表示用、内部処理には使わない） </summary>
	public DateTime finish_datetime;
	
	/// <summary> コンストラクタ </summary>
	public CAsGetInformationList(){
        // resource_id 0 means the information is not shown in the menu; the dates are for display
        // only.
        name = string.Empty;
        move_scene = 0;
        resource_id = 0;
        sprite_name = string.Empty;
	}
}
