/*
 * Types a string out one character at a time across a set of UILabels, one label per line. Create
 * sizes the arrays and SetGuiTextObj fills the label slots. SetTextData with a non-negative
 * interval stores the string, replaces the player-name placeholder and records line lengths.
 * Update then appends characters to the current label and moves to the next label at each newline.
 * A negative interval writes the text straight to the given label, and SetTextCenteringCalc uses
 * the recorded line lengths to place a label.
 */
using System;
using System.Text.RegularExpressions;
using UnityEngine;

//======================================
//		テキストデータ表示クラス
//======================================
public class CText
{
	public enum eCENTERING_TYPE
	{
		eCENTERING_NONE,
		eCENTERING_NORMAL,
		eCENTERING_ONE_LINE,
	};
	
	UILabel[]			m_GuiText;				// 問題文を表示させるGUIText
	string				m_String;				// 問題文テキスト
	bool				m_bAnimEnd;				// テキストアニメが終わったかどうか
	int					m_iCharCnt;				// 1文字ずつカウントして文字列表示
	bool				m_bForcedFlag;			// 強制的に最後まで表示するフラグ
	float				m_fTime;				// 1文字毎に表示する間隔の時間
	float				m_fTimeCalc;			// 実際に計算する時間
	int					m_iDefFontSize;
	int[]				m_iLineCharaNum;
	int					m_iUseAnimTextNum;
	eCENTERING_TYPE		m_eCenterFlag;
	
	//プレイヤーの名前
	string 				m_sPlayerName;
	string				m_sChangePlayerName;
	
	Vector3[]			m_Position;
	Vector3				m_Ratio;

	//! コンストラクタ
	public CText()
	{
		Initialize();
	}
	
	//! 初期化
	private void Initialize()
	{
		m_String = null;
		m_bAnimEnd = false;
		m_iCharCnt = 0;
		m_fTime = 0.0f;
		m_fTimeCalc = 0.0f;
		m_bForcedFlag = false;
		m_eCenterFlag = eCENTERING_TYPE.eCENTERING_NONE;
		m_iDefFontSize = 0;
		m_iLineCharaNum = null;
		m_iUseAnimTextNum = 0;
	}
	
	//! 生成
	public void Create( int a_iLineMax, int a_iCharaMax, int a_iDefFontSize )
	{
		m_iDefFontSize = a_iDefFontSize;
		m_iLineCharaNum = new int[ a_iLineMax ];
		m_GuiText = new UILabel[ a_iLineMax ];
		m_Position = new Vector3[ a_iLineMax ];
	}
	
	//! UILabelセット
	public void SetGuiTextObj( UILabel a_Label, int a_iNum )
	{
		m_GuiText[ a_iNum ] = a_Label;
	}
	
	//! 1行分のテキストデータをセットする関数
	public void SetTextData( UILabel a_TextObj, string a_String, float a_fTime = -1.0f )
	{
		if( a_fTime >= 0.0f )
		{
			// On the animated path the value from SetChangePlayerName is used as a regex pattern,
			// so it must be set first.
			m_String = a_String;
			m_iCharCnt = 0;
			m_fTime = a_fTime;
			m_fTimeCalc = m_fTime;
			m_bAnimEnd = false;
			
			// プレイヤーの名前に変換処理を追加
			m_String = Regex.Replace( m_String , m_sChangePlayerName , m_sPlayerName ,RegexOptions.Multiline );

			// Line lengths are stored per index, so the text may hold at most as many lines as
			// Create allowed.
			string[] lines = Regex.Split(m_String, "\n");
			for( int i = 0; i < lines.Length; i++ )
			{
				SetLineCharaMax( i, lines[i].Length );
			}
		}
		else
		{
			// A negative interval shows the text at once and leaves m_String untouched.
			a_TextObj.text = a_String;
		}
	}

	//! 1行分のテキストデータをオブジェクト名からセットする関数
	public void SetTextDataFromName( string a_TextName, string a_String, float a_fTime = -1.0f )
	{
		UILabel Label = GameObject.Find( a_TextName ).GetComponent<UILabel>();
		SetTextData( Label, a_String, a_fTime );
	}
	
	//! 既に表示されているのにテキストデータに追加する
	public void AddTextData( UILabel a_TextObj, string a_String, float a_fTime = -1.0f )
	{
		int Dum = m_iCharCnt;
		
		if( a_fTime >= 0.0f )
		{
			a_String = m_String + a_String;
		}
		else
		{
			a_String = a_TextObj.text + a_String;
		}
		
		SetTextData( a_TextObj, a_String, a_fTime );
		
		// SetTextData reset the count to 0; restoring it keeps characters already typed from being
		// appended again.
		m_iCharCnt = Dum;
	}

	//! 既に表示されているのにテキストデータに追加する
	public void AddTextDataFromName( string a_TextName, string a_String, float a_fTime = -1.0f )
	{
		UILabel Label = GameObject.Find( a_TextName ).GetComponent<UILabel>();
		AddTextData( Label, a_String, a_fTime );
	}

	//! 更新
	public void Update( float a_fDeltaTime )
	{
		if( m_bAnimEnd )
		{
			return;
		}
		
		if( m_String == null )
		{
			return;
		}

		while( true )
		{
			string str = m_String.Substring( m_iCharCnt, 1 );
			
			// A newline is not typed; it moves output to the next label, and the character after
			// it is handled in the same pass.
			if( Regex.IsMatch( str , "\\n" ) )
			{
				m_iUseAnimTextNum++;
				m_iCharCnt++;
				if( m_iCharCnt >= m_String.Length )
				{
					m_bAnimEnd = true;
					break;
				}
				str = m_String.Substring( m_iCharCnt, 1 );
			}
			
			m_fTimeCalc -= a_fDeltaTime;
			// Without forcing, at most one character is typed per call, because the timer is reset
			// to m_fTime rather than carrying the excess; an interval of 0.05 s at 0.1 s frames
			// still types one character per frame.
			if( m_fTimeCalc <= 0.0f )
			{
				m_iCharCnt++;
				m_GuiText[ m_iUseAnimTextNum ].text += str;

				//アニメ終了
				if( m_iCharCnt >= m_String.Length )
				{
					m_bAnimEnd = true;
					break;
				}
				else
				{
					//強制的に出し切る
					if( m_bForcedFlag || m_fTime == 0.0f )
					{
						// With forcing or a zero interval, the loop keeps appending until the
						// string ends in this one call.
						m_fTimeCalc = 0.0f;
						continue;
					}
				
					m_fTimeCalc = m_fTime;
				}
			}
			break;
		}
	}
	
	//! 強制的に出し切るフラグをオンにする
	public void SetForcedAnimEndFlag( bool a_bFlag )
	{
		m_bForcedFlag = a_bFlag;
	}
	
	//! テキストアニメが終わったかゲッター
	public bool GetAnimEnd()
	{
		return m_bAnimEnd;
	}
	
	//! ラインの最大文字数のセット
	public void SetLineCharaMax( int a_iLineNum, int a_iCharaMax )
	{
		m_iLineCharaNum[ a_iLineNum ] = a_iCharaMax;
	}
	
	//! 問題文やタイマーのリセット
	public void Reset()
	{
		m_bAnimEnd = false;
		m_String = null;
		m_fTime = 0.0f;
		m_fTimeCalc = 0.0f;
		m_bForcedFlag = false;
		m_iCharCnt = 0;
		m_iUseAnimTextNum = 0;
		// Empty label slots are skipped; Create must have run so that the array exists.
		for( int i = 0; i < m_GuiText.Length; i ++ )
		{
			if( m_GuiText[ i ] == null )
			{
				continue;
			}
			m_GuiText[ i ].text = string.Empty;
		}		
	}
	
	//! 中央寄せ状態設定
	public eCENTERING_TYPE CenteringFlag
	{
		get{ return m_eCenterFlag; }
		set{ m_eCenterFlag = value; }
	}

	//! テキスト中央寄せ処理
	public void SetTextCenteringCalc( int a_iLineNum )
	{
		if( m_eCenterFlag == eCENTERING_TYPE.eCENTERING_NONE )
		{
			return;
		}
		
		int fontSize = m_GuiText[ a_iLineNum ].fontSize;
		// Example: 10 characters at font 24 with spacingX 2 take 260, so in a 600-wide label x
		// becomes 300 - 130 = 170; integer division drops remainders.
		int charaMaxSize = m_iLineCharaNum[ a_iLineNum ] * ( fontSize + m_GuiText[ a_iLineNum ].spacingX );
		// Height of all label slots: 3 slots with default font 24 and spacingY 4 give 84.
		int textAllSize = m_GuiText.Length * ( m_iDefFontSize + m_GuiText[ a_iLineNum ].spacingY );
		
		float positionX = 0.0f;
		float positionY = m_GuiText[ a_iLineNum ].transform.localPosition.y;
		
		if( m_GuiText[a_iLineNum].width > charaMaxSize )
		{
			positionX = (( m_GuiText[ a_iLineNum ].width / 2 ) - ( charaMaxSize / 2 ));
		}

		if( m_eCenterFlag == eCENTERING_TYPE.eCENTERING_ONE_LINE )
		{
			// Centres the whole block vertically: with font 24 and a total of 84, y is 12 - 42 =
			// -30.
			positionY = ( ( m_GuiText[a_iLineNum].fontSize / 2 ) - ( textAllSize / 2 ) );
		}
		
		m_Position[a_iLineNum].x = positionX;
		m_Position[a_iLineNum].y = positionY;
		m_GuiText[ a_iLineNum ].transform.localPosition = m_Position[ a_iLineNum ];
	}

	//! テキストサイズのセット
	public void SetAnimTextSizeFromName( string a_TextName, float a_fSize )
	{
		UILabel label = GameObject.Find( a_TextName ).GetComponent<UILabel>();
		label.fontSize = (int)a_fSize;
	}

	//! テキスト使用個数変更
	public void SetAnimTextUseNum( int a_iNum )
	{
		// Sets which label Update writes to next.
		m_iUseAnimTextNum = a_iNum;
	}

	//! プレイヤーの名前登録
	public void SetPlayerName( string a_sName )
	{
		m_sPlayerName = a_sName;
	}
	public void SetChangePlayerName( string a_sName )
	{
		m_sChangePlayerName = a_sName;
	}
	
}
