// Stand-in for the game server's player record, its shop part: what the player bought (items, star crystals and what they cost) and the items held, by mst item ID.
using System;
using System.Collections.Generic;

namespace GameServer
{
	public partial class PlayerState
	{
		/// <summary>One star crystal purchase: when, which mst_stone_store row and the price paid (yen).</summary>
		public class StonePurchase
		{
			public DateTime m_Date;
			public int m_MstStoneStoreId;
			public int m_Price;
		}

		/// <summary>Times each mst_item_buy row was bought (its buy_limit counts them).</summary>
		public Dictionary<int, int> m_ItemBuyNum = new Dictionary<int, int>();
		/// <summary>The star crystals bought, oldest first.</summary>
		public List<StonePurchase> m_StonePurchases = new List<StonePurchase>();

		/// <summary>The number held of an item of data/Server/item.json: crystals, tickets and drinks in the status, the rest in m_Items.</summary>
		public int ItemNum(int mstItemId)
		{
			return StatusItem(mstItemId) ?? Item(mstItemId);
		}

		/// <summary>Adds (or with a negative num takes) items of data/Server/item.json.</summary>
		public void AddItem(int mstItemId, int num)
		{
			CAsGetNowPlayerStatusAll s = m_Status;
			switch ((CDefine.eITEM_LIST_ID)mstItemId)
			{
			case CDefine.eITEM_LIST_ID.eSTONE: s.stone_num += num; break;
			case CDefine.eITEM_LIST_ID.eFREE_STONE: s.free_stone_num += num; break;
			case CDefine.eITEM_LIST_ID.eWEAR_TICKET: s.wear_ticket_num += num; break;
			case CDefine.eITEM_LIST_ID.eWEAR_TICKET_GOLD: s.wear_ticket_gold_num += num; break;
			case CDefine.eITEM_LIST_ID.eACCE_TICKET: s.acce_ticket_num += num; break;
			case CDefine.eITEM_LIST_ID.eGENKI_ITEM: s.drink_num += num; break;
			default: m_Items[mstItemId] = Item(mstItemId) + num; break;
			}
		}

		int? StatusItem(int mstItemId)
		{
			CAsGetNowPlayerStatusAll s = m_Status;
			switch ((CDefine.eITEM_LIST_ID)mstItemId)
			{
			case CDefine.eITEM_LIST_ID.eSTONE: return s.stone_num;
			case CDefine.eITEM_LIST_ID.eFREE_STONE: return s.free_stone_num;
			case CDefine.eITEM_LIST_ID.eWEAR_TICKET: return s.wear_ticket_num;
			case CDefine.eITEM_LIST_ID.eWEAR_TICKET_GOLD: return s.wear_ticket_gold_num;
			case CDefine.eITEM_LIST_ID.eACCE_TICKET: return s.acce_ticket_num;
			case CDefine.eITEM_LIST_ID.eGENKI_ITEM: return s.drink_num;
			default: return null;
			}
		}

		/// <summary>The yen spent on star crystals in the month of a_Now.</summary>
		public int AmountThisMonth(DateTime a_Now)
		{
			int amount = 0;
			foreach (StonePurchase buy in m_StonePurchases)
				if (buy.m_Date.Year == a_Now.Year && buy.m_Date.Month == a_Now.Month) amount += buy.m_Price;
			return amount;
		}
	}
}
