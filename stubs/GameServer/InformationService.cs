// Stand-in for the game server's InformationService: the information (banners) running now and the player's next target, from data/Server.
using System;
using System.Collections.Generic;

namespace GameServer
{
	static class InformationService
	{
		class InformationTable
		{
			public CAsGetInformationList[] information;
		}

		class TargetRow
		{
			public string condition;
			public string name;
			public int move_scene;
		}

		class TargetTable
		{
			public TargetRow[] target;
		}

		/// <summary>(session) → object[] of CAsGetInformationList: the rows whose time span holds now.</summary>
		[Target("InformationService.getInformationList")]
		static CAsResult getInformationList(Call c)
		{
			DateTime now = Server.Now;
			List<object> list = new List<object>();
			foreach (CAsGetInformationList info in MasterData.Server<InformationTable>("information").information)
				if (now >= info.start_datetime && now <= info.finish_datetime) list.Add(info);
			return c.Ok(list.ToArray());
		}

		/// <summary>(session) → CAsGetTarget: the first target whose condition the player's state meets.</summary>
		[Target("InformationService.getTarget")]
		static CAsResult getTarget(Call c)
		{
			return c.Ok(Target(c.m_Player));
		}

		/// <summary>The first row of target.json whose condition holds: "present" while the box holds a present, "" always.</summary>
		public static CAsGetTarget Target(PlayerState p)
		{
			foreach (TargetRow row in MasterData.Server<TargetTable>("target").target)
			{
				bool holds = row.condition == "present" ? p.m_Presents.Count > 0 : string.IsNullOrEmpty(row.condition);
				if (holds) return new CAsGetTarget { name = row.name, move_scene = row.move_scene };
			}
			return new CAsGetTarget();
		}
	}
}
