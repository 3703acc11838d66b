/// <summary>
/// Skill condition rows that share a skill_condition_id and carry or_group_num and and_num fields
/// next to a type, a param and a count.
/// </summary>
public class CMstSkillCondition
{
    public CMstSkillCondition.CMstSkillConditionData[] mst_skill_condition;

    public class CMstSkillConditionData
    {
        public int id;

        public int skill_condition_id;

        public int or_group_num;

        public int and_num;

        public int condition_type;

        public int param;

        public int num;
    }
}
