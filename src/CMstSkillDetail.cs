/// <summary>
/// Holds skill detail rows, one per skill and level. It finds the row for a skill at a given level
/// and finds the highest level stored for a skill.
/// </summary>
public class CMstSkillDetail
{
    public CMstSkillDetail.CMstSkillDetailData[] mst_skill_detail;

    public class CMstSkillDetailData
    {
        public int id;

        public int mst_skill_id;

        public int level;

        public string effect;

        public int effect_time;

        public string cond;

        public int skill_effect_id;

        public int start_skill_condition_id;

        public int effect_skill_condition_id;

        public int finish_skill_condition_id;

        public int resource_id;

        public string sprite_name;

        public string detail;
    }

    /// <summary>
    /// Both the skill id and the level must match. Returns the first such row, or null if that
    /// level is not stored for the skill.
    /// </summary>
    public CMstSkillDetail.CMstSkillDetailData GetMstSkillDetail(int a_mst_skill_id, int a_level)
    {
        for (int i = 0; i < this.mst_skill_detail.Length; i++)
        {
            if (a_mst_skill_id == this.mst_skill_detail[i].mst_skill_id && a_level == this.mst_skill_detail[i].level)
            {
                return this.mst_skill_detail[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Keeps the largest level seen for the skill. Starting from 0 means an unknown skill returns
    /// 0, and levels of 0 or below never raise the result. For example, rows at levels 1, 3 and 2
    /// give 3.
    /// </summary>
    public int GetMstSkillMaxLevel(int a_mst_skill_id)
    {
        int num = 0;
        for (int i = 0; i < this.mst_skill_detail.Length; i++)
        {
            if (a_mst_skill_id == this.mst_skill_detail[i].mst_skill_id && num < this.mst_skill_detail[i].level)
            {
                num = this.mst_skill_detail[i].level;
            }
        }
        return num;
    }
}
