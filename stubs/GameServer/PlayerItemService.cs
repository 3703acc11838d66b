// Stand-in for the game server's PlayerService, its closet and item part: the common closet's expansion and the items the player holds (data/Server/item.json).
using System.Collections.Generic;

namespace GameServer
{
	static class PlayerItemService
	{
		/// <summary>Star crystals one expansion of the common closet costs, the room it adds and the most it may hold (CShop's kCOM_SHELF_ADD).</summary>
		public const int kExpandStones = 1;
		public const int kExpandAdd = 5;
		public const int kCommonClosetLimit = 100;

		class ItemTable
		{
			public CAsGetItemList[] item;
		}

		/// <summary>The row of data/Server/item.json for an item, or null.</summary>
		public static CAsGetItemList Item(int mstItemId)
		{
			return System.Array.Find(MasterData.Server<ItemTable>("item").item, i => i.mst_item_id == mstItemId);
		}

		/// <summary>The common closet grows by kExpandAdd for kExpandStones: null when it did, else the refusal.</summary>
		static CAsResult Expand(Call c)
		{
			PlayerState p = c.m_Player;
			if (p.m_Status.max_common_closet + kExpandAdd > kCommonClosetLimit) return c.Fail(StatusCodes.kStatusCharacterExpandMax, "共用衣装棚はこれ以上拡張できません。");
			if (!p.SpendStones(kExpandStones)) return c.Fail(StatusCodes.kStatusGemShortage, "スタークリスタルが足りません。");
			p.m_Status.max_common_closet += kExpandAdd;
			return null;
		}

		static CAsExpandCommonCloset Closet(PlayerState p)
		{
			return new CAsExpandCommonCloset { stone_num = p.m_Status.stone_num, free_stone_num = p.m_Status.free_stone_num, max_common_closet = p.m_Status.max_common_closet };
		}

		/// <summary>(session) → CAsExpandCommonCloset: a star crystal buys the common closet kExpandAdd more room, up to kCommonClosetLimit (30800 beyond); 30100 without a crystal.</summary>
		[Target("PlayerService.expandCommonCloset")]
		static CAsResult expandCommonCloset(Call c)
		{
			return Expand(c) ?? c.Ok(Closet(c.m_Player));
		}

		/// <summary>(session, log_live_id) → CAsExpandCommonCloset: the common closet is expanded and the wears that live left waiting go into it.</summary>
		[Target("PlayerService.expandAndAcceptCommonCloset")]
		static CAsResult expandAndAcceptCommonCloset(Call c)
		{
			PlayerState p = c.m_Player;
			CAsResult error = Expand(c);
			if (error != null) return error;
			List<CAsWear> waiting;
			if (p.m_LiveWears.TryGetValue(c.Str(1) ?? string.Empty, out waiting))
			{
				foreach (CAsWear wear in waiting)
				{
					wear.usr_wear_id = (++p.m_LastWearId).ToString();
					wear.usr_character_id = PlayerState.kCommonCloset;
					p.m_Wears.Add(wear);
				}
				p.m_LiveWears.Remove(c.Str(1));
			}
			return c.Ok(Closet(p));
		}

		/// <summary>(session) → object[] of CAsGetItemList: each item of item.json the player holds (num above 0).</summary>
		[Target("PlayerService.getItemList")]
		static CAsResult getItemList(Call c)
		{
			List<object> list = new List<object>();
			foreach (CAsGetItemList item in MasterData.Server<ItemTable>("item").item)
			{
				item.num = c.m_Player.ItemNum(item.mst_item_id);
				if (item.num > 0) list.Add(item);
			}
			return c.Ok(list.ToArray());
		}
	}
}
