using UnityEngine;

//*****************************************************************
// Buttonクラス - ストーリー画面のパネルの基底
//*****************************************************************
/// <summary>
/// A tappable panel of the story screens. m_iCategory is the panel's value: the category or class
/// of a fixed panel, or the mst_story_id of a list row (written by CStoryBase.SetDynamicListParam);
/// m_LabelObj is the label whose text the row stands for.
/// </summary>
public class CStoryPanelBase : MonoBehaviour
{
	public int m_iCategory = 0;
	public UILabel m_LabelObj = null;

	//*****************************************************************
	//ボタンを選択したとき
	//*****************************************************************
	public virtual void ButtonTap()
	{
		// 選択の記録は派生クラス、選択の処理は CStoryMain が行う
	}

	//*****************************************************************
	//ボタンの有効/無効
	//*****************************************************************
	public void SetButtonActive( bool a_bActive )
	{
		UIButton Button = GetComponent<UIButton>();
		if( Button != null )
		{
			Button.isEnabled = a_bActive;
		}
	}
}
