/*
 * Helpers for story list screens: one clears child objects, one fills a template row and clones it
 * into a grid, and one searches a grid for a UILabel showing a given title.
 */
using System;
using UnityEngine;

public class CStoryBase : MonoBehaviour
{
	[Serializable]
	public class CFixedListParam
	{
		public CStoryPanelBase m_Panel;

		public GameObject m_UnreadObj;

		public UILabel m_UnreadLabel;
	}

	/// <summary>
	/// Template objects for one row. SetDynamicListParam writes into the m_Original* parts and then
	/// clones m_OriginalList under m_Grid.
	/// </summary>
	[Serializable]
	public class CDynamicListParam
	{
		public GameObject m_OriginalList;

		public GameObject m_OriginalNewIcon;

		public UILabel m_OriginalChapterLabel;

		public UILabel m_OriginalTitleLabel;

		public UILabel m_OriginalLinesNumLabel;

		public CStoryPanelBase m_OriginalPanel;

		public GameObject m_Parent;

		public GameObject m_ScrollView;

		public GameObject m_Grid;
	}

	public CStoryMain m_StoryMain;

	/// <summary>
	/// Runs backwards and detaches each child first, because Destroy only takes effect at the end
	/// of the frame while detaching removes the child from the hierarchy at once.
	/// </summary>
	protected void DeleteAllChild(Transform a_target)
	{
		for (int i = a_target.childCount - 1; i >= 0; i--)
		{
			Transform child = a_target.GetChild(i);
			child.parent = null;
			UnityEngine.Object.Destroy(child.gameObject);
		}
	}

	/// <summary>
	/// The template keeps the values written last, so each clone copies the template as it is at
	/// that moment. A null chapter name leaves the previous chapter text in place, and a missing
	/// lines label is skipped.
	/// </summary>
	protected void SetDynamicListParam(CStoryBase.CDynamicListParam a_ListParam, int iUnreadNum, string a_ChapterName, string a_TitleName, int a_iCategory, int a_iWordNum = 0)
	{
		// Any nonzero unread count, including a negative one, shows the new icon.
		a_ListParam.m_OriginalNewIcon.SetActive(iUnreadNum != 0);
		if (a_ChapterName != null)
		{
			a_ListParam.m_OriginalChapterLabel.text = a_ChapterName;
		}
		if (a_ListParam.m_OriginalLinesNumLabel != null)
		{
			a_ListParam.m_OriginalLinesNumLabel.text = a_iWordNum.ToString();
		}
		a_ListParam.m_OriginalTitleLabel.text = a_TitleName;
		a_ListParam.m_OriginalPanel.m_iCategory = a_iCategory;
		GameObject gameObject = UnityEngine.Object.Instantiate<GameObject>(a_ListParam.m_OriginalList);
		gameObject.SetActive(true);
		// Parenting keeps the world transform, so local position, scale and rotation are reset
		// afterwards to put the row at the grid origin.
		gameObject.transform.parent = a_ListParam.m_Grid.transform;
		gameObject.transform.localPosition = Vector3.zero;
		gameObject.transform.localScale = Vector3.one;
		gameObject.transform.localRotation = Quaternion.identity;
	}

	protected bool ExistDynamicList(CStoryBase.CDynamicListParam a_ListParam, string a_TitleName)
	{
		return this.ExistDynamicListSub(a_ListParam, a_TitleName, a_ListParam.m_Grid.transform);
	}

	/// <summary>
	/// Depth-first search of every descendant of a_Target for a UILabel whose text equals
	/// a_TitleName. Any label counts, chapter labels included.
	/// </summary>
	protected bool ExistDynamicListSub(CStoryBase.CDynamicListParam a_ListParam, string a_TitleName, Transform a_Target)
	{
		bool result = false;
		foreach (Transform target in a_Target)
		{
			UILabel component = target.gameObject.GetComponent<UILabel>();
			if (component != null && component.text.Equals(a_TitleName))
			{
				result = true;
				break;
			}
			if (!result && this.ExistDynamicListSub(a_ListParam, a_TitleName, target))
			{
				result = true;
				break;
			}
		}
		return result;
	}
}
