using JsonFx.Json;

/// <summary>
/// [クライアント向けapi]衣装クローゼットの容量拡張 データクラス.
/// </summary>
public class CAsExpandCloset{
	/// <summary> ダイヤ数 </summary>
	public int stone_num;
	/// <summary> フリーダイヤ数 </summary>
	public int free_stone_num;
	/// <summary> 衣装情報の最大数 </summary>
	public int max_closet;
	
	/// <summary> コンストラクタ </summary>
	public CAsExpandCloset(){
	    // Counts stay zero when absent from the response.
	    stone_num = 0;
        free_stone_num = 0;
        max_closet = 0;
	}
}
