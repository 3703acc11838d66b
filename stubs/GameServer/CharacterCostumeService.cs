// Stand-in for the game server's CharacterService, its idol and closet part: the idols the player may add, the main idol, an idol's closet.
using System.Collections.Generic;

namespace GameServer
{
	static class CharacterCostumeService
	{
		/// <summary>Star crystals one expansion of an idol's closet costs, the room it adds and the most a closet may hold (CShop's kIDOL_SHELF_ADD).</summary>
		public const int kExpandClosetStones = 1;
		public const int kExpandClosetAdd = 10;
		public const int kClosetLimit = 100;

		static CMstCharacter.CMstCharacterData[] Characters { get { return MasterData.Table<CMstCharacter>("mst_character").mst_character; } }

		/// <summary>(session) → object[] of CAsGetNewCharacter: each released idol, as she would join (level 1, her first wears by slot); one the player
		/// has keeps the class she opened, the others none (0). The item list lets the idol ticket open Add Idol Select while this list is longer than
		/// the player's idols, and Add Idol Select lets only those with no class opened be chosen.</summary>
		[Target("CharacterService.getNewCharacter")]
		static CAsResult getNewCharacter(Call c)
		{
			List<object> list = new List<object>();
			foreach (CMstCharacter.CMstCharacterData mst in Characters)
			{
				if (mst.release_flag != 1) continue;
				CAsGetMyCharacter mine = c.m_Player.m_Characters.Find(ch => ch.mst_character_id == mst.id);
				// 加入した時の姿を、使い捨ての記録の上で作る
				PlayerState scratch = new PlayerState(string.Empty, string.Empty, string.Empty, string.Empty);
				CAsGetMyCharacter chara = CharacterService.AddCharacter(scratch, mst.id);
				chara.usr_character_id = string.Empty;
				chara.open_mst_class_id = mine == null ? 0 : mine.open_mst_class_id;	// まだ加入していなければ、どのクラスも開いていない
				int[] first = { mst.mst_wear_id_head, mst.mst_wear_id_upper, mst.mst_wear_id_lower, mst.mst_wear_id_acce1, mst.mst_wear_id_acce2 };
				CAsMstWear[] wears = new CAsMstWear[first.Length];
				for (int i = 0; i < first.Length; i++) wears[i] = first[i] == 0 ? null : WearCostumeService.Catalog(c.m_Player, first[i]);
				list.Add(new CAsGetNewCharacter { new_character = chara, first_mst_wear = wears });
			}
			return c.Ok(list.ToArray());
		}

		/// <summary>(session, mst_character_id, use_item): the idol joins. Without an item only a player who has no idol yet may choose one;
		/// with one (use_item 1) an idol ticket is spent (30700 when there is none). An idol the player has, or one not released, is refused (30004).</summary>
		[Target("CharacterService.setNewCharacter")]
		static CAsResult setNewCharacter(Call c)
		{
			PlayerState p = c.m_Player;
			int mstId = c.Int(1);
			bool useItem = c.Int(2) != 0;
			CMstCharacter.CMstCharacterData mst = System.Array.Find(Characters, m => m.id == mstId && m.release_flag == 1);
			if (mst == null || p.m_Characters.Exists(ch => ch.mst_character_id == mstId)) return c.Fail(StatusCodes.kStatusConsistencyError, "このアイドルは加入できません。");
			if (!useItem && p.m_Characters.Count > 0) return c.Fail(StatusCodes.kStatusConsistencyError, "このアイドルは加入できません。");
			if (useItem)
			{
				int tickets = p.Item((int)CDefine.eITEM_LIST_ID.eIDOL_TICKET);
				if (tickets <= 0) return c.Fail(StatusCodes.kStatusMaterialErrorCode, "アイドルチケットが足りません。");
				p.m_Items[(int)CDefine.eITEM_LIST_ID.eIDOL_TICKET] = tickets - 1;
			}
			return c.Ok(Server.Copy(CharacterService.AddCharacter(p, mstId)));
		}

		/// <summary>(session, usr_character_id, mst_class_id) → CAsSetMainCharacter: the idol becomes the main one in that class,
		/// which must be one she has opened (30004 otherwise, or for an idol the player does not have).</summary>
		[Target("CharacterService.setMainCharacter")]
		static CAsResult setMainCharacter(Call c)
		{
			CAsGetMyCharacter chara = c.m_Player.FindCharacter(c.Str(1));
			int classId = c.Int(2);
			if (chara == null || classId < 1 || classId > chara.open_mst_class_id) return c.Fail(StatusCodes.kStatusConsistencyError, "このクラスは選べません。");
			chara.mst_class_id = classId;
			c.m_Player.m_Status.usr_character_id_main = chara.usr_character_id;
			return c.Ok(new CAsSetMainCharacter { usr_character_id = chara.usr_character_id, mst_class_id = classId });
		}

		/// <summary>(session, usr_character_id) → CAsExpandCloset: a star crystal buys the idol's closet kExpandClosetAdd more room,
		/// up to kClosetLimit (30800 beyond it); 30100 when the player has no crystal.</summary>
		[Target("CharacterService.expandCloset")]
		static CAsResult expandCloset(Call c)
		{
			PlayerState p = c.m_Player;
			CAsGetMyCharacter chara = p.FindCharacter(c.Str(1));
			if (chara == null) return c.Fail(StatusCodes.kStatusConsistencyError);
			if (chara.max_closet + kExpandClosetAdd > kClosetLimit) return c.Fail(StatusCodes.kStatusCharacterExpandMax, "衣装棚はこれ以上拡張できません。");
			if (!p.SpendStones(kExpandClosetStones)) return c.Fail(StatusCodes.kStatusGemShortage, "スタークリスタルが足りません。");
			chara.max_closet += kExpandClosetAdd;
			return c.Ok(new CAsExpandCloset { stone_num = p.m_Status.stone_num, free_stone_num = p.m_Status.free_stone_num, max_closet = chara.max_closet });
		}
	}
}
