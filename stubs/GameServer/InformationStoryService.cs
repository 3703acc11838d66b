// Stand-in for the game server's InformationService, its story part: the story list with each story's read status.
using System.Collections.Generic;

namespace GameServer
{
	static class InformationStoryService
	{
		/// <summary>The name of each story category (eSTORY_MAIN_CATEGORY), sent as category_title.</summary>
		static readonly string[] kCategoryTitle = { "", "学園ストーリー", "アイドルストーリー", "イベントストーリー", "スペシャル" };

		/// <summary>(session) → object[] of CAsStory, every story of the master, status 1 when the player has read it.</summary>
		[Target("InformationService.getStoryList")]
		static CAsResult getStoryList(Call c)
		{
			List<object> list = new List<object>();
			foreach (CMstStory.CMstStoryData s in MasterData.Table<CMstStory>("mst_story").mst_story)
			{
				list.Add(new CAsStory
				{
					mst_story_id = s.id,
					mst_story_category_id = s.mst_story_category_id,
					mst_character_id = s.mst_character_id,
					mst_class_id = s.mst_class_id,
					title = s.title,
					category_title = s.mst_story_category_id < kCategoryTitle.Length ? kCategoryTitle[s.mst_story_category_id] : string.Empty,
					sub_no = s.sub_no,
					subtitle = s.subtitle,
					total_word_num = s.total_word_num,
					status = c.m_Player.m_ReadStories.Contains(s.id) ? (int)CStoryMain.eSTORY_STATUS.eREAD : (int)CStoryMain.eSTORY_STATUS.eUNREAD,
				});
			}
			return c.Ok(list.ToArray());
		}
	}
}
