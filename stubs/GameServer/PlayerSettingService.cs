// Stand-in for the game server's PlayerService settings targets: the push notification flag.
namespace GameServer
{
	static class PlayerSettingService
	{
		/// <summary>(session, push flag 0/1): keeps whether pushes are sent to the player → no value.</summary>
		[Target("PlayerService.setPushFlag")]
		static CAsResult setPushFlag(Call c)
		{
			c.m_Player.m_PushFlag = c.Int(1);
			return c.Ok(null);
		}
	}
}
