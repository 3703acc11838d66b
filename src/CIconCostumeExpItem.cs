/**
 * @file	CIconCostumeExpItem.cs
 * @brief	RトlㄧΑR害施j梭SみC腹
 * @version 1.0
 */
using UnityEngine;

/// <summary>
/// Uses the same base, icon and genre setup as the costume icon, but has no color sprite.
/// </summary>
public class CIconCostumeExpItem : CIconBase
{
	[SerializeField]
	private UISprite	m_GenreSpr = null;
	[SerializeField]
	private UILabel		m_NumLabel = null;
	[SerializeField]
	private string m_IconTexBaseName = "tex_03mana_01cosbtnrare_0";
	
	//============================================================================
	/**
	 * @brief	i害施j梭SみC腹
	 *
	 * @param	a_Data	: ]q计
	 */
	public void Create( stCreateIconData a_Data )
	{
		m_BaseData.m_AtlasID = 105;

		// Appending the rarity ID to m_IconTexBaseName selects the base sprite, for example the
		// name followed by 2 for rarity 2.
		m_BaseData.m_SpriteName = m_IconTexBaseName + a_Data.mst_wear_data.mst_wear_rarity_id.ToString();
		m_IconData.m_AtlasID = a_Data.resource_id;
		m_IconData.m_SpriteName = a_Data.sprite_name;
		m_GenreSpr.spriteName = "tex_03mana_attS0" + a_Data.mst_wear_data.mst_genre_id.ToString();

		// Counts under 2 hide the label, so a single item shows no number.
		if( a_Data.num >= 2 )
		{
			m_NumLabel.text = "×" + a_Data.num.ToString();
		}
		else
		{
			m_NumLabel.gameObject.SetActive( false );
		}

		// Restarts the load steps with the new atlas IDs.
		Start();
	}
}
