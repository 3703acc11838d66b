using JsonFx.Json;

/// <summary>
/// [クライアント向けapi]自分が持っているキャラの情報取得 子クラス.
/// </summary>
public class CAsGetMyCharacter{
	/// <summary> キャラクターUUID </summary>
	public string usr_character_id;
	/// <summary> マスタデータのキャラID </summary>
	public int mst_character_id;
	/// <summary> 名字 </summary>
	public string last_name;
	/// <summary> 名前 </summary>
	public string first_name;
	/// <summary> マスタデータのキャラ2D画像のアセットバンドルID </summary>
	public int mst_2d_assetbundle_id;
	/// <summary> レベル </summary>
	public int level;
	/// <summary> 経験値 </summary>
	public int experience;
	/// <summary> 次のレベルまでに必要な経験値 </summary>
	public int next_level_experience;
	/// <summary> AP </summary>
	public int stamina;
	/// <summary> APMAX </summary>
	public int max_stamina;
	/// <summary>  次回体力回復時間の残り秒数 </summary>
	public int next_heal_seconds;
	/// <summary> キャラクター毎のスキルUUID </summary>
	public string usr_character_skill_id;
	/// <summary> キャラ毎のスキルレベル </summary>
	public int skill_level;
	/// <summary> 歌スキル </summary>
	public int vocal;
	/// <summary> 演奏スキル </summary>
	public int rhythm;
	/// <summary> 躍りスキル </summary>
	public int dance;
	/// <summary> 影響力スキル </summary>
	public int influence;
	/// <summary> ファンの数 </summary>
	public int fan_num;
	/// <summary> 衣装クローゼットの最大数 </summary>
	public int max_closet;
	/// <summary> マスタデータの現在のクラスID </summary>
	public int mst_class_id;
	/// <summary> マスタデータの開放済みクラスID</summary>
	public int open_mst_class_id;
	/// <summary> マスタデータのセット番号 </summary>
	public int wear_set_num;
	/// <summary> 自主練習チュートリアル済みかどうかのフラグ（"on"で済み） </summary>
	public string voluntary_training_flag;
	/// <summary> キャラクターのスキル情報リスト </summary>
	public CAsCharacterSkill[] skill_list;
	
	/// <summary> コンストラクタ </summary>
	public CAsGetMyCharacter(){
	    // usr_character_id is the key CSetSkillRequest uses to find an idol;
	    // voluntary_training_flag is done only when it equals "on".
	    usr_character_id = string.Empty;
        mst_character_id = 0;
        last_name = string.Empty;
        first_name = string.Empty;
        mst_2d_assetbundle_id = 0;
        level = 0;
        experience = 0;
        next_level_experience = 0;
        stamina = 0;
        max_stamina = 0;
        next_heal_seconds = 0;
        // CSetSkillRequest overwrites usr_character_skill_id locally after a successful skill
        // change.
        usr_character_skill_id = string.Empty;
        skill_level = 0;
        vocal = 0;
        rhythm = 0;
        dance = 0;
        influence = 0;
        fan_num = 0;
        max_closet = 0;
        mst_class_id = 0;
        open_mst_class_id = 0;
        wear_set_num = 0;
        voluntary_training_flag = string.Empty;
        // skill_list stays null when absent, so check for null before looping over it.
        skill_list = null;
	}
}
