/*
 * A launcher scene for testing scripts. Update waits until a file is picked in the FileDialogMain
 * list, or R reuses the last pick. It then calls FadeIn and waits for it, and loads a scene
 * additively by name or index. Next it hides its own children and sends the chosen path to a named
 * method on a named object. It then stays idle, where Backspace toggles a debug menu.
 */
using System;
using UnityEngine;


/**
 * [CScriptViewer]
 * スクリプト確認用
 */
[Serializable]
public class CScriptViewer : CSceneBase {
	
	/**
	 * [eUpdateState]
	 * ステート
	 */
	private enum eUpdateState {
		eUS_SELECT,
		eUS_FADE_WAIT,
		eUS_ADDSCENE,
		eUS_ADDSCENEEEND,
		eUS_IDLE,
		eUS_MAX,
	}
	private eUpdateState m_state;

	/** ファイルダイアログメイン */
	private FileDialogMain m_fdMain;

	/**	デバッグメニュー */
	public GameObject m_DebugMenu;

	/** 処理実行オブジェクト名称（前処理も兼ねる） */
	public string m_TargetObjectName = string.Empty;

	/** 前処理の実行関数名称 */
	public string m_PreProcessMethod = string.Empty;

	/** 破棄の実行関数名称 */
	public string m_EndProcessMethod = string.Empty;

	public string m_changeSceneName = string.Empty;
	public int m_changeSceneIndex = -1;

	/// <summary>
	/// ファイル選択で指定されたファイルのパス
	/// </summary>
	private string m_selectPath = string.Empty;

	/// <summary>
	/// 前回選択されたファイルのパス
	/// </summary>
	private static string m_sSavePath = string.Empty;

	/// <summary>
	/// [初期化]
	/// </summary>
	void Start () {

		/** 画面サイズ設定 */
		Screen.SetResolution ( 1136, 640, false );

		/** ファイルダイアログメインを取得 */
		m_fdMain = GameObject.Find( "FileDialog").GetComponent<FileDialogMain>();
		if ( m_fdMain == null) {
			Debug.Log( "Not Find FileDialogMain Component!");
		}

		CMonoSingleton<CFadeManager>.Instance.FadeOut(0.0001f);
		CMonoSingleton<CParamManager>.Instance.m_PlayerParam.DummyInit();
	}

	/// <summary>
	/// [更新]
	/// </summary>
	void Update() {
		switch( m_state ) {
			// 選択
			case eUpdateState.eUS_SELECT :
				if( Select() == true ) {
					// フェードイン
					CMonoSingleton<CFadeManager>.Instance.FadeIn(0.0001f);
					m_state++;
				}
				break;
			// フェード待ち
			case eUpdateState.eUS_FADE_WAIT :
				if( !CMonoSingleton<CFadeManager>.Instance.IsFade() ) {
					m_state++;
				}
				break;
			// シーン追加
			case eUpdateState.eUS_ADDSCENE :
				AddScene();
				m_state++;
				break;
			// シーン追加終了
			case eUpdateState.eUS_ADDSCENEEEND :
				AddSceneEnd();
				m_state++;
				break;
			// アイドル
			case eUpdateState.eUS_IDLE :
				Idol();
				break;
			
		}
	}

	/// <summary>
	/// 選択
	/// </summary>
	/// <returns>選択が終了した場合はtrue。</returns>
	bool Select() {

		/** ファイルダイアログがあれば */
		if ( m_fdMain != null) {
			/** ファイルダイアログから選択を希望するファイル名を取得 */
			m_selectPath = m_fdMain.GetSelectFile();
			// Only a non-empty selection replaces the remembered path.
			if ( !string.IsNullOrEmpty(m_selectPath) ) {
				m_sSavePath = m_selectPath;
			}
		}

		// スキップ
		if( Input.GetKey( KeyCode.R) ) {
			// Holding R swaps in the remembered path; if nothing was saved yet it is empty and
			// selection keeps waiting.
			m_selectPath = m_sSavePath;
		}
		
		/** ファイル名が取得できたら終了 */
		return ( string.IsNullOrEmpty( m_selectPath ) == false );
	}

	/// <summary>
	/// シーン追加
	/// </summary>
	void AddScene() {
		// The name wins; the index is used only when no name is set and it is not -1, and with
		// neither nothing is loaded.
		if (!string.IsNullOrEmpty(m_changeSceneName)) {
			Application.LoadLevelAdditive(m_changeSceneName);
		} else if (-1 != m_changeSceneIndex) {
		    Application.LoadLevelAdditive(m_changeSceneIndex);
		}
	}

	/// <summary>
	/// シーン追加終了
	/// </summary>
	void AddSceneEnd() {
		/** 子オブジェクト非表示 */
		foreach ( Transform item in this.gameObject.transform) {
			item.gameObject.SetActive( false );
		}

		/** 不正でなければ */
		if ( string.IsNullOrEmpty( m_selectPath ) == false && 
			string.IsNullOrEmpty( m_TargetObjectName) == false &&
			string.IsNullOrEmpty( m_PreProcessMethod ) == false ) {

			/** 直下シーンから、指定のスクリプトインスタンスを持つオブジェクトを検索 */
			GameObject	goTarget = GameObject.Find(m_TargetObjectName);
			// The target receives the selected path as the argument of m_PreProcessMethod; a
			// missing target is logged as an error instead.
			if ( goTarget != null ) {
				// 前処理を実行
				goTarget.SendMessage(m_PreProcessMethod, m_selectPath );
			}
			else {
				Debug.LogError( m_TargetObjectName + " is Not Find!");
			}
		}

	}

	/// <summary>
	/// [Idol]
	/// アイドル
	/// </summary>
	void Idol() {
		/** デバッグメニュー切り替え */
		if ( Input.GetKeyDown(KeyCode.Backspace) ) {
			m_DebugMenu.SetActive( !m_DebugMenu.activeSelf );
		}
	}

	/// <summary>
	/// 強制スキップ
	/// </summary>
	public void ForceSkip() {
		/** 不正でなければ */
		if ( string.IsNullOrEmpty( m_TargetObjectName ) == false && 
			string.IsNullOrEmpty( m_EndProcessMethod ) == false ) {

			/** 直下シーンから、指定のスクリプトインスタンスを持つオブジェクトを検索 */
			GameObject	goTarget = GameObject.Find(m_TargetObjectName);
			// The end method is sent with no argument, and only when both names are set and the
			// object exists.
			if ( goTarget != null ) {
				// 後処理を実行
				goTarget.SendMessage( m_EndProcessMethod );
			}
		}
	}

	/// <summary>
	/// 表示非表示
	/// </summary>
	public void ShowConsole() {
		DebugConsole oConsole = gameObject.GetComponent<DebugConsole>();
		if ( oConsole != null) {
			// Visibility flips according to DebugConsole's isShow flag; without that component
			// nothing happens.
			if ( oConsole.isShow == true) {
				oConsole.Hide();
			}
			else {
				oConsole.Show();
			}
		}
	}
}
