/*
 * Episode-list button for the event stories. After the base tap handling, it passes its label text
 * to CStoryEvent, which only records it as the selected story.
 */
using UnityEngine;
using System.Collections;                       //IEnumerator,IEnumeratorで使用 

//*****************************************************************
// Buttonクラス - Storyイベント
//*****************************************************************
public class CStoryEventStoryPanel : CStoryPanelBase
{
	public CStoryEvent m_StoryEvent = null;

	//*****************************************************************
	//ボタンを選択したとき
	//*****************************************************************
	public override void ButtonTap()
	{
		base.ButtonTap();
		m_StoryEvent.SetSelectedStoryPanel( m_LabelObj.text );
	}
}
