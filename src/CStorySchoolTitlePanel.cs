/*
 * Title button of the school stories. After the base tap handling, its label text becomes the
 * selected title, so a non-empty label makes CStorySchool open that title's episode list for the
 * chosen class.
 */
using UnityEngine;
using System.Collections;                       //IEnumerator,IEnumeratorで使用 

//*****************************************************************
// Buttonクラス - 学校ストーリー
//*****************************************************************
public class CStorySchoolTitlePanel : CStoryPanelBase
{
	public CStorySchool m_StorySchool = null;
	//*****************************************************************
	//ボタンを選択したとき
	//*****************************************************************
	public override void ButtonTap()
	{
		// タイトルからの選択を設定
		base.ButtonTap();
		m_StorySchool.SetSelectedTitlePanel( m_LabelObj.text );
	}
}
