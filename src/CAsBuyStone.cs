using JsonFx.Json;

/// <summary>
/// [クライアント向けapi]ダイヤやプランを購入の結果データ.
/// </summary>
public class CAsBuyStone{
	/// <summary> ダイヤ数 </summary>
	public int stone_num;
	/// <summary> 無償ダイヤ数 </summary>
	public int free_stone_num;
	/// <summary> 購入価額 </summary>
	public int price;
	
	/// <summary> コンストラクタ </summary>
	public CAsBuyStone(){
	    // Counts and price stay zero when the response leaves them out.
	    stone_num = 0;
	    free_stone_num = 0;
	    price = 0;
	}
}
