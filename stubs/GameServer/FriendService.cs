// Stand-in for the game server's FriendService: friends and friend requests between players of the store, each side holding at most max_friend of them.
using System.Collections.Generic;

namespace GameServer
{
	static class FriendService
	{
		/// <summary>CFriend's eFRIEND_STATUS: a request sent, a request received, a friend.</summary>
		const int kRequest = 0, kReceive = 1, kFriend = 2;

		/// <summary>The players p has sent a request to, has received one from, and is friends with, by ID → status.</summary>
		static Dictionary<string, int> Entries(PlayerState p)
		{
			Dictionary<string, int> entries = new Dictionary<string, int>();
			foreach (string id in p.m_FriendRequests) entries[id] = kRequest;
			foreach (PlayerState other in Server.Players.Values)
				if (other.m_FriendRequests.Contains(p.m_Id)) entries[other.m_Id] = kReceive;
			foreach (string id in p.m_Friends) entries[id] = kFriend;
			return entries;
		}

		/// <summary>What a player's friends see of her: name, titles, comment, last login and her main idol.</summary>
		static CAsGetMyFriend Card(PlayerState p)
		{
			CAsGetMyFriend card = new CAsGetMyFriend { id = p.m_Id, name = p.m_Status.name, comment = p.m_Status.comment, last_login = p.m_LastLogin };
			int.TryParse(p.m_Status.usr_nickname_id_first, out card.nickname_id_first);
			int.TryParse(p.m_Status.usr_nickname_id_last, out card.nickname_id_last);
			CAsGetMyCharacter main = p.m_Characters.Find(ch => ch.usr_character_id == p.m_Status.usr_character_id_main);
			if (main != null)
			{
				card.mst_character_id = main.mst_character_id;
				card.mst_2d_assetbundle_id = main.mst_2d_assetbundle_id;
				card.mst_class_id = main.mst_class_id;
				card.fan_num = main.fan_num;
			}
			return card;
		}

		/// <summary>(session) → object[] of CAsGetMyFriend: the friends and the players a request went to or came from.</summary>
		[Target("FriendService.getMyFriend")]
		static CAsResult getMyFriend(Call c)
		{
			List<object> list = new List<object>();
			foreach (string id in Entries(c.m_Player).Keys) list.Add(Card(Server.Find(id)));
			return c.Ok(list.ToArray());
		}

		/// <summary>(session) → object[] of CAsGetFriendStatus: each of those players with 0 (request sent), 1 (received) or 2 (friend).</summary>
		[Target("FriendService.getFriendStatus")]
		static CAsResult getFriendStatus(Call c)
		{
			List<object> list = new List<object>();
			foreach (KeyValuePair<string, int> e in Entries(c.m_Player)) list.Add(new CAsGetFriendStatus { id = e.Key, status = e.Value });
			return c.Ok(list.ToArray());
		}

		/// <summary>(session, player ID) → CAsGetMyFriend of that player; null when there is none (or it is the player herself).</summary>
		[Target("FriendService.findFriend")]
		static CAsResult findFriend(Call c)
		{
			PlayerState other = Server.Find(c.Str(1));
			return c.Ok(other == null || other == c.m_Player ? null : Card(other));
		}

		/// <summary>(session, player ID): a request to that player. Refused when they are friends or a request is pending either way,
		/// or when either side already holds max_friend friends and requests (30301 hers, 30300 the other's).</summary>
		[Target("FriendService.sendFriendRequest")]
		static CAsResult sendFriendRequest(Call c)
		{
			PlayerState p = c.m_Player, other = Server.Find(c.Str(1));
			if (other == null) return c.Fail(StatusCodes.kStatusPlayerNotFound, "プレイヤーが見つかりません。");
			if (other == p) return c.Fail(StatusCodes.kStatusYourPlayerId, "自分にはフレンド申請できません。");
			int status;
			if (Entries(p).TryGetValue(other.m_Id, out status))
			{
				if (status == kFriend) return c.Fail(StatusCodes.kStatusAlreadyFriend, "既にフレンドです。");
				if (status == kRequest) return c.Fail(StatusCodes.kStatusSentFrindRequest, "既にフレンド申請しています。");
				return c.Fail(StatusCodes.kStatusReceivedFriendRequest, "このプレイヤーからフレンド申請が届いています。");
			}
			if (Entries(p).Count >= p.m_Status.max_friend) return c.Fail(StatusCodes.kStatusYourFriendMax, "フレンド数が上限に達しています。");
			if (Entries(other).Count >= other.m_Status.max_friend) return c.Fail(StatusCodes.kStatusHisFriendMax, "相手のフレンド数が上限に達しています。");
			p.m_FriendRequests.Add(other.m_Id);
			return c.Ok(null);
		}

		/// <summary>(session, player ID): that player's request to this one is accepted; both become friends (30307 when no request is pending).</summary>
		[Target("FriendService.acceptFriendRequest")]
		static CAsResult acceptFriendRequest(Call c)
		{
			PlayerState p = c.m_Player, other = Server.Find(c.Str(1));
			if (other == null || !other.m_FriendRequests.Remove(p.m_Id)) return c.Fail(StatusCodes.kStatusFriendRequestCancel, "フレンド申請は取り消されました。");
			p.m_FriendRequests.Remove(other.m_Id);
			p.m_Friends.Add(other.m_Id);
			other.m_Friends.Add(p.m_Id);
			return c.Ok(null);
		}

		/// <summary>(session, player ID): that player's request to this one is turned down (30307 when none is pending).</summary>
		[Target("FriendService.rejectFriendRequest")]
		static CAsResult rejectFriendRequest(Call c)
		{
			PlayerState other = Server.Find(c.Str(1));
			if (other == null || !other.m_FriendRequests.Remove(c.m_Player.m_Id)) return c.Fail(StatusCodes.kStatusFriendRequestCancel, "フレンド申請は取り消されました。");
			return c.Ok(null);
		}

		/// <summary>(session, player ID): this player's request to that one is taken back (30307 when none is pending).</summary>
		[Target("FriendService.cancelFriendRequest")]
		static CAsResult cancelFriendRequest(Call c)
		{
			if (!c.m_Player.m_FriendRequests.Remove(c.Str(1) ?? string.Empty)) return c.Fail(StatusCodes.kStatusFriendRequestCancel, "フレンド申請は既に取り消されています。");
			return c.Ok(null);
		}

		/// <summary>(session, player ID): the two are no longer friends, on both sides (30303 when they were not).</summary>
		[Target("FriendService.cutFriendship")]
		static CAsResult cutFriendship(Call c)
		{
			PlayerState p = c.m_Player, other = Server.Find(c.Str(1));
			if (other == null || !p.m_Friends.Remove(other.m_Id)) return c.Fail(StatusCodes.kStatusCutFriend, "既にフレンドではありません。");
			other.m_Friends.Remove(p.m_Id);
			return c.Ok(null);
		}
	}
}
