using JsonFx.Json;

/// <summary>
/// [クライアント向けapi]招待コードを使用する(協賛プログラム用の機能拡張済み) データクラス.
/// </summary>
public class CAsCheckProcInvitationCode{
	/// <summary> 招待コードで獲得するジェム残数(0～50000) </summary>
	public int remain;
	/// <summary> 招待コードで獲得するジェム残数(20レベル以上) </summary>
	public int remain_level20;
	/// <summary> 招待コードで獲得したジェムの累計(0～50000) </summary>
	public int addstone_use;
	/// <summary> 招待コードで獲得したジェムの累計(20レベル以上) </summary>
	public int addstone_level20;
	/// <summary> 招待コード使用回数(0～10000) </summary>
	public int count_input;
	/// <summary> 招待コード使用回数(20レベル以上) </summary>
	public int count_level20;
	/// <summary> 招待時のプレゼントBOX回数 </summary>
	public int presentbox_count;
	
	/// <summary> コンストラクタ </summary>
	public CAsCheckProcInvitationCode(){
        // The comments give ranges of 0 to 50000 for gem amounts and 0 to 10000 for uses; zero
        // means none.
        remain = 0;
        remain_level20 = 0;
        addstone_use = 0;
        addstone_level20 = 0;
        count_input = 0;
        count_level20 = 0;
        presentbox_count = 0;
	}
}
