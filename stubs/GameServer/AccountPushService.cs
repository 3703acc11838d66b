// Stand-in for the game server's AccountService push target: the device's push registration id.
namespace GameServer
{
	static class AccountPushService
	{
		/// <summary>(session, registration id): keeps the id pushes go to; each id received is counted → no value.</summary>
		[Target("AccountService.setRemotePushId")]
		static CAsResult setRemotePushId(Call c)
		{
			c.m_Player.m_RemotePushId = c.Str(1);
			c.m_Player.m_RemotePushIdSent++;
			return c.Ok(null);
		}
	}
}
