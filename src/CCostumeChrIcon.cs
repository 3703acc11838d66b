/*
 * Fills one idol's icon from its CAsGetMyCharacter data: the icon sprite is picked by position in
 * the atlas, the name sprite comes from the same zero-padded index, and a label shows owned versus
 * maximum costumes. SetNow runs from Start and returns without changes while m_IdolParam is unset.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CCostumeChrIcon : MonoBehaviour
{

	[SerializeField] private UISprite m_IconSpr;
	[SerializeField] private UISprite m_NameSpr;
	[SerializeField] private UILabel m_NumLabel;
	
	public CAsGetMyCharacter m_IdolParam;
	
	public int m_iNowCosNum;
	public int m_iMaxCosNum;
	
	// Use this for initialization
	void Start ()
	{
		SetNow();
	}
	
	public void SetNow()
	{
		
		if (m_IdolParam == null)
		{
			return;
		}
		
		// Zero-based index from the master ID: mst_character_id 3 gives 2, used both for the atlas
		// position and the name sprite suffix.
		int Num = m_IdolParam.mst_character_id-1;
		
		m_iNowCosNum = CMonoSingleton<CParamManager>.Instance.m_IdolParam.GetIdolCosNum(m_IdolParam.usr_character_id);
		m_iMaxCosNum = m_IdolParam.max_closet;
		
		// The icon is chosen by its place in the atlas's sprite list, so that list's order decides
		// which icon each character gets.
		List<UISpriteData> Counts = m_IconSpr.atlas.spriteList;
				
		if (Num >= Counts.Count)
		{
			m_IconSpr.enabled = false;
			Debug.LogError ("Charactor Icon ID Over!![" + Num + "]");
		}
		else
		{
			m_IconSpr.spriteName = Counts[Num].name;
		}
		
		
		// D2 pads to two digits, so index 2 gives "02" and the sprite name tex_07common_02_01.
		string sNumber = String.Format("{0:D2}",Num);
		
		m_NameSpr.spriteName = "tex_07common_"+sNumber+"_01";
		
		m_NameSpr.MakePixelPerfect();
		Vector3 Scale = m_NameSpr.transform.localScale;
		Scale.x = 0.75f;
		Scale.y = 0.75f;
		m_NameSpr.transform.localScale = Scale;
		
		m_NumLabel.text = m_iNowCosNum.ToString() + "/" + m_iMaxCosNum.ToString();
		
	}
	
}
