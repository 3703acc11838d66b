/*
 * A scene driver for previewing the gacha production. Update steps once through a state machine:
 * it calls FadeOut, waits until Enter is called, calls FadeIn and waits for it, then loads
 * GachaProduction additively. Finally it passes the values of its UI controls to the object named
 * MainObject. Each step moves on by incrementing m_iState, so the enum order is the step order.
 */
using UnityEngine;
using UnityEngine.UI;

/**
 * [CGachaViewer]
 * ガチャ演出用のシーン設定プログラム
 */
public class CGachaViewer : CSceneBase {

	/**
	 * [eState]
	 * ステート
	 */
	private enum eState {
		eSTART,
		eSETUP,
		eFADE_WAIT,
		eADDSCENE,
		eADDSCENEEEND,
		eIDLE,
		eMAX,
	}

	/** ステート管理 */
	private eState m_iState;

	/** 選択したかどうか */
	private bool m_isSelected;

	public Text m_CharacterSelect;
	public Text m_ClassSelect;
	public Slider m_PresentRaritySelect;
	public Slider m_PresentEffRaritySelect;
	public Slider m_PresentExpectSelect;
	public Slider m_CurtainStageSelect;
	public InputField m_CostumeSelect;
	public Slider m_GachaTypeSelect;
	public Toggle m_FreezeSelect;
	public Toggle m_HeartSelect;

	/**
	 * Use this for initialization
	 * 初期化
	 */
	void Start () {
	}
	
	/**
	 * Update is called once per frame
	 * 更新
	 */
	void Update () {

		// m_iState starts at eSTART by default, and eIDLE does nothing, so the sequence runs only
		// once.
		switch( m_iState ) {
			/** スタート */
			case eState.eSTART :
				CMonoSingleton<CFadeManager>.Instance.FadeOut(0.00001f);
				m_iState++;
				break;
			/** 設定画面 */
			case eState.eSETUP:
				// Select only reports m_isSelected, which Enter sets.
				if( Select()) {
					CMonoSingleton<CFadeManager>.Instance.FadeIn(0.0001f);
					m_iState++;
				}
				break;
			/** フェード待ち */
			case eState.eFADE_WAIT:
				if( !CMonoSingleton<CFadeManager>.Instance.IsFade() ) {
					m_iState++;
				}
				break;
			/** シーン追加 */
			case eState.eADDSCENE :
				// AddSceneEnd runs on the next Update, so the additive load gets a frame before
				// MainObject is searched for.
				AddScene();
				m_iState++;
				break;
			/** シーン追加終了 */
			case eState.eADDSCENEEEND :
				AddSceneEnd();
				m_iState++;
				break;
			/** アイドル */
			case eState.eIDLE:
				break;
		}
	}

	/**
	 * [Select]
	 * 選択
	 */
	bool Select() {
		return m_isSelected;
	}

	/**
	 * [ParseOrZero]
	 * 数値変換（失敗時は0）
	 */
	private static int ParseOrZero(string text) {
		int value;
		int.TryParse(text, out value);	// 失敗時は value が 0 になる
		return value;
	}

	/**
	 * [AddScene]
	 * シーン追加
	 */
	void AddScene() {
		Application.LoadLevelAdditive("GachaProduction");
	}
	
	void AddSceneEnd() {
		/** 子オブジェクト非表示 */
		foreach ( Transform item in this.gameObject.transform) {
			item.gameObject.SetActive( false );
		}
		/** メインオブジェクトがあったら設定を後から渡す */
		GameObject goMainObject = GameObject.Find("MainObject");
		if ( goMainObject != null ) {
			CGachaProduction.CGachaProductionCreateParam Param = new CGachaProduction.CGachaProductionCreateParam();
			// Empty or non-numeric text is read as 0.
			Param.m_info.m_CharacterID = ParseOrZero(m_CharacterSelect.text);
			Param.m_info.m_ClassID = ParseOrZero(m_ClassSelect.text);
			// Slider values are truncated to int, e.g. 2.7 becomes 2.
			Param.m_info.m_PresentBoxRarity = (int)m_PresentRaritySelect.value;
			Param.m_info.m_PresentBoxEffectRarity = (int)m_PresentEffRaritySelect.value;
			Param.m_info.m_PresentBoxExpectValue = (int)m_PresentExpectSelect.value;
			Param.m_info.m_CostumeID = ParseOrZero(m_CostumeSelect.text);
			Param.m_info.m_GachaType = (int)m_GachaTypeSelect.value;
			Param.m_info.m_isFreeze = m_FreezeSelect.isOn;
			Param.m_info.m_isHeartEffect = m_HeartSelect.isOn;
			// SettingFromGachaViewer is called by SendMessage on MainObject's components with
			// Param. Without a MainObject no settings are passed.
			goMainObject.SendMessage("SettingFromGachaViewer", Param);
		}
	}

	public void Enter() {
		m_isSelected = true;
	}
}
