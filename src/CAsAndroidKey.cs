using JsonFx.Json;

/// <summary>
/// [クライアント向けapi]Android課金RSA鍵 データクラス.
/// </summary>
public class CAsAndroidKey{
	/// <summary> RSA鍵 </summary>
	public string rsa_key;
	
	/// <summary> コンストラクタ </summary>
	public CAsAndroidKey(){
	    // Empty until filled from the response.
	    rsa_key = string.Empty;
	}
}
