// Stand-in for the game server's GachaService: the gachas of data/Server/gacha.json running now, and a draw that spends their star crystals or ticket and gives a wear of their lineup by its rates.
using System;
using System.Collections.Generic;

namespace GameServer
{
	static class GachaService
	{
		/// <summary>SelectUseType of CGachaParam (CGachaWait.eUseType).</summary>
		const int kUseTicket = 0, kUseStone = 1;
		/// <summary>CAsGachaEject.place: the wear went into the common closet, or (the closet full) to the present box.</summary>
		const int kPlaceCloset = 0, kPlacePresentBox = 1;
		/// <summary>mst_reward_type_id of a wear in the present box.</summary>
		const int kRewardWear = 1;

		public class LineupRow
		{
			public int mst_wear_id;
			public int mst_wear_color_id;
			/// <summary>Weight of this wear among the lineup's (the chance is rate / sum of rates).</summary>
			public int rate;
		}

		public class GachaRow
		{
			public int mst_gacha_id;
			public string name;
			public int gacha_type;
			public int event_flag;
			public int resource_id;
			public string sprite_name;
			public int mini_resource_id;
			public string mini_sprite_name;
			public int use_stone_num;
			/// <summary>The ticket that draws it instead of crystals (data/Server/item.json) and how many a draw takes.</summary>
			public int mst_item_id;
			public int use_ticket_num;
			public DateTime start_datetime;
			public DateTime finish_datetime;
			public LineupRow[] lineup;
		}

		class GachaTable
		{
			public GachaRow[] gacha;
		}

		/// <summary>The gachas running at the server's time.</summary>
		public static List<GachaRow> Running()
		{
			DateTime now = Server.Now;
			return new List<GachaRow>(Array.FindAll(MasterData.Server<GachaTable>("gacha").gacha, g => g.start_datetime <= now && now <= g.finish_datetime));
		}

		static CAsGachaTicket Ticket(PlayerState p, GachaRow g)
		{
			CAsGetItemList item = PlayerItemService.Item(g.mst_item_id);
			return new CAsGachaTicket { usr_ticket_id = g.mst_item_id, name = item == null ? string.Empty : item.name, ticket_num = p.ItemNum(g.mst_item_id), use_num = g.use_ticket_num };
		}

		static CAsGachaItem Item(PlayerState p)
		{
			return new CAsGachaItem
			{
				stone_num = p.m_Status.stone_num,
				free_stone_num = p.m_Status.free_stone_num,
				stone_crumb_num = p.ItemNum((int)CDefine.eITEM_LIST_ID.eSTONE_PIECE),
				max_present_box_num = MasterData.Table<CMstConfig>("mst_config").mst_config.PRESENTBOX_COUNT_MAX.int_value,
				now_present_num = p.m_Presents.Count,
			};
		}

		/// <summary>(session) → CAsGetGachaList: the running gachas with the player's tickets for each, the player's crystals; no bonus period.</summary>
		[Target("GachaService.getGachaList")]
		static CAsResult getGachaList(Call c)
		{
			PlayerState p = c.m_Player;
			List<CAsGacha> list = new List<CAsGacha>();
			foreach (GachaRow g in Running())
			{
				list.Add(new CAsGacha
				{
					mst_gacha_id = g.mst_gacha_id,
					name = g.name,
					gacha_type = g.gacha_type,
					event_flag = g.event_flag,
					resource_id = g.resource_id,
					sprite_name = g.sprite_name,
					mini_resource_id = g.mini_resource_id,
					mini_sprite_name = g.mini_sprite_name,
					use_stone_num = g.use_stone_num,
					gacha_ticket_list = new[] { Ticket(p, g) },
				});
			}
			return c.Ok(new CAsGetGachaList { gacha_list = list.ToArray(), gacha_item = Item(p), bonus = 0 });
		}

		/// <summary>One wear of the lineup, each with the chance rate / sum of rates.</summary>
		public static LineupRow Draw(GachaRow g)
		{
			int sum = 0;
			foreach (LineupRow row in g.lineup) sum += row.rate;
			int roll = Server.Roll(sum);
			foreach (LineupRow row in g.lineup)
			{
				if (roll < row.rate) return row;
				roll -= row.rate;
			}
			return g.lineup[g.lineup.Length - 1];
		}

		/// <summary>(session, mst_gacha_id, use type, ticket ID) → CAsGacharu: spends the gacha's crystals (use type 1) or its ticket (0), draws a wear of its lineup
		/// and puts it in the common closet, or in the present box when the closet is full. 30100 with too few crystals, 30700 with too few tickets,
		/// 30004 for a gacha not running or another use.</summary>
		[Target("GachaService.gacharu")]
		static CAsResult gacharu(Call c)
		{
			PlayerState p = c.m_Player;
			GachaRow g = Running().Find(row => row.mst_gacha_id == c.Int(1));
			int use = c.Int(2);
			if (g == null || (use != kUseStone && (use != kUseTicket || c.Int(3) != g.mst_item_id))) return c.Fail(StatusCodes.kStatusConsistencyError);
			if (use == kUseStone)
			{
				if (!p.SpendStones(g.use_stone_num)) return c.Fail(StatusCodes.kStatusGemShortage, "スタークリスタルが足りません。");
			}
			else
			{
				if (p.ItemNum(g.mst_item_id) < g.use_ticket_num) return c.Fail(StatusCodes.kStatusMaterialErrorCode, "ガチャチケットが足りません。");
				p.AddItem(g.mst_item_id, -g.use_ticket_num);
			}

			LineupRow drawn = Draw(g);
			CMstWear.CMstWearData mst = Array.Find(MasterData.Table<CMstWear>("mst_wear").mst_wear, w => w.id == drawn.mst_wear_id);
			int place = kPlaceCloset;
			if (p.ClosetCount(PlayerState.kCommonCloset) < p.ClosetMax(PlayerState.kCommonCloset)) WearService.AddWear(p, drawn.mst_wear_id, drawn.mst_wear_color_id, PlayerState.kCommonCloset);
			else
			{
				place = kPlacePresentBox;
				p.AddPresent(new CAsGetPresentBox
				{
					name = mst.name,
					mst_reward_type_id = kRewardWear,
					obj_id = mst.id,
					num = 1,
					mst_wear_color_id = drawn.mst_wear_color_id,
					message = g.name,
					resource_id = mst.resource_id,
					sprite_name = mst.sprite_name,
					receive_limit_datetime = Server.Now.AddDays(PlayerState.kPresentDays),
				});
			}
			return c.Ok(new CAsGacharu
			{
				eject_wear = new CAsGachaEject
				{
					place = place,
					coin_num = -1,
					mst_wear_id = mst.id,
					mst_wear_color_id = drawn.mst_wear_color_id,
					name = mst.name,
					description = mst.description,
					resource_id = mst.resource_id,
					sprite_name = mst.sprite_name,
					mst_wear_rarity_id = mst.mst_wear_rarity_id,
					mst_skill_id = mst.mst_skill_id == 0 ? -1 : mst.mst_skill_id,
					mst_genre_id = mst.mst_genre_id,
					skill_level = mst.skill_level,
				},
				gacha_item = Item(p),
				stone_crumb_flag = 0,
				gacha_ticket_list = use == kUseTicket ? Ticket(p, g) : null,
			});
		}
	}
}
