/// <summary>
/// Holds story rows carrying category, season, event, character, class and reward data, and reads
/// the title, subtitle or sub number of one story by id.
/// </summary>
public class CMstStory
{
    public CMstStory.CMstStoryData[] mst_story;

    public class CMstStoryData
    {
        public int id;

        public int mst_story_category_id;

        public int mst_season_id;

        public int mst_event_id;

        public int mst_character_id;

        public int mst_class_id;

        public string title;

        public string sub_no;

        public string subtitle;

        public int total_word_num;

        public int mst_condition_id;

        public int script_resource_id;

        public int script_word_resource_id;

        public int auto_play_time;

        public int mst_reward_type_id;

        public int obj_id;

        public int obj_num;
    }

    /// <summary>
    /// Returns the title of the first row with the id, or null when the id is absent.
    /// </summary>
    public string GetStoryTitle(int a_mst_story_id)
    {
        for (int i = 0; i < this.mst_story.Length; i++)
        {
            if (this.mst_story[i].id == a_mst_story_id)
            {
                return this.mst_story[i].title;
            }
        }
        return null;
    }

    /// <summary>
    /// Same lookup as GetStoryTitle but reads subtitle; it also returns null on a missing id.
    /// </summary>
    public string GetStorySubTitle(int a_mst_story_id)
    {
        for (int i = 0; i < this.mst_story.Length; i++)
        {
            if (this.mst_story[i].id == a_mst_story_id)
            {
                return this.mst_story[i].subtitle;
            }
        }
        return null;
    }

    /// <summary>
    /// Same lookup but reads sub_no, which is a string, not a number. Returns null when the id is
    /// absent.
    /// </summary>
    public string GetStorySubNo(int a_mst_story_id)
    {
        for (int i = 0; i < this.mst_story.Length; i++)
        {
            if (this.mst_story[i].id == a_mst_story_id)
            {
                return this.mst_story[i].sub_no;
            }
        }
        return null;
    }
}
