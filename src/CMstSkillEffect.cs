/*
 * Collects skill effect rows sharing a skill_effect_id, each row carrying an order number, an
 * effect type, a param and a count.
 */
using System.Collections.Generic;

public class CMstSkillEffect
{
    public CMstSkillEffect.CMstSkillEffectData[] mst_skill_effect;

    public class CMstSkillEffectData
    {
        public int id;

        public int skill_effect_id;

        public int order_num;

        public int effect_type;

        public int param;

        public int num;
    }

    /// <summary>
    /// Returns every matching row in table order, without sorting by order_num. When nothing
    /// matches it returns an empty list rather than null.
    /// </summary>
    public List<CMstSkillEffect.CMstSkillEffectData> GetSkillEffectData(int a_SkillEffectId)
    {
        List<CMstSkillEffect.CMstSkillEffectData> list = new List<CMstSkillEffect.CMstSkillEffectData>();
        for (int i = 0; i < this.mst_skill_effect.Length; i++)
        {
            if (this.mst_skill_effect[i].skill_effect_id == a_SkillEffectId)
            {
                list.Add(this.mst_skill_effect[i]);
            }
        }
        return list;
    }
}
