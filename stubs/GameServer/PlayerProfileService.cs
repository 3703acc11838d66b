// Stand-in for the game server's PlayerService, its profile part: the comment and the two titles (nicknames) the player shows.
using System.Collections.Generic;

namespace GameServer
{
	public static class PlayerProfileService
	{
		/// <summary>Characters a comment may hold (CProfile's keyboard limit).</summary>
		const int kCommentMax = 60;

		/// <summary>(session, comment): the comment her profile and her friends show (10001 beyond kCommentMax characters).</summary>
		[Target("PlayerService.setComment")]
		static CAsResult setComment(Call c)
		{
			string comment = c.Str(1) ?? string.Empty;
			if (comment.Length > kCommentMax) return c.Fail(StatusCodes.kStatusNoData, "コメントが長すぎます。");
			c.m_Player.m_Status.comment = comment;
			return c.Ok(null);
		}

		/// <summary>(session, usr_nickname_id first, usr_nickname_id last): the titles she shows, each one she holds for its place (10001 otherwise).</summary>
		[Target("PlayerService.setNickname")]
		static CAsResult setNickname(Call c)
		{
			CAsGetNowPlayerStatusAll s = c.m_Player.m_Status;
			if (!Holds(s.nickname_first_list, c.Str(1)) || !Holds(s.nickname_last_list, c.Str(2))) return c.Fail(StatusCodes.kStatusNoData, "その二つ名は持っていません。");
			s.usr_nickname_id_first = c.Str(1);
			s.usr_nickname_id_last = c.Str(2);
			return c.Ok(null);
		}

		static bool Holds(CAsNickname[] list, string id) { return id != null && list != null && System.Array.Exists(list, n => n.usr_nickname_id == id); }

		/// <summary>The title of mst_nickname.json's row joins the player's list for its place (1 first, 2 last), once; its usr_nickname_id is
		/// the mst ID, so her friends' cards (CAsGetMyFriend.nickname_id_*) name it from the table.</summary>
		public static void GiveNickname(PlayerState p, int mstNicknameId)
		{
			foreach (CMstNickName.CMstNickNameData row in MasterData.Table<CMstNickName>("mst_nickname").mst_nickname)
			{
				if (row.id != mstNicknameId) continue;
				CAsGetNowPlayerStatusAll s = p.m_Status;
				List<CAsNickname> list = new List<CAsNickname>(row.place == 1 ? s.nickname_first_list : s.nickname_last_list);
				if (list.Exists(n => n.usr_nickname_id == row.id.ToString())) return;
				list.Add(new CAsNickname { usr_nickname_id = row.id.ToString(), nickname = row.name });
				if (row.place == 1) s.nickname_first_list = list.ToArray();
				else s.nickname_last_list = list.ToArray();
			}
		}
	}
}
