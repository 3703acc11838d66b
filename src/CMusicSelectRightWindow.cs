/*
 * Fills a side panel with one costume set's details: its name, the name and genre icon of four
 * worn pieces, the summed dance, vocal, rhythm and influence values, and its skill names.
 * SetParameter does all of it in one pass. It reads the set, each piece and the totals from the
 * shared CParamManager costume data, so it can be called again whenever another set index is
 * chosen.
 */
using UnityEngine;

using System.Collections.Generic;

public class CMusicSelectRightWindow : MonoBehaviour
{
	[SerializeField] private UILabel m_CostumeSetName;
	[SerializeField] private UILabel m_TopsName;
	[SerializeField] private UILabel m_BottomsName;
	[SerializeField] private UILabel m_Acce1Name;
	[SerializeField] private UILabel m_Acce2Name;

	[SerializeField] private UISprite m_TopsGenre;
	[SerializeField] private UISprite m_BottomsGenre;
	[SerializeField] private UISprite m_Acce1Genre;
	[SerializeField] private UISprite m_Acce2Genre;
	
	[SerializeField] private UILabel m_DanceValue;
	[SerializeField] private UILabel m_SongValue;
	[SerializeField] private UILabel m_RhythumValue;
	[SerializeField] private UILabel m_InfluenceValue;

	[SerializeField] private UILabel[] m_SkillName;

	public void SetParameter(int a_CosSetIndex)
	{
		CAsWearSet cos_set = CMonoSingleton<CParamManager>.Instance.m_CostumeParam.GetCostumeSetParameter(a_CosSetIndex);
		m_CostumeSetName.text = cos_set.name;
		string[] cos_name = new string[cos_set.usr_wear_id_list.Length];
		int[] cos_gene = new int[cos_set.usr_wear_id_list.Length];

		// Element 0 of usr_wear_id_list is skipped, and element i fills slot i-1, so a list of
		// five ids puts ids 1 to 4 into slots 0 to 3 for tops, bottoms and the two accessories.
		for(int i = 1; i< cos_set.usr_wear_id_list.Length; ++i)
		{
			CAsWear cos =  CMonoSingleton<CParamManager>.Instance.m_CostumeParam.GetCostumeParameter(cos_set.usr_wear_id_list[i]);
			// An id with no costume data shows CDefine.kCOSTUME_NONE and genre 0.
			if(null == cos)
			{
				cos_name[i-1] = CDefine.kCOSTUME_NONE;
				cos_gene[i-1] = 0;
			}
			else
			{
				cos_name[i-1] = CMonoSingleton<CParamManager>.Instance.m_CostumeParam.GetCostumeName(cos.mst_wear_id);
				CMstWear.CMstWearData work = CMonoSingleton<CParamManager>.Instance.m_CostumeParam.GetMstWear(cos.mst_wear_id);
				cos_gene[i-1] = work.mst_genre_id;
			}
		}

		m_TopsName.text = cos_name[0];
		m_BottomsName.text = cos_name[1];
		m_Acce1Name.text = cos_name[2];
		m_Acce2Name.text = cos_name[3];

		// The genre id is appended to the sprite prefix, so genre 2 selects "tex_03mana_att02" and
		// an empty slot selects "tex_03mana_att00".
		m_TopsGenre.spriteName = "tex_03mana_att0" + cos_gene[0];
		m_BottomsGenre.spriteName = "tex_03mana_att0" + cos_gene[1];
		m_Acce1Genre.spriteName = "tex_03mana_att0" + cos_gene[2];
		m_Acce2Genre.spriteName = "tex_03mana_att0" + cos_gene[3];

		int dance = CMonoSingleton<CParamManager>.Instance.m_CostumeParam.GetCosSetSumParam(cos_set, CIdolParam.eSTATUS_PARAM.eDANCE);
		m_DanceValue.text = dance.ToString();
		int song = CMonoSingleton<CParamManager>.Instance.m_CostumeParam.GetCosSetSumParam(cos_set, CIdolParam.eSTATUS_PARAM.eVOCAL);
		m_SongValue.text = song.ToString();
		int rhythum = CMonoSingleton<CParamManager>.Instance.m_CostumeParam.GetCosSetSumParam(cos_set, CIdolParam.eSTATUS_PARAM.eRHYTHUM);
		m_RhythumValue.text = rhythum.ToString();
		int infruence = CMonoSingleton<CParamManager>.Instance.m_CostumeParam.GetCosSetSumParam(cos_set, CIdolParam.eSTATUS_PARAM.eINFLUENCE);
		m_InfluenceValue.text = infruence.ToString();

		List<string> skills = CMonoSingleton<CParamManager>.Instance.m_CostumeParam.GetSkillNameSet(cos_set.num);

		// All skill labels are blanked first, so labels beyond this set's skill count do not keep
		// text from a set shown earlier.
		for(int i = 0; i < m_SkillName.Length; ++i)
		{
			m_SkillName[i].text = string.Empty;
		}

		for(int j = 0; j < skills.Count; ++j)
		{
			m_SkillName[j].text = skills[j];
		}
	}

}
