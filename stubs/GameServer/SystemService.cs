// Stand-in for the game server's SystemService: the server status asked for before login.
namespace GameServer
{
	static class SystemService
	{
		/// <summary>The app version the server expects; an older client is told to update (20001).</summary>
		public const int kAppVersion = 1;
		/// <summary>Seconds the client waits for a reply.</summary>
		public const int kTimeout = 30;
		public const string kStoreUrl = "market://details";

		/// <summary>(player ID or "", app version, OS) → CAsServerStatus.</summary>
		[Target("SystemService.getServerStatus", Session = false)]
		static CAsResult getServerStatus(Call c)
		{
			c.m_Player = Server.Find(c.Str(0));
			CAsServerStatus status = new CAsServerStatus { app_version = kAppVersion, timeout = kTimeout, url = kStoreUrl };
			if (c.Int(1) < kAppVersion)
			{
				CAsResult update = c.Fail(StatusCodes.kStatusVersionUp);
				update.value = status;
				return update;
			}
			return c.Ok(status);
		}
	}
}
