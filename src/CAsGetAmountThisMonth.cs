using JsonFx.Json;

/// <summary>
/// [クライアント向けapi]今月課金額取得 データクラス.
/// </summary>
public class CAsGetAmountThisMonth{
	/// <summary> 課金額 </summary>
	public int amount;
    /// <summary> ダイヤ数 </summary>
    public int stone_num;
    /// <summary> フリーダイヤ数 </summary>
    public int free_stone_num;
	
	/// <summary> コンストラクタ </summary>
	public CAsGetAmountThisMonth(){
	    // Amount and gem counts stay zero when absent.
	    amount = 0;
        stone_num = 0;
        free_stone_num = 0;
	}
}
