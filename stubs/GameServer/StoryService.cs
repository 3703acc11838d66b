// Stand-in for the game server's StoryService: the prologue and the end of a story (read once, its reward once); the story master as the client reads it.
namespace GameServer
{
	static class StoryService
	{
		/// <summary>The story the first login plays (mst_story id).</summary>
		public const int kPrologueStoryId = 1;

		public static CMstStory.CMstStoryData Find(int id)
		{
			foreach (CMstStory.CMstStoryData s in MasterData.Table<CMstStory>("mst_story").mst_story)
				if (s.id == id) return s;
			return null;
		}

		/// <summary>(session) → CAsPrologue: the prologue story and its script.</summary>
		[Target("StoryService.getPrologue")]
		static CAsResult getPrologue(Call c)
		{
			CMstStory.CMstStoryData s = Find(kPrologueStoryId);
			if (s == null) return c.Fail(StatusCodes.kStatusNoData);
			return c.Ok(new CAsPrologue { mst_story_id = s.id, mst_story_category_id = s.mst_story_category_id, title = s.title, sub_no = s.sub_no, subtitle = s.subtitle, total_word_num = s.total_word_num, script_resource_id = s.script_resource_id, script_word_resource_id = s.script_word_resource_id });
		}

		/// <summary>(session, mst_story_id): the first end marks the story read and gives its reward (coins or a wear); later ends change nothing.</summary>
		[Target("StoryService.endStory")]
		static CAsResult endStory(Call c)
		{
			CMstStory.CMstStoryData s = Find(c.Int(1));
			if (s == null) return c.Fail(StatusCodes.kStatusNoData);
			if (c.m_Player.m_ReadStories.Add(s.id)) Give(c.m_Player, s.mst_reward_type_id, s.obj_id, s.obj_num);
			return c.Ok(null);
		}

		/// <summary>A reward of CDefine.eITEM_TYPE: coins, or obj_num pieces of the wear obj_id (first colour, in the common closet: usr_character_id "0").</summary>
		static void Give(PlayerState p, int type, int objId, int num)
		{
			switch ((CDefine.eITEM_TYPE)type)
			{
			case CDefine.eITEM_TYPE.eCOIN:
				p.m_Status.coin_num += num;
				break;
			case CDefine.eITEM_TYPE.eCOSTUME:
			case CDefine.eITEM_TYPE.eACCESSORY:
				for (int i = 0; i < num; i++) WearService.AddWear(p, objId, 1, "0");
				break;
			}
		}
	}
}
