/**
 * @file	CIconItem.cs
 * @brief	RトlㄧΑR积姐C腹
 * @version 1.0
 */
using UnityEngine;

/// <summary>
/// Item icon on a fixed base sprite from atlas 104, with the icon sprite taken from resource_id and
/// sprite_name.
/// </summary>
public class CIconItem : CIconBase
{
	[SerializeField]
	private UILabel	m_NumLabel = null;

	//=========================================================================================
	/**
	 * @brief	i姐C腹
	 */
	public void Create( stCreateIconData a_Data )
	{
		m_BaseData.m_AtlasID = 104;
		m_BaseData.m_SpriteName = "tex_11gr_item_03";
		m_IconData.m_AtlasID = a_Data.resource_id;
		m_IconData.m_SpriteName = a_Data.sprite_name;

		// A count of 7 shows ×7, while 0 or 1 hides the label.
		if( a_Data.num >= 2 )
		{
			m_NumLabel.text = "×" + a_Data.num.ToString();
		}
		else
		{
			m_NumLabel.gameObject.SetActive( false );
		}

		Start();
	}
}
