/*
 * Top story menu that counts stories per main category and remembers which category was chosen.
 * Setup records the given category and, for categories 1 to 4, sets each unread badge. It enables
 * a category button only when that category has stories. CStoryTopPanel taps then overwrite the
 * choice, and Reset clears it to NONE.
 */
using UnityEngine;
using System.Collections;						//IEnumerator,IEnumeratorで使用 
using System;
using System.Collections.Generic;

//*****************************************************************
// Viewクラス - ストーリからスタートする
//*****************************************************************
public class CStoryTop : CStoryBase
{
	/// <summary>
	/// Pairs a badge object with the label that shows its unread count.
	/// </summary>
	[Serializable]
	public struct stUnreadStruct
	{
		public GameObject m_Object;
		public UILabel m_Label;
	}
	[SerializeField]
	stUnreadStruct[] m_SchoolUnread = null;
	public CStoryTopPanel[] m_SchoolPanel = null;

	int m_iSelectCategory = ( int )eSTORY_MAIN_CATEGORY.NONE;

	//*****************************************************************
	// ストーリ数のカウント
	//*****************************************************************
	public void Setup( int a_iSelectedCategory )
	{
		SetSelectedCategoary( a_iSelectedCategory );

		// Index i serves category i + 1, so m_SchoolUnread and m_SchoolPanel need at least four
		// entries. A count of 0 or less hides the badge object, while a positive one only sets its
		// text.
		for( int i = 0; i < 4; i++ )
		{
			int iUnreadNum = m_StoryMain.GetUnreadNum( ( int )i + 1, 0, string.Empty , string.Empty );
			if( iUnreadNum <= 0 )
			{
				m_SchoolUnread[ i ].m_Object.SetActive( false );
			}
			else
			{
				m_SchoolUnread[ i ].m_Label.text = iUnreadNum.ToString();
			}

			//登録コンテンツ数を取得
			List<CAsStory> RetStory = CMonoSingleton< CParamManager >.Instance.m_StoryParam.GetAsStoryArray( i + 1, 0, string.Empty, string.Empty, 0 );
			m_SchoolPanel[ i ].SetButtonActive( RetStory.Count != 0 );
		}
	}

	//*****************************************************************
	//選択されたパネルの逐次処理
	//*****************************************************************
	public void SetSelectedCategoary( int a_iCategory )
	{
		m_iSelectCategory = a_iCategory;
	}

	//*****************************************************************
	//選択されたパネルの情報取得
	//*****************************************************************
	public int GetSelectedCategory()
	{
		return m_iSelectCategory;
	}

	//*****************************************************************
	//最初からやり直し
	//*****************************************************************
	public void Reset()
	{
		m_iSelectCategory = (int)eSTORY_MAIN_CATEGORY.NONE;
	}
}
