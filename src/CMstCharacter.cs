/*
 * Holds character master rows: name, base and property values for the four stats, class, skill,
 * five worn item IDs, constellation and release flag.
 */
using UnityEngine;

public class CMstCharacter
{
	public class CMstCharacterData
	{
		public int id;
		public string last_name;
		public string first_name;
		public int mst_2d_assetbundle_id;
		public int vocal;
		public int rhythm;
		public int dance;
		public int influence;
		public int vocal_property;
		public int rhythm_property;
		public int dance_property;
		public int influence_property;
		public int fan_num;
		public int mst_class_id;
		public int mst_skill_id;
		public int skill_level;
		public int skill_exp;
		public int mst_wear_id_upper;
		public int mst_wear_id_lower;
		public int mst_wear_id_head;
		public int mst_wear_id_acce1;
		public int mst_wear_id_acce2;
		public int mst_constellation_id;
		public int release_flag;
		public string cv;
		public string catch_copy;
	}

	/// <summary>
	/// Null until assigned; this class provides no lookup over it.
	/// </summary>
	public CMstCharacterData[] mst_character = null;
}
