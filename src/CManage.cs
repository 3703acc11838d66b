/*
 * A window for the item screen that adds nothing to CWindowBase.
 */
using UnityEngine;


// アイテム画面

public class CManage : CWindowBase
{
	public CManage()
	{
	}
}
