using JsonFx.Json;

/// <summary>
/// [クライアント向けapi]現在開催中のガチャを取得 データクラス.
/// </summary>
public class CAsGetGachaList{
	/// <summary> リスト用ガチャ情報配列（期間が終了しているガチャは含めない） </summary>
	public CAsGacha[] gacha_list;
	/// <summary> プレゼントボックス情報 </summary>
	public CAsGachaItem gacha_item;
	/// <summary> 現在時刻が笛再配布期間内かどうか 0:期間外 1:期間内(ライトアップ出力) </summary>
	public int bonus;
	
	/// <summary> コンストラクタ </summary>
	public CAsGetGachaList(){
	    // Ended gachas are not included in gacha_list; bonus is 1 inside the redistribution
	    // period.
	    gacha_list = null;
        gacha_item = null;
        bonus = 0;
	}
}
