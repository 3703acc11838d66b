// Stand-in for the game server's PlayerService: the player's whole status and the tutorials seen.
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
	}
}
