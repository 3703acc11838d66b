/*
 * Episode button of the school stories. After the base tap handling, its label text is stored in
 * CStorySchool as the selected episode without changing panels.
 */
using UnityEngine;
using System.Collections;                       //IEnumerator,IEnumeratorで使用 

//*****************************************************************
// Buttonクラス - 学校ストーリー
//*****************************************************************
public class CStorySchoolStoryPanel : CStoryPanelBase
{
	public CStorySchool m_StorySchool = null;
	//*****************************************************************
	//ボタンを選択したとき
	//*****************************************************************
	public override void ButtonTap()
	{
		// ストーリーからの選択を設定
		base.ButtonTap();
		m_StorySchool.SetSelectedStoryPanel( m_LabelObj.text );
	}
}
