using JsonFx.Json;

/// <summary>
/// [クライアント向けapi]変更可能なプレイヤーIDとパスワードの情報を登録 データクラス.
/// プレイヤー名を取得でも使う
/// </summary>
public class CAsChangeUserName{
    /// <summary>
    /// Limit on name length; stays zero when the response leaves it out.
    /// </summary>
    public int max_length;
	/// <summary> コンストラクタ </summary>
	public CAsChangeUserName(){
        max_length = 0;
	}
}
