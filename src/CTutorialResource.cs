/*
 * Holds the tutorial table parsed from JSON: an array of entries, each with its ID, scene, atlas,
 * title and page textures. GetTutorialData returns the first entry whose SceneID matches, or null
 * when none does.
 */
using UnityEngine;

/// <summary>
/// リソースを管理（Json用）
/// </summary>
public class CTutorialResource
{
	public CTutorialData[] tutorial_data;

	// チュートリアルテーブル
	public CTutorialData GetTutorialData(int a_SceneID)
	{
		for(int ii = 0 ; ii < tutorial_data.Length ; ii++)
		{
			if(tutorial_data[ii].SceneID == a_SceneID)
			{
				return tutorial_data[ii];
			}
		}
		return null;
	}
	
	
	// チュートリアルテクスチャー
	public class CTutorialTexture
	{
		public int		ID;			// チュートリアルＩＤ
		public string	Name;		// テクスチャー名
	}

	// チュートリアルのデータ
	public class CTutorialData
	{
		public int		ID;			// チュートリアルＩＤ
		public int		SceneID;	// シーンID
		public int		AtlasID;	// アトラスＩＤ
		public string 	Title;		// タイトル

		public CTutorialResource.CTutorialTexture[] Texture;	// チュートリアルテクスチャー配列
	}
}
