using UnityEngine;
using System.Collections.Generic;

//-----------------------------------------------------------------------------
/// @brief 楽曲のノーツデータ
/// @note
///   m_PressFrameList[ n, m ] の2Dは判定フレーム
///   m_PressFrameList[ 1, 2 ]が判定最大フレーム
//-----------------------------------------------------------------------------
public class CNoteData 
{
	// ノーツの種類
	public enum eFLICK_VEC
	{
	/// <summary>
	/// The order matters: m_FlickVec is stored as an int and read against these values.
	/// </summary>
	eUP,		// 上
	eLEFT,		// 左
	eDOWN,		// 下
	eRIGHT,		// 右
	eMAX		// MAX
	};

	//!< 一応持たせている4種類
	public enum eNOTE_TYPE
	{
		/// <summary>
		/// m_type is compared as an int to these values, for example eHOLD in CSSNoteAnim.
		/// </summary>
		eTAP,	// タップ
		eFLICK,	// フリック
		eHOLD,	// ホールド
		eSLIDE, // スライド
		eMAX	// いれといて
	};

	//!< 色付け用
	public enum eNOTE_TEX
	{
		eBLUE,   //青
		eGREEN,	 //緑
		eRED,	 //赤
		eMAX     //max
	};

    public int m_type;
    public int m_FlickVec;
    public int m_StartJustFrame;
    public int m_EndJustFrame;
    public string m_NoteName;
    public List<string> m_SlideNameList;
    public UISprite m_JudgeSprite;
    public Animator m_Animator;

    public int m_PressJudge;                          // 押した時の判定
	/// <summary>
	/// Dimension 2 by 4 is fixed; CNoteButton reads [1,2] as the last frame a note can still be
	/// judged.
	/// </summary>
	public int [,] m_PressFrameList = new int[ 2, 4 ]; // 判定フレーム
    public int [,] m_ReleaseFrameList = new int[ 2, 4 ]; // ホールドノート用放し判定フレーム	

    //!< 各Note判定処理からの戻り値
    public int [] m_NoteValue = new int[ 3 ];             // 汎用パラメータ

    public Vector3 m_PressVec;
    /// <summary>
    /// In the path mode m_GroupID is 1-based, and 0 is reported there as an error.
    /// </summary>
    public int m_GroupID;
    public int m_PatternID;
	/// <summary>
	/// m_EndID is also 1-based; 0 means the end point is picked by pattern instead.
	/// </summary>
	public int m_EndID;

    //!< Noteの汎用フラグ
    public bool[] m_EventFlag = new bool[ 2 ];
}
