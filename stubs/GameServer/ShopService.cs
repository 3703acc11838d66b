// Stand-in for the game server's ShopService: the item store and star crystal sale lists of the client's tables, items bought with star crystals within their buy limits, the month's crystal spending; crystals themselves are never sold (no purchase can be verified here).
using System;
using System.Collections.Generic;
using System.Globalization;

namespace GameServer
{
	static class ShopService
	{
		/// <summary>mst_stone_store.os of the Android store, the one this client buys from.</summary>
		const int kOsAndroid = 2;

		class ItemBuyRow
		{
			public int mst_item_buy_id;
			/// <summary>What a purchase gives: items of data/Server/item.json.</summary>
			public int mst_item_id;
			public int num;
		}

		class ItemBuyTable
		{
			public ItemBuyRow[] item_buy;
		}

		static bool OnSale(string start, string finish)
		{
			DateTime now = Server.Now;
			return DateTime.Parse(start, CultureInfo.InvariantCulture) <= now && now <= DateTime.Parse(finish, CultureInfo.InvariantCulture);
		}

		static int Bought(PlayerState p, int mstItemBuyId)
		{
			int num;
			return p.m_ItemBuyNum.TryGetValue(mstItemBuyId, out num) ? num : 0;
		}

		/// <summary>(session) → object[] of CAsGetItemStoreList: the visible stores on sale (display order), each with its visible items on sale and what the player bought of them.</summary>
		[Target("ShopService.getItemStoreList")]
		static CAsResult getItemStoreList(Call c)
		{
			List<CMstItemStore.CMstItemStoreData> stores = new List<CMstItemStore.CMstItemStoreData>(MasterData.Table<CMstItemStore>("mst_item_store").mst_item_store);
			stores.RemoveAll(s => s.visible == 0 || !OnSale(s.start_datetime, s.finish_datetime));
			stores.Sort((a, b) => a.display_order.CompareTo(b.display_order));
			CMstItemBuy.CMstItemBuyData[] buys = MasterData.Table<CMstItemBuy>("mst_item_buy").mst_item_buy;
			List<object> list = new List<object>();
			foreach (CMstItemStore.CMstItemStoreData store in stores)
			{
				List<CMstItemBuy.CMstItemBuyData> rows = new List<CMstItemBuy.CMstItemBuyData>(Array.FindAll(buys, b => b.mst_item_store_id == store.id && b.visible != 0 && OnSale(b.start_datetime, b.finish_datetime)));
				rows.Sort((a, b) => a.display_order.CompareTo(b.display_order));
				list.Add(new CAsGetItemStoreList
				{
					mst_item_store_id = store.id.ToString(),
					type = store.type,
					item_buy_list = rows.ConvertAll(b => new CAsGetItemBuyList { mst_item_buy_id = b.id.ToString(), resource_id = b.resource_id, sprite_name = b.sprite_name, buy_num = Bought(c.m_Player, b.id), buy_limit = b.buy_limit }).ToArray(),
				});
			}
			return c.Ok(list.ToArray());
		}

		static List<CMstStoneStore.CMstStoneStoreData> StoneStore()
		{
			List<CMstStoneStore.CMstStoneStoreData> rows = new List<CMstStoneStore.CMstStoneStoreData>(MasterData.Table<CMstStoneStore>("mst_stone_store").mst_stone_store);
			rows.RemoveAll(s => s.os != kOsAndroid || !OnSale(s.start_datetime, s.finish_datetime));
			rows.Sort((a, b) => a.display_order.CompareTo(b.display_order));
			return rows;
		}

		static int Bought(PlayerState p, CMstStoneStore.CMstStoneStoreData row) { return p.m_StonePurchases.FindAll(b => b.m_MstStoneStoreId == row.id).Count; }

		/// <summary>(session) → object[] of CAsGetStoneSaleList: the Android star crystal packs on sale (display order) and how often the player bought each.</summary>
		[Target("ShopService.getStoneSaleList")]
		static CAsResult getStoneSaleList(Call c)
		{
			return c.Ok(StoneStore().ConvertAll(s => (object)new CAsGetStoneSaleList { mst_stone_store_id = s.id.ToString(), resource_id = s.resource_id, sprite_name = s.sprite_name, product_id = s.product_id, buy_num = Bought(c.m_Player, s), buy_limit = s.buy_limit }).ToArray());
		}

		/// <summary>(session, mst_item_buy_id) → CAsBuyItem: spends the row's star crystals and gives what data/Server/item_buy.json says.
		/// 31300 once its buy_limit (above 0) is used up, 30100 with too few crystals, 30004 for a row not on sale.</summary>
		[Target("ShopService.buyItem")]
		static CAsResult buyItem(Call c)
		{
			PlayerState p = c.m_Player;
			int id;
			int.TryParse(c.Str(1), out id);
			CMstItemBuy.CMstItemBuyData row = Array.Find(MasterData.Table<CMstItemBuy>("mst_item_buy").mst_item_buy, b => b.id == id);
			ItemBuyRow give = Array.Find(MasterData.Server<ItemBuyTable>("item_buy").item_buy, b => b.mst_item_buy_id == id);
			if (row == null || give == null || row.visible == 0 || !OnSale(row.start_datetime, row.finish_datetime)) return c.Fail(StatusCodes.kStatusConsistencyError);
			if (row.buy_limit > 0 && Bought(p, id) >= row.buy_limit) return c.Fail(StatusCodes.kStatusLimitedItemBuyed, row.name + "の購入は" + row.buy_limit + "回までです。");
			if (!p.SpendStones(row.stone_num)) return c.Fail(StatusCodes.kStatusGemShortage, "スタークリスタルが足りません。");
			p.AddItem(give.mst_item_id, give.num);
			p.m_ItemBuyNum[id] = Bought(p, id) + 1;
			CAsGetNowPlayerStatusAll s = p.m_Status;
			return c.Ok(new CAsBuyItem
			{
				stone_num = s.stone_num,
				free_stone_num = s.free_stone_num,
				coin_num = s.coin_num,
				wear_ticket_num = s.wear_ticket_num,
				wear_ticket_gold_num = s.wear_ticket_gold_num,
				acce_ticket_num = s.acce_ticket_num,
				drink_num = s.drink_num,
				max_friend = s.max_friend,
				max_common_closet = s.max_common_closet,
			});
		}

		/// <summary>(session) → CAsGetAmountThisMonth: the yen the player spent on star crystals this month (server time) and the crystals held.</summary>
		[Target("ShopService.getAmountThisMonth")]
		static CAsResult getAmountThisMonth(Call c)
		{
			PlayerState p = c.m_Player;
			return c.Ok(new CAsGetAmountThisMonth { amount = p.AmountThisMonth(Server.Now), stone_num = p.m_Status.stone_num, free_stone_num = p.m_Status.free_stone_num });
		}

		/// <summary>(session, mst_stone_store_id): the pack may be bought — it is on sale here and its buy_limit (above 0) is not used up (31300);
		/// 30004 for an unknown pack. The age group's monthly limit is the client's (CShop.CheckYearLimit): the request carries no age.</summary>
		[Target("ShopService.checkBuyStone")]
		static CAsResult checkBuyStone(Call c)
		{
			int id;
			int.TryParse(c.Str(1), out id);
			CMstStoneStore.CMstStoneStoreData row = StoneStore().Find(s => s.id == id);
			if (row == null) return c.Fail(StatusCodes.kStatusConsistencyError);
			if (row.buy_limit > 0 && Bought(c.m_Player, row) >= row.buy_limit) return c.Fail(StatusCodes.kStatusLimitedItemBuyed, "この商品の購入は" + row.buy_limit + "回までです。");
			return c.Ok(null);
		}

		/// <summary>(session) → CAsAndroidKey with no key: the stand-in holds no store key to give.</summary>
		[Target("ShopService.getAndroidKey")]
		static CAsResult getAndroidKey(Call c)
		{
			return c.Ok(new CAsAndroidKey { rsa_key = string.Empty });
		}

		/// <summary>(session, receipt, signature): refused as a server error (30001: the client offers to resend or go to the title), whatever is sent — no key is held to verify a store's receipt, so no crystals are given.</summary>
		[Target("ShopService.buyStoneAndroid")]
		static CAsResult buyStoneAndroid(Call c)
		{
			return c.Fail(StatusCodes.kStatusServerError, "購入を確認できませんでした。\nスタークリスタルは付与されていません。");
		}
	}
}
