/*
 * Category button of the story top menu. After the base tap handling, it stores its m_iCategory in
 * CStoryTop as the selected category; nothing opens here.
 */
using UnityEngine;
using System.Collections;                       //IEnumerator,IEnumeratorで使用 

//*****************************************************************
// Buttonクラス - ストーリッパネル
//*****************************************************************
public class CStoryTopPanel : CStoryPanelBase
{
	public CStoryTop m_StoryTop = null;

	//*****************************************************************
	//ボタンを選択したとき
	//*****************************************************************
	public override void ButtonTap()
	{
		base.ButtonTap();
		m_StoryTop.SetSelectedCategoary( m_iCategory );
	}
}
