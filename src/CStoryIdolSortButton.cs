/*
 * Sort button of the idol story view. Its tap runs the base handling and then asks CStoryIdol for
 * the sort list popup.
 */
using UnityEngine;
using System.Collections;                       //IEnumerator,IEnumeratorで使用 

//*****************************************************************
// Buttonクラス - アイドルストーリー
//*****************************************************************
public class CStoryIdolSortButton : CStoryPanelBase
{
	public CStoryIdol m_StoryIdol = null;

	//*****************************************************************
	//ボタンを選択したとき
	//*****************************************************************
	public override void ButtonTap()
	{
		base.ButtonTap();
		m_StoryIdol.CallPopupSortList();
	}
}
