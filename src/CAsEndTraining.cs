using JsonFx.Json;

/// <summary>
/// [クライアント向けapi]トレーニング終了数を送信 データクラス.
/// </summary>
public class CAsEndTraining{
	/// <summary> トレーニングID </summary>
	public string log_training_id;
	/// <summary> 経験値 </summary>
	public int experience;
	/// <summary> 次のレベルまでに必要な経験値 </summary>
	public int max_experience;
	/// <summary> キャラクターのレベル </summary>
	public int level;
	/// <summary> AP </summary>
	public int stamina;
	/// <summary> APMAX </summary>
	public int max_stamina;
	/// <summary>  次回体力回復時間の残り秒数 </summary>
	public int next_heal_seconds;
	
	/// <summary> コンストラクタ </summary>
	public CAsEndTraining(){
	    // Stamina and experience fields start at zero; next_heal_seconds counts seconds to the
	    // next recovery.
	    log_training_id = string.Empty;
        experience = 0;
        max_experience = 0;
        level = 0;
        stamina = 0;
        max_stamina = 0;
        next_heal_seconds = 0;
	}
}
