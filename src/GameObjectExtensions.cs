/*
 * Searches and changes a GameObject hierarchy through GetComponentsInChildren, which returns the
 * object itself first. Each method skips self, so results hold descendants only.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// GameObject の拡張。階層を深く辿る検索、子の一覧、レイヤー設定。
/// </summary>
public static class GameObjectExtensions
{
	/// <summary>
	/// 子孫から名前の一致する最初のオブジェクトを探す。見つからなければ直下を名前で引く。
	/// </summary>
	public static GameObject FindDeep( this GameObject self, string a_Name, bool a_bIncludeInactive = false )
	{
		// Inactive descendants are found only when a_bIncludeInactive is set. The transform.Find
		// fallback below still reaches an inactive direct child or a slash-separated path.
		foreach( Transform child in self.GetComponentsInChildren<Transform>( a_bIncludeInactive ) )
		{
			if( child != self.transform && child.name == a_Name )
			{
				return child.gameObject;
			}
		}
		Transform direct = self.transform.Find( a_Name );
		return direct == null ? null : direct.gameObject;
	}

	/// <summary>
	/// 子孫のオブジェクトを全て返す（自分は含まない）。
	/// </summary>
	public static List<GameObject> GetChildren( this GameObject self, bool a_bIncludeInactive )
	{
		List<GameObject> list = new List<GameObject>();
		foreach( Transform child in self.GetComponentsInChildren<Transform>( a_bIncludeInactive ) )
		{
			if( child != self.transform )
			{
				list.Add( child.gameObject );
			}
		}
		return list;
	}

	/// <summary>
	/// レイヤーを設定する。a_bChildren なら子孫にも設定する。
	/// </summary>
	public static void SetLayer( this GameObject self, int a_iLayer, bool a_bChildren = false )
	{
		self.layer = a_iLayer;
		if( a_bChildren )
		{
			// GetChildren is called with true so that inactive descendants get the layer too.
			foreach( GameObject child in self.GetChildren( true ) )
			{
				child.layer = a_iLayer;
			}
		}
	}
}
