// Stand-in for the game server's EventService: an event's top page, with the points the player has and the next reward.
namespace GameServer
{
	static class EventService
	{
		/// <summary>(session, mst_event_id) → CAsGetEventTopData: the player's points, everyone's total and the next reward to reach (10001 when the event is not running).</summary>
		[Target("EventService.getTopData")]
		static CAsResult getTopData(Call c)
		{
			int eventId = c.Int(1);
			EventData e = ActivityService.OpenEvent(eventId);
			if (e == null) return c.Fail(StatusCodes.kStatusNoData, "イベントは終了しました。");
			int point;
			c.m_Player.m_EventPoints.TryGetValue(eventId, out point);
			int total = 0;
			foreach (PlayerState p in Server.Players.Values)
			{
				int each;
				if (p.m_EventPoints.TryGetValue(eventId, out each)) total += each;
			}
			CAsGetEventTopData top = new CAsGetEventTopData { event_name = e.name, start_datetime = e.start_datetime, close_datetaime = e.close_datetime, point = point, total_point = total };
			foreach (CMstEventReward.CMstEventRewardData reward in MasterData.Table<CMstEventReward>("mst_event_reward").mst_event_reward)
			{
				if (reward.mst_event_id != eventId || reward.point <= point) continue;
				if (top.next_reward_point == 0 || reward.point < top.next_reward_point)
				{
					top.next_reward_point = reward.point;
					top.next_reward_name = reward.name;
				}
			}
			return c.Ok(top);
		}
	}
}
