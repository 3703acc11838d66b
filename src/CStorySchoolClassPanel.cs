/*
 * Class button of the school story grid. After the base tap handling, it passes its m_iCategory to
 * CStorySchool, which stores it as the selected class and opens the next level.
 */
using UnityEngine;
using System.Collections;                       //IEnumerator,IEnumeratorで使用 

//*****************************************************************
// Buttonクラス - 学校ストーリー
//*****************************************************************
public class CStorySchoolClassPanel : CStoryPanelBase
{
	public CStorySchool m_StorySchool = null;

	//*****************************************************************
	//ボタンを選択したとき
	//*****************************************************************
	public override void ButtonTap()
	{
		// クラスからの選択を設定
		base.ButtonTap();
		m_StorySchool.SetSelectedClassPanel( m_iCategory );
	}
}
