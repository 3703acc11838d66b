using JsonFx.Json;

/// <summary>
/// [クライアント向けapi]キャラクターのスキル情報リスト データクラス.
/// </summary>
public class CAsCharacterSkill{
	/// <summary> キャラクターのスキルUUID </summary>
	public string usr_character_skill_id;
	/// <summary> マスタデータのスキルID </summary>
	public int mst_skill_id;
	/// <summary> スキルレベル </summary>
	public int level;
	
	/// <summary> コンストラクタ </summary>
	public CAsCharacterSkill(){
	    // Skill id starts empty, numeric fields at zero.
	    usr_character_skill_id = string.Empty;
	    mst_skill_id = 0;
	    level = 0;
	}
}
