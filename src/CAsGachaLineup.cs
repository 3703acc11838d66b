using JsonFx.Json;

/// <summary>
/// [クライアント向けapi]ラインナップ用ガチャ情報 子クラス.
/// </summary>
public class CAsGachaLineup{
	/// <summary> マスタデータのガチャID </summary>
	public int mst_gacha_id;
	/// <summary> 名前 </summary>
	public string name;
	/// <summary> アイコンのリソースID </summary>
	public string icon;
	/// <summary> マスタデータのウェアレアリティID </summary>
	public int rarity;
	
	/// <summary> コンストラクタ </summary>
	public CAsGachaLineup(){
        // icon is a string here, although other classes keep resource ids as ints.
        mst_gacha_id = 0;
        name = string.Empty;
        icon = string.Empty;
        rarity = 0;
	}
}
