// Stand-in for the game server's PlayerService: the player's whole status, the tutorials seen, what is new for Home and the announcements read.
using System;

namespace GameServer
{
	static class PlayerService
	{
		/// <summary>(session) → CAsGetNowPlayerStatusAll.</summary>
		[Target("PlayerService.getNowPlayerStatusAll")]
		static CAsResult getNowPlayerStatusAll(Call c)
		{
			return c.Ok(Server.Copy(c.m_Player.m_Status));
		}

		/// <summary>(session, tutorial ID) → CAsTutorial, flag 1 when the player has seen it.</summary>
		[Target("PlayerService.getTutorial")]
		static CAsResult getTutorial(Call c)
		{
			return c.Ok(new CAsTutorial { tutorial_flag = c.m_Player.m_Tutorials.Contains(c.Int(1)) ? 1 : 0 });
		}

		/// <summary>(session, tutorial ID): records it as seen → CAsTutorial.</summary>
		[Target("PlayerService.setTutorial")]
		static CAsResult setTutorial(Call c)
		{
			c.m_Player.m_Tutorials.Add(c.Int(1));
			c.m_Player.m_Status.tutorial_flag = 1;
			return c.Ok(new CAsTutorial { tutorial_flag = 1 });
		}

		class AnnouncementRow
		{
			public int id;
			public string text;
			public int move_scene;
			public DateTime start_datetime;
		}

		class AnnouncementTable
		{
			public AnnouncementRow[] announcement;
		}

		/// <summary>(session) → CAsGetNewInformation: presents in the box, the announcements started and not read (the newest one's text,
		/// scene and ID; none: the last read ID), and the next target.</summary>
		[Target("PlayerService.getNewInformation")]
		static CAsResult getNewInformation(Call c)
		{
			PlayerState p = c.m_Player;
			DateTime now = Server.Now;
			CAsGetNewInformation info = new CAsGetNewInformation { present_count = p.m_Presents.Count, usr_announcement_id = p.m_ReadAnnouncementId };
			AnnouncementRow newest = null;
			foreach (AnnouncementRow row in MasterData.Server<AnnouncementTable>("announcement").announcement)
			{
				if (row.id <= p.m_ReadAnnouncementId || row.start_datetime > now) continue;
				info.information_count++;
				if (newest == null || row.id > newest.id) newest = row;
			}
			if (newest != null)
			{
				info.information_string = newest.text;
				info.information_move_scene = newest.move_scene;
				info.usr_announcement_id = newest.id;
			}
			CAsGetTarget target = InformationService.Target(p);
			info.target_name = target.name;
			info.target_move_scene = target.move_scene;
			return c.Ok(info);
		}

		/// <summary>(session, announcement ID): the announcements up to that ID are read.</summary>
		[Target("PlayerService.checkAnnouncement")]
		static CAsResult checkAnnouncement(Call c)
		{
			c.m_Player.m_ReadAnnouncementId = Math.Max(c.m_Player.m_ReadAnnouncementId, c.Int(1));
			return c.Ok(null);
		}
	}
}
