/*
 * Collects a user ID and a password through a mobile keyboard. Each input button opens the
 * keyboard, records in m_eType which field is being edited and sets m_iProgress to 1. Update then
 * polls until the keyboard ends and copies its text into that field.
 */
using UnityEngine;
using System.Collections;						//IEnumerator,IEnumeratorで使用 
using System;		  							//Exception

public class CDataTakeOver : CWindowBase
{
	enum eINPUT_TYPE
	{
		eID = 0,
		ePASS,
	}

	[SerializeField]
	UILabel
		m_LabelUserID = null,
		m_LabelPass = null;

	public CMobileKeyboard m_Keyboard = null;

	int m_iProgress = 0;
	
	eINPUT_TYPE m_eType;
	public string
		m_sUserID = string.Empty,
		m_sPass = string.Empty;

	public void OnIDInputClick()
	{
		m_Keyboard.SetParamSecure(false);
		m_Keyboard.Create((int)CMobileKeyboard.KEYBOARD_ID.ID_SCENE_ID, m_sUserID, false, TouchScreenKeyboardType.Default);
		m_iProgress = 1;
		m_eType = eINPUT_TYPE.eID;
	}
	public void OnPassInputClick()
	{
		m_Keyboard.SetParamSecure(true);
		m_Keyboard.Create((int)CMobileKeyboard.KEYBOARD_ID.ID_SCENE_PASS, m_sPass, false, TouchScreenKeyboardType.Default);
		m_iProgress = 1;
		m_eType = eINPUT_TYPE.ePASS;
	}
	
	void Update()
	{
		switch( m_iProgress )
		{
		case 0:
			break;
		case 1:
			if (m_Keyboard.isEnd())
			{
				if( m_eType == eINPUT_TYPE.eID )
				{
					m_sUserID = m_Keyboard.m_InputStr;
					m_LabelUserID.text = m_sUserID;
				}
				else if( m_eType == eINPUT_TYPE.ePASS )
				{
					m_sPass = m_Keyboard.m_InputStr;
					m_LabelPass.text = string.Empty;
					// The password label shows one asterisk per character, so a 6-character
					// password appears as six asterisks.
					for( int i = 0; i < m_sPass.Length; i++ )
					{
						m_LabelPass.text += "*";
					}
				}
				m_iProgress = 0;
			}
			break;
		}
	}
}
