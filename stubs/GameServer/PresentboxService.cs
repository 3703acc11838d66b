// Stand-in for the game server's PresentboxService: the present box, and accepting presents, each adding what it holds to the player once.
using System.Collections.Generic;

namespace GameServer
{
	static class PresentboxService
	{
		/// <summary>The owner a wear in the common closet has (usr_character_id).</summary>
		const string kCommonCloset = "0";

		/// <summary>(session, all-data flag) → object[] of CAsGetPresentBox: what the box holds (copies); the box keeps no accepted presents, so the flag changes nothing.</summary>
		[Target("PresentboxService.getPresentBox")]
		static CAsResult getPresentBox(Call c)
		{
			List<object> list = new List<object>();
			foreach (CAsGetPresentBox present in c.m_Player.m_Presents) list.Add(Server.Copy(present));
			return c.Ok(list.ToArray());
		}

		/// <summary>Adds what a present holds (CDefine.eITEM_TYPE) to the player; a new wear is put in wears. Types the store keeps no count of add nothing.</summary>
		public static void Give(PlayerState p, CAsGetPresentBox present, List<CAsWear> wears)
		{
			CAsGetNowPlayerStatusAll s = p.m_Status;
			switch ((CDefine.eITEM_TYPE)present.mst_reward_type_id)
			{
			case CDefine.eITEM_TYPE.eCOSTUME:
			case CDefine.eITEM_TYPE.eACCESSORY:
				for (int i = 0; i < present.num; i++)
				{
					CAsWear wear = WearService.AddWear(p, present.obj_id, present.mst_wear_color_id, kCommonCloset);
					if (wear != null) wears.Add(Server.Copy(wear));
				}
				break;
			case CDefine.eITEM_TYPE.eCOIN: s.coin_num += present.num; break;
			case CDefine.eITEM_TYPE.eCOMMON_SHELF: s.max_common_closet += present.num; break;
			case CDefine.eITEM_TYPE.eFRIEND: s.max_friend += present.num; break;
			case CDefine.eITEM_TYPE.eNICKNAME_FIRST:
			case CDefine.eITEM_TYPE.eNICKNAME_LAST: PlayerProfileService.GiveNickname(p, present.obj_id); break;
			case CDefine.eITEM_TYPE.eITEM:
				switch ((CDefine.eITEM_LIST_ID)present.obj_id)
				{
				case CDefine.eITEM_LIST_ID.eSTONE: s.stone_num += present.num; break;
				case CDefine.eITEM_LIST_ID.eFREE_STONE: s.free_stone_num += present.num; break;
				case CDefine.eITEM_LIST_ID.eWEAR_TICKET: s.wear_ticket_num += present.num; break;
				case CDefine.eITEM_LIST_ID.eWEAR_TICKET_GOLD: s.wear_ticket_gold_num += present.num; break;
				case CDefine.eITEM_LIST_ID.eACCE_TICKET: s.acce_ticket_num += present.num; break;
				case CDefine.eITEM_LIST_ID.eGENKI_ITEM: s.drink_num += present.num; break;
				}
				break;
			}
		}

		/// <summary>(session, usr_present_id[]) → CAsCheckPresentBox: each of those presents still in the box leaves it and adds what it holds;
		/// the answer holds the box left, the player's counts and the new wears. An ID no longer in the box adds nothing.</summary>
		[Target("PresentboxService.checkPresentBox")]
		static CAsResult checkPresentBox(Call c)
		{
			PlayerState p = c.m_Player;
			List<CAsWear> wears = new List<CAsWear>();
			foreach (object id in (c.m_Params.Length > 1 ? c.m_Params[1] as System.Collections.IEnumerable : null) ?? new object[0])
			{
				CAsGetPresentBox present = p.m_Presents.Find(x => x.usr_present_id == id as string);
				if (present == null) continue;
				p.m_Presents.Remove(present);
				Give(p, present, wears);
			}
			CAsGetNowPlayerStatusAll s = p.m_Status;
			CAsCheckPresentBoxPlayer player = new CAsCheckPresentBoxPlayer
			{
				stone_num = s.stone_num, free_stone_num = s.free_stone_num, coin_num = s.coin_num,
				wear_ticket_num = s.wear_ticket_num, wear_ticket_gold_num = s.wear_ticket_gold_num, acce_ticket_num = s.acce_ticket_num,
				drink_num = s.drink_num, max_friend = s.max_friend, max_common_closet = s.max_common_closet,
			};
			return c.Ok(new CAsCheckPresentBox { presentbox = Server.Copy(p.m_Presents).ToArray(), player_data = player, wear_data = wears.ToArray() });
		}
	}
}
