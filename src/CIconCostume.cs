/**
 * @file	CIconCostume.cs
 * @brief	RトlㄧΑR害施jC腹
 * @version 1.0
 */
using UnityEngine;

/// <summary>
/// Costume icon whose base sprite varies with wear rarity, with the genre and color sprites set
/// from the wear data and the color master.
/// </summary>
public class CIconCostume : CIconBase
{
	[SerializeField]
	private UISprite	m_ColorSpr = null;
	[SerializeField]
	private UISprite	m_GenreSpr = null;
	[SerializeField]
	private UILabel		m_NumLabel = null;
	[SerializeField]
	private string m_IconTexBaseName = "tex_03mana_01cosbtnrare_0";
	
	//============================================================================
	/**
	 * @brief	i害施jC腹
	 *
	 * @param	a_Data	: ]q计
	 */
	public void Create( stCreateIconData a_Data )
	{
		m_BaseData.m_AtlasID = 105;
		// Appends the rarity ID to the base name, so rarity 3 gives m_IconTexBaseName followed by
		// 3.
		m_BaseData.m_SpriteName = m_IconTexBaseName + a_Data.mst_wear_data.mst_wear_rarity_id.ToString();
		m_IconData.m_AtlasID = a_Data.resource_id;
		m_IconData.m_SpriteName = a_Data.sprite_name;

		m_GenreSpr.spriteName = "tex_03mana_attS0" + a_Data.mst_wear_data.mst_genre_id.ToString();	//Data更wGP
		// Tints the color sprite with the color the color master returns for mst_wear_color_id.
		Color color = CMonoSingleton<CTableManager>.Instance.m_MstColor.GetColor(a_Data.mst_wear_color_id);
		m_ColorSpr.color = color;

		if( a_Data.num >= 2 )
		{
			// A count of 5 shows ×5; counts under 2 hide the label.
			m_NumLabel.text = "×" + a_Data.num.ToString();
		}
		else
		{
			m_NumLabel.gameObject.SetActive( false );
		}

		// Restarts the load steps now that both atlas IDs and sprite names are set.
		Start();
	}
}
