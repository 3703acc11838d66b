/*
 * Parses a binary note chart into a header, a list of note records and a list of slide records,
 * and copies single notes into CNoteData objects. LoadData reads 32-bit ints and one-byte bools in
 * sequence, starting with five header ints. Names are stored as an offset and a length, which
 * GetName resolves against the header's name area and decodes as UTF-8. SetNoteData must follow
 * LoadData, because it reads m_Note and m_Slide, which stay null until then.
 */
using UnityEngine;
using System.Collections.Generic;

public class CNoteAnalyze 
{
	// 構造体(ファイルの構造に沿っている)
	public struct stNoteData
	{
		// ノーツのタイプ
		public int m_Type;

		// フリックの方向
		public int m_FlickVec;

		// ジャスト判定の始めのフレーム
		public int m_StartJustFrame;

		// ジャストフレームの終わり
		public int m_EndJustFrame;

		// 同時押しのタイミングを含めたデータ
		public int[,] m_PressFrameList;

		// 離すタイミング
		public int[,] m_ReleaseFrameList;

		// 何か値(予備)
		public int[] m_Value;

		// イベントフラグ
		public bool[] m_EventFlag;

		// ノーツ名
		public string m_Name;

		public int m_GroupID;

		public int m_PatternID;

		// スライドの終点ID
		public int m_SetEndID;
	}

	/// <summary>
	/// Five ints, 20 bytes, at the very start of the data, in this field order.
	/// </summary>
	public struct stNoteHeader
	{
		public int m_NoteNum;
		public int m_SlideNum;
		public int m_NoteTopOffset;
		public int m_SlideTopOffset;
		public int m_NameTopOffset;
	}

	/// <summary>
	/// A slide point tied to a note through that note's index in m_Note.
	/// </summary>
	public struct stSlideData
	{
		public int m_ParentIndex;
		public int m_JustFrame;
		public string m_Name;
	}

	/// <summary>
	/// Filled by LoadData; m_Note and m_Slide are replaced with new lists on each load.
	/// </summary>
	public stNoteHeader 	m_Header;
	public List<stNoteData>	m_Note;
	public List<stSlideData> m_Slide;

	public CNoteAnalyze(){}

	//----------------------------------------
	//! @brief  ノーツデータをセットする
	//----------------------------------------
	public void SetNoteData( ref CNoteData a_Data , int a_Index )
	{
		// An index at or past the note count is logged and leaves a_Data unchanged.
		if( a_Index >= m_Note.Count ){
			Debug.Log("Count Over!! index:"+a_Index+" max:"+m_Note.Count);
			return;
		}

		// ノーツのタイプ
		a_Data.m_type = m_Note[a_Index].m_Type;

		// ジャスト判定開始タイミング
		a_Data.m_StartJustFrame = m_Note[a_Index].m_StartJustFrame;

		// ジャストの終了
		a_Data.m_EndJustFrame = m_Note[a_Index].m_EndJustFrame;

		// 同時押しを含めた押すタイミング
		for( int i=0 ; i<m_Note[a_Index].m_PressFrameList.GetLength(0) ; i++ ){
			for( int j=0 ; j<m_Note[a_Index].m_PressFrameList.GetLength(1) ; j++ ){
				a_Data.m_PressFrameList[i,j] = m_Note[a_Index].m_PressFrameList[i,j];
			}
		}

		// 同時押しを含めた離すタイミング
		for( int i=0 ; i<m_Note[a_Index].m_ReleaseFrameList.GetLength(0) ; i++ ){
			for( int j=0 ; j<m_Note[a_Index].m_ReleaseFrameList.GetLength(1) ; j++ ){
				a_Data.m_ReleaseFrameList[i,j] = m_Note[a_Index].m_ReleaseFrameList[i,j];
			}
		}

		// フリックの方向
		a_Data.m_FlickVec = m_Note[a_Index].m_FlickVec;

		// イベントフラグ
		for( int i=0 ; i<m_Note[a_Index].m_EventFlag.Length ; i++ ){
			a_Data.m_EventFlag[i] = m_Note[a_Index].m_EventFlag[i];
		}

		// 何か値
		for( int i=0 ; i<m_Note[a_Index].m_Value.Length ; i++ ){
			a_Data.m_NoteValue[i] = m_Note[a_Index].m_Value[i];
		}

		// ノーツ名
		a_Data.m_NoteName = m_Note[a_Index].m_Name;

		a_Data.m_GroupID = m_Note[a_Index].m_GroupID;
		a_Data.m_PatternID = m_Note[a_Index].m_PatternID;
		a_Data.m_EndID = m_Note[a_Index].m_SetEndID;

		// 関連するスライド名追加(これ非効率だけど、しょうがない…)
		a_Data.m_SlideNameList = new List<string>();
		for( int i=0 ; i<m_Slide.Count ; i++ ){
			if( m_Slide[i].m_ParentIndex == a_Index ){
				a_Data.m_SlideNameList.Add( m_Slide[i].m_Name );
			}
		}
	}

	//----------------------------------------
	//! @brief 解析して情報を取得する
	//----------------------------------------
	public void LoadData( byte[] a_Data )
	{
		// 移動先ポインタ
		int l_Offset = 0;

		// ヘッダ情報
		m_Header.m_NoteNum = System.BitConverter.ToInt32( a_Data , l_Offset );
		l_Offset += sizeof( int );

		m_Header.m_SlideNum = System.BitConverter.ToInt32( a_Data , l_Offset );
		l_Offset += sizeof( int );

		m_Header.m_NoteTopOffset = System.BitConverter.ToInt32( a_Data , l_Offset );
		l_Offset += sizeof( int );

		m_Header.m_SlideTopOffset = System.BitConverter.ToInt32( a_Data , l_Offset );
		l_Offset += sizeof( int );

		m_Header.m_NameTopOffset = System.BitConverter.ToInt32( a_Data , l_Offset );
		l_Offset += sizeof( int );

		// ノーツ情報
		m_Note = new List<stNoteData>();
		// Each note record is 4 + 8 + 8 + 3 ints, 2 one-byte bools, 2 name ints and 3 more ints:
		// 114 bytes.
		for( int i=0 ; i<(int)m_Header.m_NoteNum ; i++ ){
			stNoteData l_Data = new stNoteData();

			// ノーツのタイプ
			l_Data.m_Type = System.BitConverter.ToInt32( a_Data , l_Offset );
			l_Offset += sizeof( int );

			l_Data.m_FlickVec = System.BitConverter.ToInt32( a_Data , l_Offset );
			l_Offset += sizeof( int );

			// ジャスト判定開始タイミング
			l_Data.m_StartJustFrame = System.BitConverter.ToInt32( a_Data , l_Offset );
			l_Offset += sizeof( int );
			
			// ジャストの終了
			l_Data.m_EndJustFrame = System.BitConverter.ToInt32( a_Data , l_Offset );
			l_Offset += sizeof( int );
			
			// 同時押しを含めた押すタイミング
			l_Data.m_PressFrameList = new int[2,4];
			for( int j=0 ; j<l_Data.m_PressFrameList.GetLength(0) ; j++ ){
				for( int k=0 ; k<l_Data.m_PressFrameList.GetLength(1) ; k++ ){
					l_Data.m_PressFrameList[j,k] = System.BitConverter.ToInt32( a_Data , l_Offset );
					l_Offset += sizeof( int );
				}
			}

			// 同時押しを含めた離すタイミング
			l_Data.m_ReleaseFrameList = new int[2,4];
			for( int j=0 ; j<l_Data.m_ReleaseFrameList.GetLength(0) ; j++ ){
				for( int k=0 ; k<l_Data.m_ReleaseFrameList.GetLength(1) ; k++ ){
					l_Data.m_ReleaseFrameList[j,k] = System.BitConverter.ToInt32( a_Data , l_Offset );
					l_Offset += sizeof( int );
				}
			}

			// 何か値
			l_Data.m_Value = new int[3];
			for( int j=0 ; j<3 ; j++ ){
				l_Data.m_Value[j] = System.BitConverter.ToInt32( a_Data , l_Offset );
				l_Offset += sizeof( int );
			}

			// イベントフラグ(固定の2個)
			l_Data.m_EventFlag = new bool[2];
			for( int j=0 ; j<2 ; j++ ){
				// sizeof(bool) is 1, and BitConverter reads any non-zero byte as true.
				l_Data.m_EventFlag[j] = System.BitConverter.ToBoolean( a_Data , l_Offset );
				l_Offset += sizeof( bool );
			}

			// ノーツ名
			int l_NameOffset 	= System.BitConverter.ToInt32( a_Data , l_Offset );
			l_Offset += sizeof( int );
			int l_NameSize		= System.BitConverter.ToInt32( a_Data , l_Offset );
			l_Offset += sizeof( int );
			l_Data.m_Name = GetName( a_Data , l_NameOffset , l_NameSize );

			l_Data.m_GroupID = System.BitConverter.ToInt32( a_Data , l_Offset );
			l_Offset += sizeof( int );

			l_Data.m_PatternID = System.BitConverter.ToInt32( a_Data , l_Offset );
			l_Offset += sizeof( int );
		
			l_Data.m_SetEndID = System.BitConverter.ToInt32( a_Data , l_Offset );
			l_Offset += sizeof( int );
	
			m_Note.Add( l_Data );
		}

		// スライド情報
		m_Slide = new List<stSlideData>();
		// Slides start where the last note ended; with 3 notes that is byte 20 + 3 × 114 = 362,
		// and each slide takes 16 bytes.
		for( int i=0 ; i<m_Header.m_SlideNum ; i++ ){
			stSlideData l_Data = new stSlideData();

			// 親ノーツのIndex
			l_Data.m_ParentIndex = System.BitConverter.ToInt32( a_Data , l_Offset );
			l_Offset += sizeof( int );

			// ノーツ名
			int l_NameOffset 	= System.BitConverter.ToInt32( a_Data , l_Offset );
			l_Offset += sizeof( int );
			int l_NameSize		= System.BitConverter.ToInt32( a_Data , l_Offset );
			l_Offset += sizeof( int );
			l_Data.m_Name = GetName( a_Data , l_NameOffset , l_NameSize );

			// ジャストフレーム
			l_Data.m_JustFrame = System.BitConverter.ToInt32( a_Data , l_Offset );
			l_Offset += sizeof( int );
	
			m_Slide.Add( l_Data );
		}
	}

	public string GetName( byte[] a_Data , int a_Offset , int a_Size )
	{
		string l_Name;

		// 名前情報取得
		int l_DataTop = m_Header.m_NameTopOffset + a_Offset;
		// Decodes a_Size bytes as UTF-8 starting at the name area plus a_Offset; for example, a
		// name area at 500 and an offset of 12 read from byte 512.
		l_Name = System.Text.Encoding.GetEncoding("utf-8").GetString( a_Data , l_DataTop , a_Size );

		return l_Name;
	}
}
