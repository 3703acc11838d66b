/*
 * Drives the player-name entry window frame by frame: Disp opens it and resets the progress,
 * OnNameInputClick opens the mobile keyboard, and Update copies the finished keyboard text into
 * m_sEditName and the label. OnInputWinButtonClick closes the window and starts NameCheck. An
 * empty name gets an error popup and the window is reopened through Disp; any other name goes to a
 * yes/no confirmation. No returns to keyboard waiting; Yes sets m_bEnd once the popup has closed,
 * and the owner then reads GetEditName.
 */
using UnityEngine;

public class CPlayerNameInput : MonoBehaviour {

	private enum ePROGRESS {

		eKEYBOARD_END_WAIT = 0,
		eNAME_CONFI,
		eNAME_YES_NO,
		eNAME_NO_RETURN,
		eNAME_CHECK,
		eEND

	}

	/*--パブリック変数--*/
	public CMobileKeyboard m_Keyboard;					//モバイルキーボード
	public CPopup m_Popup;								//ポップアップ
	public CWindowBase m_NameInputWindow;
	public GameObject m_BackRoot;

	/*--プライベート変数--*/
	private int m_iProgress = 0;
	/// <summary>
	/// Sub-step of NameCheck only; reset by Disp and when NameCheck hands over to eNAME_CONFI.
	/// </summary>
	private int m_iSubProgress = 0;


	private string m_sEditName = string.Empty;				//編集名
	public UILabel m_InputLabel;

	/// <summary>
	/// Set only in eEND and cleared by Disp; callers poll it to learn that a name was confirmed.
	/// </summary>
	[HideInInspector]
	public bool m_bEnd;

	/// <summary>
	/// 初期化
	/// </summary>
	public void Start() {
	}


	//----------
	//-- ボタン --
	//----------

	/// <summary>
	/// 名前入力ボタンクリック時
	/// </summary>
	public void OnNameInputClick() {

		//キーボードのOpen
		m_Keyboard.Create( 18, string.Empty, false, TouchScreenKeyboardType.Default );

	}


	/*--プライベート関数--*/


	/// <summary>
	/// 更新		
	/// </summary>
	private void Update() {

		switch( m_iProgress ){

			/// <summary>
			/// キーボードの入力終了待ち
			/// </summary>
			case (int)ePROGRESS.eKEYBOARD_END_WAIT:
				// Checked every frame, so the latest finished keyboard text overwrites the name;
				// the step stays here until OnInputWinButtonClick moves on.
				if( m_Keyboard.isEnd() ){
					m_sEditName = m_Keyboard.m_InputStr;
					m_InputLabel.text = m_sEditName;
				}
			break;
			case (int)ePROGRESS.eNAME_CHECK:
				NameCheck();
			break;

			/// <summary>
			/// キーボードの入力文字列の名前確認
			/// </summary>
			case (int)ePROGRESS.eNAME_CONFI:
				// This and later steps move on when IsEndAnimation is true, which these popups
				// and windows appear to report once an animation has settled.
				if( m_NameInputWindow.IsEndAnimation() ){
					m_Popup.Create( m_sEditName + "でよろしいですか？", CPopup.ePOPUP_TYPE.ePOPUP_TYPE_YESNO );
					m_Popup.PlayViewAnimation( true );
					m_iProgress = (int)ePROGRESS.eNAME_YES_NO;
				}
			break;

			/// <summary>
			/// はいといいえの入力
			/// </summary>
			case (int)ePROGRESS.eNAME_YES_NO:
				if (m_Popup.GetPushButton() == CPopup.ePOPUP_BUTTON_RET.BUTTON_RET_OK) {
					m_Popup.PlayViewAnimation( false );
					m_iProgress = (int)ePROGRESS.eEND;
				}
				else if (m_Popup.GetPushButton() == CPopup.ePOPUP_BUTTON_RET.BUTTON_RET_NO) {
					m_Popup.PlayViewAnimation( false );
					m_iProgress = (int)ePROGRESS.eNAME_NO_RETURN;
				}
			break;

			/// <summary>
			/// いいえを選んだ場合の処理
			/// </summary>
			case (int)ePROGRESS.eNAME_NO_RETURN:
				if( m_Popup.IsEndAnimation() ){
					m_NameInputWindow.PlayAnimation( true );
					m_iProgress = (int)ePROGRESS.eKEYBOARD_END_WAIT;
				}
			break;
			/// <summary>
			/// 終了
			/// </summary>
			case (int)ePROGRESS.eEND:
			if( m_Popup.IsEndAnimation() ){
				m_bEnd = true;
			}
			break;
		}
	}

	private void NameCheck() {
		// Steps: 0 validates once the window has closed, 1 and 2 wait for OK and for the popup to
		// close, 3 reopens the input, 4 moves on to confirmation.
		switch( m_iSubProgress ) {
			case 0:
			if( m_NameInputWindow.IsEndAnimation() ) {
				//名前が未入力であったら
				if( string.IsNullOrEmpty( m_sEditName ) ){
					string _sMessage = "名前が入力されていません。\n" + 
						"※名前は１～８文字で入力してください";
					m_Popup.Create( _sMessage, CPopup.ePOPUP_TYPE.ePOPUP_TYPE_OK );
					m_Popup.PlayViewAnimation( true );
					m_iSubProgress++;
				}
				else {
					// A non-empty name skips the error popup and goes straight to step 4.
					m_iSubProgress = 4;
				}
			}
			break;
			case 1:
			if (m_Popup.GetPushButton() == CPopup.ePOPUP_BUTTON_RET.BUTTON_RET_OK) {
				m_Popup.PlayViewAnimation( false );
				m_iSubProgress++;
			}
			break;
			case 2:
			if( m_Popup.IsEndAnimation() ){
				m_iSubProgress++;
			}
			break;
			case 3:
			// Disp resets both progress values, so NameCheck is not entered again until the next
			// input-window button press.
			Disp();
			break;
			case 4:
			m_iProgress = (int)ePROGRESS.eNAME_CONFI;
			m_iSubProgress = 0;
			break;
		}
	}

	public string GetEditName() {
		return m_sEditName;
	}

	public void Disp() {
		m_bEnd = false;
		m_iProgress = (int)ePROGRESS.eKEYBOARD_END_WAIT;
		m_iSubProgress = 0;
		m_BackRoot.SetActive(true);
		m_NameInputWindow.PlayAnimation( true );
	}

	public void OnInputWinButtonClick() {
		m_NameInputWindow.PlayAnimation(false);
		m_iProgress = (int)ePROGRESS.eNAME_CHECK;
	}




}
