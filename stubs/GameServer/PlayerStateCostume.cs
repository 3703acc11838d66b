// Stand-in for the game server's player record, its costume part: the closets, the wears a live left waiting and the items counted apart from the status.
using System.Collections.Generic;

namespace GameServer
{
	public partial class PlayerState
	{
		/// <summary>The owner a wear in the common closet has (usr_character_id).</summary>
		public const string kCommonCloset = "0";
		/// <summary>The wear part that no closet counts (CCostumeParam.eACCESSORY_NONE).</summary>
		public const int kUncountedPart = 12;

		/// <summary>Wears a live won that found no room, by log_live_id: sold (WearService.sellMstWear) or taken in by expanding the common closet.</summary>
		public Dictionary<string, List<CAsWear>> m_LiveWears = new Dictionary<string, List<CAsWear>>();

		/// <summary>Items counted apart from the status (mst item ID → number): star crystal crumbs, idol tickets.</summary>
		public Dictionary<int, int> m_Items = new Dictionary<int, int>();

		public CAsWear FindWear(string usrWearId) { return m_Wears.Find(w => w.usr_wear_id == usrWearId); }

		public CAsGetMyCharacter FindCharacter(string usrCharacterId) { return m_Characters.Find(ch => ch.usr_character_id == usrCharacterId); }

		public CAsWearSet FindWearSet(int num) { return m_WearSets.Find(s => s.num == num); }

		/// <summary>The wears a closet holds (the common one: kCommonCloset), as CCostumeParam.GetShelfCount counts them.</summary>
		public int ClosetCount(string owner) { return m_Wears.FindAll(w => w.usr_character_id == owner && w.mst_wear_part_id != kUncountedPart).Count; }

		/// <summary>The room of a closet: the status's max_common_closet or the idol's max_closet.</summary>
		public int ClosetMax(string owner)
		{
			if (owner == kCommonCloset) return m_Status.max_common_closet;
			CAsGetMyCharacter chara = FindCharacter(owner);
			return chara == null ? 0 : chara.max_closet;
		}

		/// <summary>Whether any of the player's wear sets holds the wear.</summary>
		public bool InWearSet(string usrWearId) { return m_WearSets.Exists(s => System.Array.IndexOf(s.usr_wear_id_list, usrWearId) >= 0); }

		/// <summary>Spends star crystals, the free ones first; false (nothing spent) when too few.</summary>
		public bool SpendStones(int num)
		{
			if (m_Status.stone_num + m_Status.free_stone_num < num) return false;
			int free = System.Math.Min(num, m_Status.free_stone_num);
			m_Status.free_stone_num -= free;
			m_Status.stone_num -= num - free;
			return true;
		}

		public int Item(int mstItemId)
		{
			int num;
			return m_Items.TryGetValue(mstItemId, out num) ? num : 0;
		}
	}
}
