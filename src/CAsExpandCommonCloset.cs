using JsonFx.Json;

/// <summary>
/// [クライアント向けapi]共有衣装クローゼットの拡張処理 データクラス.
/// </summary>
public class CAsExpandCommonCloset{
	/// <summary> ダイヤ数 </summary>
	public int stone_num;
	/// <summary> フリーダイヤ数 </summary>
	public int free_stone_num;
	/// <summary> 共有衣装情報の最大数 </summary>
	public int max_common_closet;
	
	/// <summary> コンストラクタ </summary>
	public CAsExpandCommonCloset(){
	    // Holds the limit for the shared closet, separate from max_closet.
	    stone_num = 0;
        free_stone_num = 0;
        max_common_closet = 0;
	}
}
