/*
 * Shows the details of one worn item, copied from a base icon: name, grade, level against its
 * computed maximum, rarity, an experience bar, stat increases, the skill, the genre icon and the
 * part name. The lock toggle flips the on-screen cursor right away; Update then runs a three-step
 * cycle that sends the lock request, waits for the network component to finish, and closes the
 * dialog. SetNow must be called after m_BaseIcon is set, and it resets any pending lock cycle.
 */
using UnityEngine;

public class CCostumeInfoDialog : CWindowBase {
	[SerializeField]
	private GameObject	m_LockCursor;

	[SerializeField]
	private GameObject	m_UnLockCursor;

	//着用
	[SerializeField]
	private CCostumeIcon	m_Icon;

	/// <summary>
	/// The source icon that SetNow copies from; the lock cycle clears its SelectState when it
	/// finishes.
	/// </summary>
	[HideInInspector]
	public CCostumeIcon	m_BaseIcon;

	//名称
	[SerializeField]
	private UILabel	m_NameLabel;

	//グレード
	[SerializeField]
	private UILabel	m_GradeLabel;

	//Lv
	[SerializeField]
	private UILabel	m_LvLabel;

	//レアリティ
	[SerializeField]
	private UISprite	m_RaritySprite;

	//経験値プログレス
	[SerializeField]
	private UIProgressBar	m_ExpProgress;

	//説明
	[SerializeField]
	private UILabel	m_InfoLabel;

	//ダンス上昇値ラベル
	[SerializeField]
	private UILabel	m_DanceValueLabel;

	//歌唱上昇値ラベル
	[SerializeField]
	private UILabel	m_SongValueLabel;

	//リズム上昇値ラベル
	[SerializeField]
	private UILabel	m_RhythmValueLabel;

	//影響力上昇値あベル
	[SerializeField]
	private UILabel	m_InfluenceValueLabel;

	//スキル名
	[SerializeField]
	private UILabel	m_SkillNameLabel;

	//スキル効果テキスト
	[SerializeField]
	private UILabel	m_SkillInfoLabel;

	//*****************************
	//追加装備情報		2014.9/17
	//*****************************
	//ジャンルアイコン
	[SerializeField]
	private UISprite	m_GenreIcon;

	//パーツ名
	[SerializeField]
	private UILabel	m_PartName;
	
	//ロック状態
	public bool		m_bLock;
	/// <summary>
	/// Set by OnLockClick; cleared when the lock cycle completes or when SetNow runs.
	/// </summary>
	private bool	m_bLockMode;

	/// <summary>
	/// Step of LockMode: 0 sends the request, 1 waits for it, 2 finishes.
	/// </summary>
	private int m_iProg;

	private CMstWear.CMstWearData m_MstWear;

	//視聴中フラグ
	[HideInInspector]
	public bool m_bVisible = false;

	//パーツ名リスト
	private string[] m_PartNameList = new string[] {
		string.Empty,
		"★　素材　★",			//素材
		"★ セット ★", 		//セット
		"★トップス★", 		//トップス(上半身)
		"★ボトムス★", 		//ボトムス
		"★ 頭全体 ★",		//頭全体
		"★　 頭 　★",	//頭
		"★　 顔　 ★", 	//顔
		"★　 耳　 ★", 	//耳
		"★　 腕　 ★", 	//腕
		"★ 胸・背 ★", 	//胸・背中
		"★　 腰　 ★", 	//腰
	};


	//*****************************************
	//Start
	//*****************************************
	void Start() {
		m_iProg	= 0;
	}

	//*****************************************
	//Update
	//*****************************************
	void Update() {
		// Polled every frame; LockMode returns at once unless a lock toggle is pending.
		LockMode();
	}

	//*****************************************
	//ロック処理
	//*****************************************
	void LockMode() {
		if( !m_bLockMode ) {
			return;
		}

		switch( m_iProg ) {
			//装備のロック/アンロック
		case 0 :
			// Convert.ToInt32 turns true into 1 and false into 0, the same encoding SetNow reads
			// from lock_state, where 1 means locked.
			GetComponent < CCostumeInfoDialogNetwork >().SetLockStateArg( m_Icon.m_Wear.usr_wear_id, System.Convert.ToInt32( m_bLock ) );
			GetComponent < CCostumeInfoDialogNetwork >().Request( ( int )CCostumeInfoDialogNetwork.eREQUEST_TYPE.eREQUEST_LOCK );
			++m_iProg;
			break;

		case 1 :
			// Waits until the network base clears its request flag, which happens only after any
			// retries have been resolved.
			if( !GetComponent < CCostumeInfoDialogNetwork >().isRequest() ) {
				++m_iProg;
			}
			break;

		case 2 :
			m_iProg			= 0;
			m_bLockMode		= false;
			// Every lock toggle ends by closing the dialog through OnCancelClick.
			m_BaseIcon.SelectState	= false;
			OnCancelClick();
			break;
		}
	}

	//*****************************************
	//設定
	//*****************************************
	public void SetNow() {
		// The dialog's own icon takes the base icon's data but is always shown with view type
		// eNONE.
		m_Icon.m_Wear			= m_BaseIcon.m_Wear;
		m_Icon.m_WearSet		= m_BaseIcon.m_WearSet;
		m_Icon.m_iIconResourceID	= m_BaseIcon.m_iIconResourceID;
		m_Icon.m_IconSpriteName	= m_BaseIcon.m_IconSpriteName;
		m_Icon.m_ViewType		= CCostumeIcon.eVIEW_TYPE.eNONE;
		m_Icon.SetNow();

		CAsWear Wear = m_Icon.m_Wear;
		m_MstWear = CMonoSingleton<CParamManager>.Instance.m_CostumeParam.GetMstWear(m_Icon.m_Wear.mst_wear_id);

		//進化で＋を付ける
		string BaseUpText = string.Empty;
		// The grade text stays empty unless base_up is positive; base_up 2 gives "＋2".
		if(Wear.wear_status.base_up > 0)
		{
			BaseUpText = "＋" + Wear.wear_status.base_up.ToString();
		}
		//BaseUPテキストを委譲値によって色を変える
		if(m_BaseIcon.m_Wear.wear_status.base_up == m_BaseIcon.m_Wear.max_base_up)
		{
			// This color is used only when base_up has reached max_base_up; any lower value takes
			// the else branch.
			m_GradeLabel.effectColor = new Color(0.7058824f, 0.3529412f, 0f);//橙色風
		}
		else
		{
			m_GradeLabel.effectColor = new Color(0.32156864f, 0.56078434f, 1f);//青色風
		}

		m_NameLabel.text = m_MstWear.name;
		m_GradeLabel.text = BaseUpText;
		//Lv
		int MaxLv = CMonoSingleton<CTableManager>.Instance.m_MstWear.GetMaxLvInitValue(m_Icon.m_Wear.mst_wear_id) + (m_Icon.m_Wear.wear_status.base_up * CDefine.kMAX_LV_CALC_DEF);;
		// The maximum level grows with base_up: an initial max of 20 with base_up 2 gives 20 + 2 ×
		// kMAX_LV_CALC_DEF.
		m_LvLabel.text		= "Lv " + Wear.wear_status.level.ToString() + " (Max Lv " + MaxLv.ToString() + ")";

		// The rarity id is zero-padded to two digits: rarity 3 gives "tex_03mana_raretex_03".
		m_RaritySprite.spriteName	= "tex_03mana_raretex_" + string.Format( "{0:D2}", Wear.mst_wear_rarity_id );
		m_RaritySprite.MakePixelPerfect();

		//経験値
		int NextExpUnit		= 0;
		int ExpUnit			= 0;
		//装備限界とレベルから現在の経験値テーブルの上限を見る
		if(Wear.wear_status.level == 1)
		{
			// At level 1 the bar is raw experience over the table value for level 2; for example,
			// 40 of 100 gives 0.4.
			NextExpUnit		= CMonoSingleton<CTableManager>.Instance.m_MstWearExperience.GetWearExperienceData( Wear.wear_status.level + 1 ).experience;//最初はなぜか+1
			ExpUnit			= Wear.experience;
		}
		else if(Wear.wear_status.level == MaxLv)
		{
			// At the maximum level both values are 1, so the bar shows full.
			NextExpUnit		= 1;
			ExpUnit			= 1;
		}
		else
		{
			// Between these levels the bar measures progress within the current level. For
			// example, max_experience 300, a level + 1 table value of 500 and experience 350 give
			// 50 / 200 = 0.25.
			NextExpUnit		= CMonoSingleton<CTableManager>.Instance.m_MstWearExperience.GetWearExperienceData( Wear.wear_status.level + 1 ).experience;
			NextExpUnit		-= Wear.max_experience;
			ExpUnit			= Wear.experience - Wear.max_experience;
		}

		m_ExpProgress.value						= ( float )ExpUnit / ( float )NextExpUnit;

		// The text holds literal backslash-n pairs, which are turned into real line breaks for the
		// label.
		m_InfoLabel.text		= m_MstWear.description.Replace( "\\n", "\n" );

		//各上昇ステータス
		m_DanceValueLabel.text		= Wear.wear_status.dance_notes.ToString();
		m_SongValueLabel.text		= Wear.wear_status.vocal_notes.ToString();
		m_RhythmValueLabel.text		= Wear.wear_status.rhythm_notes.ToString();
		m_InfluenceValueLabel.text	= Wear.wear_status.influence_notes.ToString();

		//スキル
		string	SkillName = CMonoSingleton<CParamManager>.Instance.m_CostumeParam.GetSkillName( Wear.usr_wear_id );
		string SkillInfo = string.Empty;

		// A null or empty name puts kSKILL_NONE on the label, but the assignment after the next
		// block overwrites that label with SkillName.
		if( string.IsNullOrEmpty( SkillName ) ) {
			m_SkillNameLabel.text = CDefine.kSKILL_NONE;
		}

		//スキル無しでなかったら説明文を表示
		if( SkillName != CDefine.kSKILL_NONE ) {
			// For any name other than kSKILL_NONE, the level is appended (skill_level 3 gives "…
			// Lv3") and the description is fetched for that item and level.
			SkillName		= SkillName + " Lv" + Wear.skill_level;
			SkillInfo		= CMonoSingleton<CParamManager>.Instance.m_CostumeParam.GetSkillInfo(Wear.usr_wear_id, Wear.skill_level ).Replace( "\\n", "\n" );
		}
		m_SkillNameLabel.text = SkillName;
		m_SkillInfoLabel.text = SkillInfo;

		//ジャンルアイコン
		m_GenreIcon.spriteName	= "tex_03mana_attS0" + m_MstWear.mst_genre_id.ToString();

		//初期化
		m_iProg					= 0;
		// Resetting the step and mode means reopening the dialog does not resume a lock cycle left
		// unfinished.
		m_bLockMode				= false;

		//ロックセット
		m_bLock					= m_Icon.m_Wear.lock_state == 1 ? true : false;
		// The cursors are set from the server's lock_state, with 1 meaning locked.
		SetLock( m_bLock );

		//パーツ名
		m_PartName.text = m_PartNameList[m_Icon.m_Wear.mst_wear_part_id];
		// m_PartNameList is indexed directly by part id, so ids must lie in 0–11. Id 1 gets one
		// color, ids 2–4 a second and every other id a third.
		if(m_Icon.m_Wear.mst_wear_part_id == 1)
		{		
			m_PartName.effectColor	= new Color(0.23529412f, 0.6666667f, 0.3137255f);//緑色風
		}
		else if((m_Icon.m_Wear.mst_wear_part_id == 2) || (m_Icon.m_Wear.mst_wear_part_id == 3) || (m_Icon.m_Wear.mst_wear_part_id == 4))
		{
			m_PartName.effectColor	= new Color(1f, 0.45490196f, 0.7137255f);//ピンク色風
		}
		else
		{
			m_PartName.effectColor	= new Color(1f, 0.54901963f, 0f);//ゴールド風
		}

	}

	//*****************************************
	//イベント登録
	//*****************************************
	public void OnCancelClick() {
		// Clears the visibility flag and plays the out animation; the lock cycle also ends here.
		m_bVisible = false;
		PlayAnimation( false );
	}

	//*****************************************
	//ロック切り替え
	//*****************************************
	public void OnLockClick() {
		// The toggle shows on the cursors immediately; the server request is sent on the next
		// Update.
		m_bLock		= !m_bLock;
		SetLock( m_bLock );
		m_bLockMode	= true;
	}
	
	//*****************************************
	//ロック状態設定
	//*****************************************
	private void SetLock( bool a_bLock ) {
		// Exactly one of the two cursors is active at any time.
		if( a_bLock ) {
			m_LockCursor.SetActive( true );
			m_UnLockCursor.SetActive( false );
		} else {
			m_LockCursor.SetActive( false );
			m_UnLockCursor.SetActive( true );
		}
	}
}
