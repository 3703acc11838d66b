/*
 * Runs one native touch-screen keyboard session. Create stores the initial text and length limit
 * and opens the keyboard; Update then polls it each frame and trims the input to the limit. When
 * the keyboard closes, Update puts the result in m_InputStr and sets the flag that isEnd reads.
 * Call SetParamSecure before Create, because the flag is read only when the keyboard opens.
 */
using UnityEngine;

public class CMobileKeyboard : MonoBehaviour
{
	/// <summary>
	/// Input fields named by their use; the value is the field's length limit, given to Create.
	/// </summary>
	public enum KEYBOARD_ID
	{
		ID_SCENE_ID		= 9,	// データ引継ぎ：ID（プレイヤーIDは9桁）
		ID_SCENE_PASS	= 8,	// データ引継ぎ：パスワード（移行用パスワードは8文字）
	}

	[HideInInspector]
	public string m_InputStr = string.Empty;
	private string m_InitStr = string.Empty;
	
	private int m_iLimitedLength;
	private bool m_bStart;
	private bool m_bEnd;
	private int m_iProgress;
	
	// 160627 : TouchScreenKeyboard 新規パラメータ (https://docs.unity3d.com/ja/current/ScriptReference/TouchScreenKeyboard.Open.html)
	// bool autocorrection, bool multiline
	private bool m_bParamAutocorrection = true;
	private bool m_bParamSecure;
	private bool m_bParamAlert;
    private string m_ParamTextPlaceholder = string.Empty;
	
	private TouchScreenKeyboard m_Keyboard;
	
	public void Create(int a_iLimitedLength , string a_InitText = "" , bool a_MultiLine = false, TouchScreenKeyboardType a_type = TouchScreenKeyboardType.Default)
	{
		m_iProgress		= 0;
		m_InitStr			= a_InitText;
		m_InputStr		= m_InitStr;
		m_iLimitedLength	= a_iLimitedLength;
		m_bStart		= true;
		m_bEnd			= false;
		
			// Parameter: text , type , autocorrection , multiline , secure , alert
			if (TouchScreenKeyboard.isSupported == false)
			{
				Debug.LogError("Mobile Keyboard Not Supported");
			}
			m_Keyboard = TouchScreenKeyboard.Open(m_InputStr, a_type , m_bParamAutocorrection , a_MultiLine , m_bParamSecure , m_bParamAlert , m_ParamTextPlaceholder);
	}
	
	public void SetParamSecure(bool a_bFlag)
	{
		m_bParamSecure = a_bFlag;
	}
	
	public bool isEnd()
	{
		return m_bEnd;
	}
	
	void Update()
	{
		if(m_bStart == false)
		{
			return;
		}
		
		// Step 0 waits until the keyboard is reported visible, so the visibility check in step 1
		// cannot end the session before the keyboard has appeared.
		switch(m_iProgress)
		{
			case 0:
				if (TouchScreenKeyboard.visible == true)
				{
					m_iProgress++;
				}
				break;
			case 1:
			
				// With a limit of 9 and 11 typed characters, the text is cut back to its first 9.
				if (m_Keyboard.text.Length >= m_iLimitedLength)
				{
					m_Keyboard.text = m_Keyboard.text.Substring(0 , m_iLimitedLength);
				}

				if( m_Keyboard.done || m_Keyboard.wasCanceled || TouchScreenKeyboard.visible == false)
				{
					// A cancel restores the text passed to Create, while done or hiding the
					// keyboard keeps what was typed.
					if(m_Keyboard.wasCanceled == false)
					{
					    m_InputStr = m_Keyboard.text;
					}
					else
					{
						m_InputStr = m_InitStr;
					}
					
					m_iProgress    = 0;
					m_bStart       = false;
					m_bEnd         = true;
				}
				break;
		}
	}
}
