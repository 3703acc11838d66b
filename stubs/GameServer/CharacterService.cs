// Stand-in for the game server's CharacterService: the idols the player owns, built from mst_character.json with their first wears.
using System.Collections.Generic;

namespace GameServer
{
	public static class CharacterService
	{
		/// <summary>Wear sets an idol's closet holds.</summary>
		public const int kClosetMax = 5;
		/// <summary>Wear sets an idol has, each made of her first wears; she wears the first.</summary>
		public const int kWearSetCount = 3;

		/// <summary>(session) → CAsGetCharacterExistenceFlag: flag 1 when the player owns an idol (the client then ends its first-start handling).</summary>
		[Target("CharacterService.getCharacterExistenceFlag")]
		static CAsResult getCharacterExistenceFlag(Call c)
		{
			return c.Ok(new CAsGetCharacterExistenceFlag { flag = c.m_Player.m_Characters.Count > 0 ? 1 : 0 });
		}

		/// <summary>(session) → object[] of CAsGetMyCharacter: the player's idols (copies), with the stamina regained until now.</summary>
		[Target("CharacterService.getMyCharacter")]
		static CAsResult getMyCharacter(Call c)
		{
			List<object> list = new List<object>();
			foreach (CAsGetMyCharacter chara in c.m_Player.m_Characters)
			{
				CharacterStaminaService.Regain(c.m_Player, chara);
				list.Add(Server.Copy(chara));
			}
			return c.Ok(list.ToArray());
		}

		/// <summary>(session, usr_character_id, wear set number): the idol wears that set of hers from now on (10001 when she or the set is not the player's).</summary>
		[Target("CharacterService.setMainWearSet")]
		static CAsResult setMainWearSet(Call c)
		{
			CAsGetMyCharacter idol = c.m_Player.m_Characters.Find(ch => ch.usr_character_id == c.Str(1));
			int num = c.Int(2);
			if (idol == null || !c.m_Player.m_WearSets.Exists(s => s.num == num && s.usr_character_id == idol.usr_character_id)) return c.Fail(StatusCodes.kStatusNoData, "衣装セットがありません。");
			idol.wear_set_num = num;
			return c.Ok(null);
		}

		/// <summary>The idol of mst_character.json's row joins the player at level 1 with full stamina, wearing her first wears
		/// (head, upper, lower, accessories) in the first of her kWearSetCount new wear sets; the first idol becomes the main one. Null for an unknown ID.</summary>
		public static CAsGetMyCharacter AddCharacter(PlayerState p, int mstCharacterId)
		{
			CMstCharacter.CMstCharacterData mst = null;
			foreach (CMstCharacter.CMstCharacterData row in MasterData.Table<CMstCharacter>("mst_character").mst_character)
				if (row.id == mstCharacterId) mst = row;
			if (mst == null) return null;
			CMstCharacterExperience.CMstCharacterExperienceData[] levels = MasterData.Table<CMstCharacterExperience>("mst_character_experience").mst_character_experience;
			string id = (++p.m_LastCharacterId).ToString();
			int[] first = { mst.mst_wear_id_head, mst.mst_wear_id_upper, mst.mst_wear_id_lower, mst.mst_wear_id_acce1, mst.mst_wear_id_acce2 };
			string[] wears = new string[first.Length];
			for (int i = 0; i < first.Length; i++)
			{
				CAsWear wear = first[i] == 0 ? null : WearService.AddWear(p, first[i], 1, id);
				wears[i] = wear == null ? string.Empty : wear.usr_wear_id;
			}
			CAsWearSet set = WearService.AddWearSet(p, id, wears);
			for (int i = 1; i < kWearSetCount; i++) WearService.AddWearSet(p, id, (string[])wears.Clone());
			CAsGetMyCharacter chara = new CAsGetMyCharacter
			{
				usr_character_id = id,
				mst_character_id = mst.id,
				last_name = mst.last_name,
				first_name = mst.first_name,
				mst_2d_assetbundle_id = mst.mst_2d_assetbundle_id,
				level = levels[0].level,
				next_level_experience = levels.Length > 1 ? levels[1].experience : 0,
				stamina = levels[0].max_stamina,
				max_stamina = levels[0].max_stamina,
				usr_character_skill_id = id,
				skill_level = mst.skill_level,
				vocal = mst.vocal,
				rhythm = mst.rhythm,
				dance = mst.dance,
				influence = mst.influence,
				fan_num = mst.fan_num,
				max_closet = kClosetMax,
				mst_class_id = mst.mst_class_id,
				open_mst_class_id = mst.mst_class_id,
				wear_set_num = set.num,
				skill_list = new[] { new CAsCharacterSkill { usr_character_skill_id = id, mst_skill_id = mst.mst_skill_id, level = mst.skill_level } },
			};
			p.m_Characters.Add(chara);
			if (string.IsNullOrEmpty(p.m_Status.usr_character_id_main)) p.m_Status.usr_character_id_main = id;
			return chara;
		}
	}
}
