using JsonFx.Json;

/// <summary>
/// [クライアント向けapi]ガチャひくのに使えるチケットリスト 子クラス.
/// </summary>
public class CAsGachaTicket{
	/// <summary> マスタデータのユーザチケットID </summary>
	public int usr_ticket_id;
	/// <summary> 名前 </summary>
	public string name;
	/// <summary> チケット数 </summary>
	public int ticket_num;
	/// <summary> 使えるチケットの数 </summary>
	public int use_num;
	
	/// <summary> コンストラクタ </summary>
	public CAsGachaTicket(){
	    // use_num is how many tickets can be used, separate from the number held.
	    usr_ticket_id = 0;
        name = string.Empty;
        ticket_num = 0;
        use_num = 0;
	}
}
