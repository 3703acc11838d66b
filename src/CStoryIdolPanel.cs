/*
 * Idol story button. After the base tap handling, it passes its label text to the owning
 * CStoryIdol as the selected panel.
 */
using UnityEngine;
using System.Collections;                       //IEnumerator,IEnumeratorで使用 

//*****************************************************************
// Buttonクラス - アイドルストーリー
//*****************************************************************
public class CStoryIdolPanel : CStoryPanelBase
{
	public CStoryIdol m_StoryIdol = null;

	//*****************************************************************
	//ボタンを選択したとき
	//*****************************************************************
	public override void ButtonTap()
	{
		base.ButtonTap();
		m_StoryIdol.SetSelectedPanel( m_LabelObj.text );
	}
}
