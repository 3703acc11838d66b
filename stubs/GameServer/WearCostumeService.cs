// Stand-in for the game server's WearService, its costume part: the catalog, wear sets and favourites, locks, sales, synthesis and the move between closets.
using System;
using System.Collections;
using System.Collections.Generic;

namespace GameServer
{
	static class WearCostumeService
	{
		/// <summary>Coins one material costs a synthesis per level of the base wear (CCostumeStrengthening.GetSumMoney).</summary>
		public const int kSynthCoinPerLevel = 100;
		/// <summary>Longest wear set name (the keyboard CCostumeSet opens).</summary>
		public const int kSetNameMax = 18;

		static CMstWear.CMstWearData MstWear(int id) { return Array.Find(MasterData.Table<CMstWear>("mst_wear").mst_wear, w => w.id == id); }

		static CMstConfig.CMstConfigData Config { get { return MasterData.Table<CMstConfig>("mst_config").mst_config; } }

		/// <summary>A parameter sent as an array of IDs (string[] or object[]).</summary>
		static List<string> Ids(Call c, int i)
		{
			List<string> ids = new List<string>();
			if (c.m_Params[i] is IEnumerable list && !(c.m_Params[i] is string)) foreach (object o in list) ids.Add(Convert.ToString(o));
			return ids;
		}

		/// <summary>The main idol's wear sets: the sets the client holds as its own (CCostumeParam's set list).</summary>
		public static CAsWearSet[] MainSets(PlayerState p)
		{
			return p.m_WearSets.FindAll(s => s.usr_character_id == p.m_Status.usr_character_id_main).ToArray();
		}

		/// <summary>What getWearList answers: every wear and the main idol's sets (copies).</summary>
		public static CAsGetWearList WearList(PlayerState p)
		{
			return new CAsGetWearList { wear_list = Server.Copy(p.m_Wears).ToArray(), wear_set_list = Server.Copy(MainSets(p)) };
		}

		/// <summary>One wear of mst_wear.json as the catalog tells it: its models by idol and colour (by class), thumbnails by class,
		/// reactions by idol (value by emotion), skill name, and what the player has of it (owning idols, colours, possess_flag).</summary>
		public static CAsMstWear Catalog(PlayerState p, int mstWearId)
		{
			CMstWear.CMstWearData m = MstWear(mstWearId);
			if (m == null) return null;
			CAsMstWear wear = new CAsMstWear
			{
				mst_wear_id = m.id, catalog_no = m.catalog_no, name = m.name, read_name = m.read_name, mst_wear_part_id = m.mst_wear_part_id,
				accessory_mst_wear_part_id_bits = m.accessory_mst_wear_part_id_bits, description = m.description, mst_wear_rarity_id = m.mst_wear_rarity_id,
				mst_skill_id = m.mst_skill_id, mst_genre_id = m.mst_genre_id, vocal_notes_adjust = m.vocal_notes_adjust, rhythm_notes_adjust = m.rhythm_notes_adjust,
				dance_notes_adjust = m.dance_notes_adjust, influence_notes_adjust = m.influence_notes_adjust, skill_level = m.skill_level, experience = m.experience,
			};
			CMstSkill.CMstSkillData skill = Array.Find(MasterData.Table<CMstSkill>("mst_skill").mst_skill, s => s.id == m.mst_skill_id);
			wear.skill_name = skill == null ? null : skill.name;

			// モデル: キャラ → カラー → クラス順のリソース
			CMstWearResource.CMstWearResourceData[] rows = Array.FindAll(MasterData.Table<CMstWearResource>("mst_wear_resource").mst_wear_resource, r => r.mst_wear_id == m.id);
			List<int> charas = new List<int>(), colors = new List<int>();
			foreach (var r in rows)
			{
				if (!charas.Contains(r.mst_character_id)) charas.Add(r.mst_character_id);
				if (!colors.Contains(r.mst_wear_color_id)) colors.Add(r.mst_wear_color_id);
			}
			wear.wear_resource_list = charas.ConvertAll(ch => new CAsMstWearResource
			{
				mst_character_id = ch,
				wear_color_resource = colors.ConvertAll(col =>
				{
					List<CMstWearResource.CMstWearResourceData> byClass = new List<CMstWearResource.CMstWearResourceData>(Array.FindAll(rows, r => r.mst_character_id == ch && r.mst_wear_color_id == col));
					byClass.Sort((a, b) => a.mst_class_id - b.mst_class_id);
					return new CAsMstWearColorResource { mst_wear_color_id = col, resource_id = byClass.ConvertAll(r => r.resource_id).ToArray() };
				}).ToArray(),
			}).ToArray();

			List<CMstWearThumbnail.CMstWearThumbnailData> thumbs = new List<CMstWearThumbnail.CMstWearThumbnailData>(Array.FindAll(MasterData.Table<CMstWearThumbnail>("mst_wear_thumbnail").mst_wear_thumbnail, t => t.mst_wear_id == m.id));
			thumbs.Sort((a, b) => a.mst_class_id - b.mst_class_id);
			wear.icon = thumbs.ConvertAll(t => new CAsWearIcon { resource_id = t.resource_id, sprite_name = t.sprite_name }).ToArray();

			List<CAsMstWearReaction> reactions = new List<CAsMstWearReaction>();
			foreach (var r in Array.FindAll(MasterData.Table<CMstWearReaction>("mst_wear_reaction").mst_wear_reaction, x => x.mst_wear_id == m.id))
			{
				CAsMstWearReaction reaction = reactions.Find(x => x.mst_character_id == r.mst_character_id);
				if (reaction == null) reactions.Add(reaction = new CAsMstWearReaction { mst_character_id = r.mst_character_id, value = new int[0] });
				if (reaction.value.Length <= r.emotion) Array.Resize(ref reaction.value, r.emotion + 1);
				reaction.value[r.emotion] = r.value;
			}
			wear.wear_reaction_list = reactions.ToArray();

			// 所持状況
			List<string> owners = new List<string>();
			List<int> owned = new List<int>();
			foreach (CAsWear w in p.m_Wears)
			{
				if (w.mst_wear_id != m.id) continue;
				if (w.usr_character_id != PlayerState.kCommonCloset && !owners.Contains(w.usr_character_id)) owners.Add(w.usr_character_id);
				if (!owned.Contains(w.mst_wear_color_id)) owned.Add(w.mst_wear_color_id);
			}
			wear.possess_flag = owned.Count > 0 ? 1 : 0;
			wear.usr_character_id = owners.Count > 0 ? owners.ToArray() : null;
			wear.wear_color_list = owned.Count > 0 ? owned.ToArray() : null;
			return wear;
		}

		/// <summary>(session) → object[] of CAsMstWear: every wear of mst_wear.json, owned ones marked.</summary>
		[Target("WearService.getWearCatalog")]
		static CAsResult getWearCatalog(Call c)
		{
			List<object> list = new List<object>();
			foreach (CMstWear.CMstWearData m in MasterData.Table<CMstWear>("mst_wear").mst_wear) list.Add(Catalog(c.m_Player, m.id));
			return c.Ok(list.ToArray());
		}

		/// <summary>(session) → object[] of CAsWearSet: the sets of every idol.</summary>
		[Target("WearService.getWearSetAll")]
		static CAsResult getWearSetAll(Call c)
		{
			return c.Ok(new List<object>(Server.Copy(c.m_Player.m_WearSets)).ToArray());
		}

		/// <summary>(session) → CAsGetWearSetFavoriteAll: each idol's favourite set (her worn one while she has none) and the wears they hold.</summary>
		[Target("WearService.getWearSetFavoriteAll")]
		static CAsResult getWearSetFavoriteAll(Call c)
		{
			PlayerState p = c.m_Player;
			List<CAsGetWearSetFavorite> favorites = new List<CAsGetWearSetFavorite>();
			List<CAsWear> wears = new List<CAsWear>();
			foreach (CAsGetMyCharacter chara in p.m_Characters)
			{
				CAsWearSet set = p.m_WearSets.Find(s => s.usr_character_id == chara.usr_character_id && s.favorite_state == 1) ?? p.FindWearSet(chara.wear_set_num);
				if (set == null) continue;
				favorites.Add(new CAsGetWearSetFavorite { mst_character_id = chara.mst_character_id, wear_set_favorite = Server.Copy(set) });
				foreach (string id in set.usr_wear_id_list)
				{
					CAsWear w = p.FindWear(id);
					if (w != null && !wears.Contains(w)) wears.Add(w);
				}
			}
			return c.Ok(new CAsGetWearSetFavoriteAll { wear_list = Server.Copy(wears).ToArray(), wear_set_favorite_list = favorites.ToArray() });
		}

		/// <summary>(session, wear_set_num, slot (CCharacterBase eResourceType), usr_wear_id or "0" to take off) → CAsGetWearList.
		/// The wear must be in the set's idol's closet or the common one; from the common closet it moves into hers, which must have room (33001, the wear limit, otherwise).
		/// A full-body wear fills the body and hip slots both (the client loads one model when they match); a top or bottom put on over a full body brings the first wear of the other half.</summary>
		[Target("WearService.setWearSet")]
		static CAsResult setWearSet(Call c)
		{
			PlayerState p = c.m_Player;
			CAsWearSet set = p.FindWearSet(c.Int(1));
			int slot = c.Int(2);
			string id = c.Str(3);
			if (set == null || slot < 0 || slot >= set.usr_wear_id_list.Length) return c.Fail(StatusCodes.kStatusConsistencyError);
			string owner = set.usr_character_id;
			if (string.IsNullOrEmpty(id) || id == "0")
			{
				set.usr_wear_id_list[slot] = string.Empty;
				return c.Ok(WearList(p));
			}
			CAsWear wear = p.FindWear(id);
			if (wear == null || (wear.usr_character_id != owner && wear.usr_character_id != PlayerState.kCommonCloset)) return c.Fail(StatusCodes.kStatusConsistencyError);
			const int kBody = (int)CCharacterBase.CSetupParameter.eResourceType.eRT_BODY, kHip = (int)CCharacterBase.CSetupParameter.eResourceType.eRT_HIP;
			List<CAsWear> taken = new List<CAsWear> { wear };
			CAsWear worn = p.FindWear(set.usr_wear_id_list[kBody]);
			bool half = wear.mst_wear_part_id == (int)CCostumeParam.eCOSTUME_PARTS_ID.eTOPS || wear.mst_wear_part_id == (int)CCostumeParam.eCOSTUME_PARTS_ID.eBOTTOMS;
			CAsWear other = null;
			if (half && worn != null && worn.mst_wear_part_id == (int)CCostumeParam.eCOSTUME_PARTS_ID.eFULLBODY)
			{
				int otherPart = wear.mst_wear_part_id == (int)CCostumeParam.eCOSTUME_PARTS_ID.eTOPS ? (int)CCostumeParam.eCOSTUME_PARTS_ID.eBOTTOMS : (int)CCostumeParam.eCOSTUME_PARTS_ID.eTOPS;
				other = p.m_Wears.Find(w => w.usr_character_id == owner && w.mst_wear_part_id == otherPart) ?? p.m_Wears.Find(w => w.usr_character_id == PlayerState.kCommonCloset && w.mst_wear_part_id == otherPart);
				if (other == null) return c.Fail(StatusCodes.kStatusConsistencyError);
				taken.Add(other);
			}
			int moving = taken.FindAll(w => w.usr_character_id == PlayerState.kCommonCloset && w.mst_wear_part_id != PlayerState.kUncountedPart).Count;
			if (p.ClosetCount(owner) + moving > p.ClosetMax(owner)) return c.Fail(StatusCodes.kStatusAcceptPresentWearMaxAll, "衣装棚がいっぱいです。");
			foreach (CAsWear w in taken) w.usr_character_id = owner;
			if (wear.mst_wear_part_id == (int)CCostumeParam.eCOSTUME_PARTS_ID.eFULLBODY && (slot == kBody || slot == kHip))
			{
				set.usr_wear_id_list[kBody] = wear.usr_wear_id;
				set.usr_wear_id_list[kHip] = wear.usr_wear_id;
			}
			else
			{
				set.usr_wear_id_list[slot] = wear.usr_wear_id;
				if (other != null) set.usr_wear_id_list[slot == kBody ? kHip : kBody] = other.usr_wear_id;
			}
			return c.Ok(WearList(p));
		}

		static CAsWearSet IdolSet(PlayerState p, string usrCharacterId, int num)
		{
			CAsWearSet set = p.FindWearSet(num);
			return set != null && set.usr_character_id == usrCharacterId ? set : null;
		}

		/// <summary>(session, usr_character_id, wear_set_num, favorite_state) → CAsGetWearList: 1 makes the set the idol's one favourite, 0 clears it.</summary>
		[Target("WearService.setWearSetFavorite")]
		static CAsResult setWearSetFavorite(Call c)
		{
			PlayerState p = c.m_Player;
			CAsWearSet set = IdolSet(p, c.Str(1), c.Int(2));
			if (set == null) return c.Fail(StatusCodes.kStatusConsistencyError);
			if (c.Int(3) == 1) foreach (CAsWearSet s in p.m_WearSets) if (s.usr_character_id == set.usr_character_id) s.favorite_state = 0;
			set.favorite_state = c.Int(3) == 1 ? 1 : 0;
			return c.Ok(WearList(p));
		}

		/// <summary>(session, usr_character_id, wear_set_num, name) → CAsGetWearList: the set is renamed (1 to kSetNameMax letters, 30402 otherwise).</summary>
		[Target("WearService.changeWearSetName")]
		static CAsResult changeWearSetName(Call c)
		{
			PlayerState p = c.m_Player;
			CAsWearSet set = IdolSet(p, c.Str(1), c.Int(2));
			string name = c.Str(3);
			if (set == null) return c.Fail(StatusCodes.kStatusConsistencyError);
			if (string.IsNullOrEmpty(name) || name.Length > kSetNameMax) return c.Fail(StatusCodes.kStatusInputInvalidLength, "セット名は" + kSetNameMax + "文字までです。");
			set.name = name;
			return c.Ok(WearList(p));
		}

		/// <summary>(session, usr_wear_id, lock_state): 1 locks the wear against sale and synthesis, 0 unlocks it.</summary>
		[Target("WearService.setLockState")]
		static CAsResult setLockState(Call c)
		{
			CAsWear wear = c.m_Player.FindWear(c.Str(1));
			if (wear == null) return c.Fail(StatusCodes.kStatusConsistencyError);
			wear.lock_state = c.Int(2) == 1 ? 1 : 0;
			return c.Ok(Server.Copy(wear));
		}

		/// <summary>Coins (up to COIN_MAX) and star crystal crumbs to the player: each STAR_CRYSTAL_CRUMB_NUM crumbs make a free crystal;
		/// crystals beyond STONE_MAX_NUM go to the present box.</summary>
		public static void Gain(PlayerState p, int coin, int crumbs)
		{
			CMstConfig.CMstConfigData config = Config;
			p.m_Status.coin_num = Math.Min(p.m_Status.coin_num + coin, config.COIN_MAX.int_value);
			int item = (int)CDefine.eITEM_LIST_ID.eSTONE_PIECE;
			int all = p.Item(item) + crumbs;
			int stones = all / config.STAR_CRYSTAL_CRUMB_NUM.int_value;
			p.m_Items[item] = all % config.STAR_CRYSTAL_CRUMB_NUM.int_value;
			int room = Math.Max(0, config.STONE_MAX_NUM.int_value - p.m_Status.stone_num - p.m_Status.free_stone_num);
			p.m_Status.free_stone_num += Math.Min(stones, room);
			if (stones > room)
				p.AddPresent(new CAsGetPresentBox { name = "スタークリスタル", mst_reward_type_id = (int)CDefine.eITEM_TYPE.eITEM, obj_id = (int)CDefine.eITEM_LIST_ID.eFREE_STONE, num = stones - room, message = "所持上限を超えた分", receive_limit_datetime = Server.Now.AddDays(PlayerState.kPresentDays) });
		}

		/// <summary>(session, usr_wear_id[]) → CAsSellWear: the wears are sold for their coins and crumbs. A locked wear, one in a wear set
		/// or one the player does not have is refused (30004) and nothing is sold.</summary>
		[Target("WearService.sellWear")]
		static CAsResult sellWear(Call c)
		{
			PlayerState p = c.m_Player;
			List<CAsWear> sold = new List<CAsWear>();
			foreach (string id in Ids(c, 1))
			{
				CAsWear wear = p.FindWear(id);
				if (wear == null || sold.Contains(wear)) return c.Fail(StatusCodes.kStatusConsistencyError);
				if (wear.lock_state == 1 || p.InWearSet(id)) return c.Fail(StatusCodes.kStatusConsistencyError, "ロックされている衣装、衣装セットの衣装は売却できません。");
				sold.Add(wear);
			}
			if (sold.Count == 0) return c.Fail(StatusCodes.kStatusConsistencyError);
			int coin = 0, crumbs = 0;
			foreach (CAsWear wear in sold)
			{
				coin += wear.coin;
				crumbs += wear.stone_crumb;
				p.m_Wears.Remove(wear);
			}
			Gain(p, coin, crumbs);
			return c.Ok(new CAsSellWear { coin_num = p.m_Status.coin_num, wear_list = new CAsWear[0] });
		}

		/// <summary>(session, log_live_id) → CAsSellWear: the wears that live left waiting are sold (30004 when none waits).</summary>
		[Target("WearService.sellMstWear")]
		static CAsResult sellMstWear(Call c)
		{
			PlayerState p = c.m_Player;
			List<CAsWear> waiting;
			if (!p.m_LiveWears.TryGetValue(c.Str(1) ?? string.Empty, out waiting) || waiting.Count == 0) return c.Fail(StatusCodes.kStatusConsistencyError);
			int coin = 0, crumbs = 0;
			foreach (CAsWear wear in waiting)
			{
				coin += wear.coin;
				crumbs += wear.stone_crumb;
			}
			p.m_LiveWears.Remove(c.Str(1));
			Gain(p, coin, crumbs);
			return c.Ok(new CAsSellWear { coin_num = p.m_Status.coin_num, wear_list = new CAsWear[0] });
		}

		/// <summary>The level an experience reaches (the last row of mst_wear_experience it meets), and that level's threshold.</summary>
		static CMstWearExperience.CMstWearExperienceData Level(int experience)
		{
			CMstWearExperience.CMstWearExperienceData[] rows = MasterData.Table<CMstWearExperience>("mst_wear_experience").mst_wear_experience;
			CMstWearExperience.CMstWearExperienceData level = rows[0];
			foreach (var row in rows) if (row.experience <= experience) level = row;
			return level;
		}

		static CMstWearExperience.CMstWearExperienceData LevelRow(int level)
		{
			return Array.Find(MasterData.Table<CMstWearExperience>("mst_wear_experience").mst_wear_experience, r => r.level == level);
		}

		/// <summary>(session, base usr_wear_id, material usr_wear_id[]) → CAsSynthWear, by CCostumeStrengthening's rules: it costs the base's level × kSynthCoinPerLevel
		/// a material (30700 when the coins are short); each material gives its mst experience, +10% a level above 1, ×1.2 of the base's genre; a material of the
		/// base's own wear raises its grade (base_up, to max_base_up), each grade lifting the level cap (max_level_initial) by CDefine.kMAX_LV_CALC_DEF.
		/// The materials are spent. A locked material, one in a wear set, the base itself or an unknown wear is refused (30004).</summary>
		[Target("WearService.synthWear")]
		static CAsResult synthWear(Call c)
		{
			PlayerState p = c.m_Player;
			CAsWear target = p.FindWear(c.Str(1));
			List<CAsWear> materials = new List<CAsWear>();
			foreach (string id in Ids(c, 2))
			{
				CAsWear m = p.FindWear(id);
				if (m == null || m == target || materials.Contains(m) || m.lock_state == 1 || p.InWearSet(id)) return c.Fail(StatusCodes.kStatusConsistencyError);
				materials.Add(m);
			}
			if (target == null || materials.Count == 0) return c.Fail(StatusCodes.kStatusConsistencyError);
			int cost = target.wear_status.level * kSynthCoinPerLevel * materials.Count;
			if (p.m_Status.coin_num < cost) return c.Fail(StatusCodes.kStatusMaterialErrorCode, "コインが足りません。");

			CMstWear.CMstWearData mst = MstWear(target.mst_wear_id);
			CAsWearStatus before = Server.Copy(target.wear_status);
			int gain = 0;
			foreach (CAsWear m in materials)
			{
				CMstWear.CMstWearData mm = MstWear(m.mst_wear_id);
				float exp = mm.experience * (1f + (m.wear_status.level - 1) * 0.1f);
				if (mm.mst_genre_id == mst.mst_genre_id) exp *= 1.2f;
				gain += (int)exp;
				if (m.mst_wear_id == target.mst_wear_id) target.wear_status.base_up = Math.Min(target.wear_status.base_up + 1, target.max_base_up);
				p.m_Wears.Remove(m);
			}
			p.m_Status.coin_num -= cost;
			int cap = mst.max_level_initial + target.wear_status.base_up * CDefine.kMAX_LV_CALC_DEF;
			CMstWearExperience.CMstWearExperienceData capRow = LevelRow(cap) ?? Level(int.MaxValue);
			target.experience = Math.Min(target.experience + gain, capRow.experience);
			CMstWearExperience.CMstWearExperienceData reached = Level(target.experience);
			target.wear_status.level = reached.level;
			target.max_experience = reached.experience;
			CMstWearExperience.CMstWearExperienceData next = LevelRow(reached.level + 1);

			CAsSynthWear result = new CAsSynthWear
			{
				coin_num = p.m_Status.coin_num,
				next_experience = next == null ? reached.experience : next.experience,
				after_synth_state = new CAsSynthState { usr_wear_id = target.usr_wear_id, mst_wear_id = target.mst_wear_id, name = mst.name, before_wear_status = before, after_wear_status = Server.Copy(target.wear_status) },
			};
			CAsGetWearList list = WearList(p);
			result.wear_list = list.wear_list;
			result.wear_set_list = list.wear_set_list;
			return c.Ok(result);
		}

		/// <summary>(session, usr_wear_id[], usr_character_id) → CAsGetWearList: wears of the common closet move into the idol's closet,
		/// which must have room for them all (a full closet refuses them all, 33001: the wear limit); a wear not in the common closet is refused (30004).</summary>
		[Target("WearService.moveCloset")]
		static CAsResult moveCloset(Call c)
		{
			PlayerState p = c.m_Player;
			string owner = c.Str(2);
			if (p.FindCharacter(owner) == null) return c.Fail(StatusCodes.kStatusConsistencyError);
			List<CAsWear> moving = new List<CAsWear>();
			foreach (string id in Ids(c, 1))
			{
				CAsWear wear = p.FindWear(id);
				if (wear == null || wear.usr_character_id != PlayerState.kCommonCloset) return c.Fail(StatusCodes.kStatusConsistencyError);
				moving.Add(wear);
			}
			if (p.ClosetCount(owner) + moving.FindAll(w => w.mst_wear_part_id != PlayerState.kUncountedPart).Count > p.ClosetMax(owner))
				return c.Fail(StatusCodes.kStatusAcceptPresentWearMaxAll, "衣装棚がいっぱいです。");
			foreach (CAsWear wear in moving) wear.usr_character_id = owner;
			return c.Ok(WearList(p));
		}
	}
}
