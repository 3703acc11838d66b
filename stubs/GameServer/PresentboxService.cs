// Stand-in for the game server's PresentboxService: the present box, and accepting presents, each adding what it holds to the player once.
using System.Collections.Generic;

namespace GameServer
{
	static class PresentboxService
	{
		/// <summary>The atlas of the wear thumbnails (TextureList 401: thumb_wear_ID_COLOUR).</summary>
		public const int kWearThumbnails = 401;

		/// <summary>A wear's thumbnail in kWearThumbnails.</summary>
		public static string WearThumbnail(int mstWearId, int colorId)
		{
			return string.Format("thumb_wear_{0:D3}_{1}", mstWearId, colorId);
		}

		/// <summary>(session, all-data flag) → object[] of CAsGetPresentBox: what the box holds (copies); the box keeps no accepted presents, so the flag changes nothing.</summary>
		[Target("PresentboxService.getPresentBox")]
		static CAsResult getPresentBox(Call c)
		{
			List<object> list = new List<object>();
			foreach (CAsGetPresentBox present in c.m_Player.m_Presents) list.Add(Server.Copy(present));
			return c.Ok(list.ToArray());
		}

		/// <summary>Adds what a present holds (CDefine.eITEM_TYPE) to the player; a new wear (to the common closet) is put in wears. Types the store
		/// keeps no count of (class, story, target, song, idol skin) add nothing.</summary>
		public static void Give(PlayerState p, CAsGetPresentBox present, List<CAsWear> wears)
		{
			CAsGetNowPlayerStatusAll s = p.m_Status;
			switch ((CDefine.eITEM_TYPE)present.mst_reward_type_id)
			{
			case CDefine.eITEM_TYPE.eCOSTUME:
			case CDefine.eITEM_TYPE.eACCESSORY:
				for (int i = 0; i < present.num; i++)
				{
					CAsWear wear = WearService.AddWear(p, present.obj_id, present.mst_wear_color_id, PlayerState.kCommonCloset);
					if (wear != null) wears.Add(Server.Copy(wear));
				}
				break;
			case CDefine.eITEM_TYPE.eCOIN: s.coin_num += present.num; break;
			case CDefine.eITEM_TYPE.eCOMMON_SHELF: s.max_common_closet += present.num; break;
			case CDefine.eITEM_TYPE.eFRIEND: s.max_friend += present.num; break;
			case CDefine.eITEM_TYPE.eNICKNAME_FIRST:
			case CDefine.eITEM_TYPE.eNICKNAME_LAST: PlayerProfileService.GiveNickname(p, present.obj_id); break;
			case CDefine.eITEM_TYPE.eITEM: p.AddItem(present.obj_id, present.num); break;
			}
		}

		/// <summary>(session, usr_present_id[]) → CAsCheckPresentBox: each of those presents still in the box leaves it and adds what it holds;
		/// the answer holds the box left, the player's counts and the new wears. An ID no longer in the box adds nothing. A wear that finds no
		/// room in the common closet stays in the box: 33000 when others were accepted, 33001 when none was.</summary>
		[Target("PresentboxService.checkPresentBox")]
		static CAsResult checkPresentBox(Call c)
		{
			PlayerState p = c.m_Player;
			List<CAsWear> wears = new List<CAsWear>();
			int given = 0, kept = 0;
			foreach (object id in (c.m_Params.Length > 1 ? c.m_Params[1] as System.Collections.IEnumerable : null) ?? new object[0])
			{
				CAsGetPresentBox present = p.m_Presents.Find(x => x.usr_present_id == id as string);
				if (present == null) continue;
				bool wear = present.mst_reward_type_id == (int)CDefine.eITEM_TYPE.eCOSTUME || present.mst_reward_type_id == (int)CDefine.eITEM_TYPE.eACCESSORY;
				if (wear && p.ClosetCount(PlayerState.kCommonCloset) + present.num > p.ClosetMax(PlayerState.kCommonCloset))
				{
					kept++;
					continue;
				}
				p.m_Presents.Remove(present);
				Give(p, present, wears);
				given++;
			}
			CAsGetNowPlayerStatusAll s = p.m_Status;
			CAsCheckPresentBoxPlayer player = new CAsCheckPresentBoxPlayer
			{
				stone_num = s.stone_num, free_stone_num = s.free_stone_num, coin_num = s.coin_num,
				wear_ticket_num = s.wear_ticket_num, wear_ticket_gold_num = s.wear_ticket_gold_num, acce_ticket_num = s.acce_ticket_num,
				drink_num = s.drink_num, max_friend = s.max_friend, max_common_closet = s.max_common_closet,
			};
			CAsResult result = c.Ok(new CAsCheckPresentBox { presentbox = Server.Copy(p.m_Presents).ToArray(), player_data = player, wear_data = wears.ToArray() });
			if (kept > 0)
			{
				result.code = given > 0 ? StatusCodes.kStatusAcceptPresentWearMax : StatusCodes.kStatusAcceptPresentWearMaxAll;
				result.message = "共用衣装棚がいっぱいのため、受け取れなかった衣装があります。";
			}
			return result;
		}

		/// <summary>(session, log_live_id) → CAsGetPresentBox[]: the wears that live won and found no room for go to the present box, which is
		/// answered (30004 when none waits).</summary>
		[Target("PresentboxService.acceptPresentBox")]
		static CAsResult acceptPresentBox(Call c)
		{
			PlayerState p = c.m_Player;
			List<CAsWear> waiting;
			if (!p.m_LiveWears.TryGetValue(c.Str(1) ?? string.Empty, out waiting) || waiting.Count == 0) return c.Fail(StatusCodes.kStatusConsistencyError);
			p.m_LiveWears.Remove(c.Str(1));
			foreach (CAsWear wear in waiting)
			{
				CMstWear.CMstWearData mst = System.Array.Find(MasterData.Table<CMstWear>("mst_wear").mst_wear, w => w.id == wear.mst_wear_id);
				bool accessory = wear.mst_wear_part_id >= (int)CCostumeParam.eCOSTUME_PARTS_ID.eACCESSORY_FULLFACE;
				p.AddPresent(new CAsGetPresentBox
				{
					name = mst == null ? string.Empty : mst.name, mst_reward_type_id = (int)(accessory ? CDefine.eITEM_TYPE.eACCESSORY : CDefine.eITEM_TYPE.eCOSTUME),
					obj_id = wear.mst_wear_id, num = 1, mst_wear_color_id = wear.mst_wear_color_id, message = "ライブの報酬", resource_id = kWearThumbnails,
					sprite_name = WearThumbnail(wear.mst_wear_id, wear.mst_wear_color_id), receive_limit_datetime = Server.Now.AddDays(PlayerState.kPresentDays),
				});
			}
			return c.Ok(Server.Copy(p.m_Presents).ToArray());
		}
	}
}
