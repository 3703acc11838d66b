using System;
using JsonFx.Json;

/// <summary>
/// [クライアント向けapi]データ移行用パスワードの発行 データクラス.
/// </summary>
public class CAsCreateTransitionPassword{
	/// <summary> 移行用パスワード </summary>
	public string transition_password;
	/// <summary> 移行用パスワードの有効期限 </summary>
	public DateTime transition_expire;
	
	/// <summary> コンストラクタ </summary>
	public CAsCreateTransitionPassword(){
        // transition_expire has no initial value and stays at the DateTime default when absent.
        transition_password = string.Empty;
	}
}
