/*
 * Fills the list view by cloning its "Item" child ten times under its "UIGrid" child, then laying
 * the grid out.
 */
using System;
using UnityEngine;

public class CStoryListView : CMonoSingleton<CStoryListView>
{
	// Use this for initialization
	void Start ()
	{
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}
	
	public void SetViewData(int a_iCharacterID, ushort a_iClassID, ushort a_iStoryType)
	{
		GameObject pObj = this.gameObject;
		GameObject pItemObj = pObj.FindDeep("Item", false);
		GameObject pUIGridObj = pObj.FindDeep("UIGrid", false);
		UIGrid pGrid = pUIGridObj.GetComponent<UIGrid>();
		
		int num = 10;
		for(int i = 0; i < num; i++)
		{
			// アイテムの生成
			GameObject pTargetObj = UnityEngine.Object.Instantiate(pItemObj) as GameObject;
			// Clones are reparented to the grid at unit scale so that Reposition places them.
			pTargetObj.transform.parent = pGrid.gameObject.transform;
			pTargetObj.transform.localScale = new Vector3(1, 1, 1);
		}
		
		pGrid.Reposition();
	}
}
