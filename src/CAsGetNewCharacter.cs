using JsonFx.Json;

/// <summary>
/// [クライアント向けapi]新規キャラIDを取得 データクラス.
/// </summary>
public class CAsGetNewCharacter{
	/// <summary> 取得したキャラ情報 </summary>
	public CAsGetMyCharacter new_character;
	/// <summary>
	/// Master wear data for the new character; null when absent.
	/// </summary>
	public CAsMstWear[] first_mst_wear;
	
	/// <summary> コンストラクタ </summary>
	public CAsGetNewCharacter(){
        new_character = null;
        first_mst_wear = null;
	}
}
