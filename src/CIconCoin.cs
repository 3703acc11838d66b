/**
 * @file	CIconCoin.cs
 * @brief	RトlㄧΑR　计C腹
 * @version 1.0
 */
using UnityEngine;

/// <summary>
/// Coin icon with a fixed base sprite from atlas 104, an icon sprite from the reward data, and a
/// count shown only for two or more.
/// </summary>
public class CIconCoin : CIconBase
{
	[SerializeField]
	private UILabel	m_MultiplyLabel = null;
	[SerializeField]
	private UILabel	m_NumLabel = null;

	//=========================================================================================
	/**
	 * @brief	iC腹
	 */
	public void Create( stCreateIconData a_Data )
	{
		m_BaseData.m_AtlasID = 104;
		m_BaseData.m_SpriteName = "tex_11gr_item_02";
		m_IconData.m_AtlasID = a_Data.resource_id;
		m_IconData.m_SpriteName = a_Data.sprite_name;

		// A count of 0 or 1 hides both the multiply label and the number; for higher counts only
		// the number text is set, and the sign comes from its own label.
		if( a_Data.num >= 2 )
		{
			m_NumLabel.text = a_Data.num.ToString();
		}
		else
		{
			m_MultiplyLabel.gameObject.SetActive( false );
			m_NumLabel.gameObject.SetActive( false );
		}

		Start();
	}
}
