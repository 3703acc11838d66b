using JsonFx.Json;

/// <summary>
/// [クライアント向けapi]プレイヤー情報リスト(協賛プログラム用の機能拡張済み) 子クラス.
/// </summary>
public class CAsCheckPresentBoxPlayer{
	/// <summary> ダイヤ数 </summary>
	public int stone_num;
	/// <summary> フリーダイヤ数 </summary>
	public int free_stone_num;
	/// <summary> ジェム数 </summary>
	public int coin_num;
	/// <summary> SRチケット数 </summary>
	public int wear_ticket_num;
	/// <summary> SSRチケット数 </summary>
	public int wear_ticket_gold_num;
	/// <summary> アクセチケット数 </summary>
	public int acce_ticket_num;
	/// <summary> 栄養ドリンク数 </summary>
	public int drink_num;
	/// <summary> 最大フレンド数 </summary>
	public int max_friend;
	/// <summary> 最大クローゼット数 </summary>
	public int max_common_closet;
	
	/// <summary> コンストラクタ </summary>
	public CAsCheckPresentBoxPlayer(){
	    // All counts default to zero; same field set as CAsBuyItem, so a change to one likely
	    // needs the other.
	    stone_num = 0;
        free_stone_num = 0;
        coin_num = 0;
        wear_ticket_num = 0;
        wear_ticket_gold_num = 0;
        acce_ticket_num = 0;
        drink_num = 0;
        max_friend = 0;
        max_common_closet = 0;
	}
}
