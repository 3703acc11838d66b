/*
 * Idol story view built on CStorySortBase. It only sets the idol category before the base list
 * setup and its own in-animation name before the base In, leaving everything else to the base
 * class.
 */
using UnityEngine;
using System.Collections;						//IEnumerator,IEnumeratorで使用 
using System.Collections.Generic;

//*****************************************************************
// Viewクラス - アイドルストーリー
//*****************************************************************
public class CStoryIdol : CStorySortBase
{
	//*****************************************************************
	// リストを作る
	//*****************************************************************
	protected override void SetupList()
	{
		m_iCategory = ( int )eSTORY_MAIN_CATEGORY.eIDOL;
		base.SetupList();
	}

	//*****************************************************************
	// 親からの呼び出し
	//*****************************************************************
	public override void In()
	{
		m_sInAnimName = "StoryIdolStoryIn";
		base.In();
	}
}
