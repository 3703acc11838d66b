// Stand-in for the game server's ChallengeService: the challenges of data/Server/challenge.json with the progress the player's state gives, and each cleared one's reward once.
using System.Collections.Generic;

namespace GameServer
{
	static class ChallengeService
	{
		class ChallengeRow
		{
			public int id;
			public string name;
			public string detail;
			public int challenge_type;
			/// <summary>What is counted: friend (friends), character (idols), wear (wears), coin (coins held).</summary>
			public string condition;
			public int condition_num;
			public int mst_reward_type_id;
			public int obj_id;
			public int num;
			public int mst_wear_color_id;
			public string reward_name;
			public int reward_resource_id;
			public string reward_sprite_name;
		}

		class ChallengeTable
		{
			public ChallengeRow[] challenge;
		}

		static int Progress(PlayerState p, string condition)
		{
			switch (condition)
			{
			case "friend": return p.m_Friends.Count;
			case "character": return p.m_Characters.Count;
			case "wear": return p.m_Wears.Count;
			case "coin": return p.m_Status.coin_num;
			default: return 0;
			}
		}

		/// <summary>A challenge as the player sees it: usr_challenge_id is its ID; COMPLETE once the count reaches the condition (the count shown stops there).</summary>
		static CAsGetChallengeList Entry(PlayerState p, ChallengeRow row)
		{
			int done = System.Math.Min(Progress(p, row.condition), row.condition_num);
			return new CAsGetChallengeList
			{
				usr_challenge_id = row.id.ToString(), name = row.name, detail = row.detail, challenge_type = row.challenge_type,
				mst_reward_type_id = row.mst_reward_type_id, obj_id = row.obj_id, mst_wear_color_id = row.mst_wear_color_id, reward_num = row.num,
				reward_name = row.reward_name, reward_resource_id = row.reward_resource_id, reward_sprite_name = row.reward_sprite_name,
				execution_num = done, condition_num = row.condition_num,
				status = (int)(done >= row.condition_num ? CAsGetChallengeList.eCHALLENGE_STATUS.COMPLETE : CAsGetChallengeList.eCHALLENGE_STATUS.PROGRESS),
				reward_flag = (int)(p.m_ChallengeRewards.Contains(row.id) ? CAsGetChallengeList.eCHALLENGE_REWARD_FLAG.RECEIVE : CAsGetChallengeList.eCHALLENGE_REWARD_FLAG.NO_RECEIVE),
			};
		}

		/// <summary>(session) → object[] of CAsGetChallengeList: every challenge with the player's progress and whether its reward is taken.</summary>
		[Target("ChallengeService.getChallengeList")]
		static CAsResult getChallengeList(Call c)
		{
			List<object> list = new List<object>();
			foreach (ChallengeRow row in MasterData.Server<ChallengeTable>("challenge").challenge) list.Add(Entry(c.m_Player, row));
			return c.Ok(list.ToArray());
		}

		/// <summary>(session, usr_challenge_id): a cleared challenge's reward, once: a title is the player's at once, anything else goes to the
		/// present box. 10001 for an unknown or not yet cleared challenge, 10002 when the reward was taken.</summary>
		[Target("ChallengeService.getChallengeReward")]
		static CAsResult getChallengeReward(Call c)
		{
			PlayerState p = c.m_Player;
			ChallengeRow row = System.Array.Find(MasterData.Server<ChallengeTable>("challenge").challenge, r => r.id.ToString() == c.Str(1));
			if (row == null || Entry(p, row).status != (int)CAsGetChallengeList.eCHALLENGE_STATUS.COMPLETE) return c.Fail(StatusCodes.kStatusNoData, "チャレンジを達成していません。");
			if (!p.m_ChallengeRewards.Add(row.id)) return c.Fail(StatusCodes.kStatusNotChanged, "報酬は受け取り済みです。");
			CAsGetPresentBox reward = new CAsGetPresentBox
			{
				name = row.reward_name, mst_reward_type_id = row.mst_reward_type_id, obj_id = row.obj_id, num = row.num, mst_wear_color_id = row.mst_wear_color_id,
				message = "チャレンジ「" + row.name + "」の報酬", resource_id = row.reward_resource_id, sprite_name = row.reward_sprite_name,
				receive_limit_datetime = Server.Now.AddDays(PlayerState.kPresentDays),
			};
			if (row.mst_reward_type_id == (int)CDefine.eITEM_TYPE.eNICKNAME_FIRST || row.mst_reward_type_id == (int)CDefine.eITEM_TYPE.eNICKNAME_LAST) PresentboxService.Give(p, reward, new List<CAsWear>());
			else p.AddPresent(reward);
			return c.Ok(null);
		}
	}
}
