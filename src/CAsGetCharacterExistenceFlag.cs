using JsonFx.Json;

/// <summary>
/// [クライアント向けapi]キャラ持ってるかどうかのフラグを確認 データクラス.
/// </summary>
public class CAsGetCharacterExistenceFlag{
	/// <summary> キャラ衣装の衣装持ち状況 0:持ってない 1:1着持ってる 2:全部持ってる  </summary>
	public int flag;
	
	/// <summary> コンストラクタ </summary>
	public CAsGetCharacterExistenceFlag(){
	    // Flag values: 0 none, 1 one outfit, 2 all outfits.
	    flag = 0;
	}
}
