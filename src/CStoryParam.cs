//--------------------------------------------------
//
// CStoryParam.cs
// ストーリーパラメータークラス
// 
//--------------------------------------------------

using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Holds the prologue, the story list and the chosen story's master ID, and filters the story list
/// by several optional fields.
/// </summary>
public class CStoryParam
{
	private List<CAsStory>		m_StoryParam		= new List<CAsStory>();
	private CAsPrologue			m_Prologue			= new CAsPrologue();

	/// <summary>
	/// -1 means that no story has been chosen yet.
	/// </summary>
	public int m_SelectedStoryMstID = -1;

	public void DummyInit()
	{
	}

	public void SetPrologueParam( CAsPrologue a_Param )
	{
		m_Prologue = a_Param;
	}

	public CAsPrologue GetPrologueParam()
	{
		return m_Prologue;
	}

	/// <summary>
	/// Replaces the whole list. The foreach casts each element to CAsStory, so an element of
	/// another type throws InvalidCastException partway through and leaves the stories added up to
	/// that point.
	/// </summary>
	public void SetStoryParam(object[] a_ParamArray)
	{
		m_StoryParam.Clear();

		foreach (CAsStory story in a_ParamArray)
		{
			m_StoryParam.Add(story);
		}
	}

	public CAsStory GetAsStoryFromMstID(int a_mstID)
	{
		CAsStory story = null;

		// Returns the first story with this master ID, or null when there is none.
		foreach( CAsStory testStory in m_StoryParam )
		{
			if (testStory.mst_story_id == a_mstID)
			{
				story = testStory;
				break;
			}
		}

		return story;
	}

	/// <summary>
	/// An argument left at its default, 0 or an empty string, turns off that filter. All the other
	/// arguments must match exactly at the same time. Example: (2, 0, "", "", 5) keeps the category
	/// 2 stories of character 5, in list order. A call with no arguments returns every story.
	/// </summary>
	public List<CAsStory> GetAsStoryArray(int a_iCategory = 0, int a_iClass = 0, string a_sTitle = "", string a_sStory = "", int a_iCharaID = 0 )
	{
		List<CAsStory>	retParam = new List<CAsStory>();

		for (int i = 0; i < m_StoryParam.Count; i++)
		{
			CAsStory pCAsStory = m_StoryParam[i] as CAsStory;

			bool	bCategory = true;
			bool	bClass = true;
			bool	bTitle = true;
			bool	bStory = true;
			bool	bCharaID = true;


			if( a_iCategory != 0 )
			{
				bCategory = ( pCAsStory.mst_story_category_id == a_iCategory );
			}
			if (a_iClass != 0)
			{
				bClass = (pCAsStory.mst_class_id == a_iClass);
			}
			if( string.IsNullOrEmpty( a_sTitle ) == false )
			{
				bTitle = ( pCAsStory.title == a_sTitle );
			}
			if (string.IsNullOrEmpty(a_sStory) == false)
			{
				bStory = (pCAsStory.subtitle == a_sStory);
			}
			if (a_iCharaID != 0)
			{
				bCharaID = (pCAsStory.mst_character_id == a_iCharaID);
			}

			if( bCategory && bClass && bTitle && bStory && bCharaID )
			{
				retParam.Add( pCAsStory );
			}
		}
		return retParam;
	}
}
