// Stand-in for the game server's WearService: the player's wears and wear sets.
using System.Collections.Generic;

namespace GameServer
{
	public static class WearService
	{
		/// <summary>(session) → CAsGetWearList: every wear the player holds and the main idol's wear sets (copies).</summary>
		[Target("WearService.getWearList")]
		static CAsResult getWearList(Call c)
		{
			return c.Ok(WearCostumeService.WearList(c.m_Player));
		}

		/// <summary>A new wear of mst_wear.json's row in the player's closet, at its initial level; null for an unknown ID.</summary>
		public static CAsWear AddWear(PlayerState p, int mstWearId, int colorId, string usrCharacterId)
		{
			CMstWear.CMstWearData mst = null;
			foreach (CMstWear.CMstWearData row in MasterData.Table<CMstWear>("mst_wear").mst_wear)
				if (row.id == mstWearId) mst = row;
			if (mst == null) return null;
			CAsWear wear = new CAsWear
			{
				usr_wear_id = (++p.m_LastWearId).ToString(),
				usr_character_id = usrCharacterId,
				mst_wear_id = mst.id,
				mst_wear_color_id = colorId,
				mst_wear_part_id = mst.mst_wear_part_id,
				mst_wear_rarity_id = mst.mst_wear_rarity_id,
				wear_status = new CAsWearStatus
				{
					level = mst.level_initial,
					skill_level = mst.skill_level,
					vocal_notes = mst.vocal_notes_adjust,
					rhythm_notes = mst.rhythm_notes_adjust,
					dance_notes = mst.dance_notes_adjust,
					influence_notes = mst.influence_notes_adjust,
				},
				skill_level = mst.skill_level,
				max_base_up = mst.max_grade - mst.grade_initial,
				coin = mst.coin,
				stone_crumb = mst.stone_crumb,
			};
			p.m_Wears.Add(wear);
			return wear;
		}

		/// <summary>A new wear set of the player, numbered after the last, holding these wears by slot (CCharacterBase eResourceType order; "" for none).</summary>
		public static CAsWearSet AddWearSet(PlayerState p, string usrCharacterId, string[] usrWearIds)
		{
			int num = ++p.m_LastWearSetNum;
			CAsWearSet set = new CAsWearSet { usr_wear_set_id = num.ToString(), usr_character_id = usrCharacterId, num = num, name = "セット" + num, usr_wear_id_list = usrWearIds };
			p.m_WearSets.Add(set);
			return set;
		}
	}
}
