/// <summary>
/// Holds skill rows and looks up a skill's name by id.
/// </summary>
public class CMstSkill
{
    public CMstSkill.CMstSkillData[] mst_skill;

    public class CMstSkillData
    {
        public int id;

        public string name;
    }

    /// <summary>
    /// Returns the name of the first matching row. A missing id gives an empty string, not null.
    /// </summary>
    public string GetMstSkillName(int a_mst_skill_id)
    {
        for (int i = 0; i < this.mst_skill.Length; i++)
        {
            if (a_mst_skill_id == this.mst_skill[i].id)
            {
                return this.mst_skill[i].name;
            }
        }
        return string.Empty;
    }
}
