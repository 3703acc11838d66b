/*
 * Title-list button for the event stories. After the base tap handling, its label text becomes the
 * selected title, and a non-empty one makes CStoryEvent open that title's episode list.
 */
using UnityEngine;
using System.Collections;                       //IEnumerator,IEnumeratorで使用 

//*****************************************************************
// Buttonクラス - Storyイベント
//*****************************************************************
public class CStoryEventTitlePanel : CStoryPanelBase
{
	public CStoryEvent m_StoryEvent = null;

	//*****************************************************************
	//ボタンを選択したとき
	//*****************************************************************
	public override void ButtonTap()
	{
		base.ButtonTap();
		m_StoryEvent.SetSelectedTitlePanel( m_LabelObj.text );
	}
}
