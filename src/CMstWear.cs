/// <summary>
/// Holds costume rows with catalog data, rarity, skill, genre, note adjustments, rewards and growth
/// settings. It reads a whole row or its initial max level by wear id.
/// </summary>
public class CMstWear
{
    public CMstWear.CMstWearData[] mst_wear;

    public class CMstWearData
    {
        public int id;

        public int catalog_no;

        public string name;

        public string read_name;

        public int mst_wear_part_id;

        public int accessory_mst_wear_part_id_bits;

        public string description;

        public int resource_id;

        public string sprite_name;

        public int mst_wear_rarity_id;

        public int mst_skill_id;

        public int skill_level;

        public int mst_genre_id;

        public int vocal_notes_adjust;

        public int rhythm_notes_adjust;

        public int dance_notes_adjust;

        public int influence_notes_adjust;

        public int experience;

        public int coin;

        public int stone_crumb;

        public int level_initial;

        public int max_level_initial;

        public int grade_initial;

        public int max_grade;

        public int levelup_pattern;

        public int excess_growthup_pattern;

        public int gradeup_pattern;

        public int experience_type;
    }

    /// <summary>
    /// Returns the first row whose id matches, or null when none does.
    /// </summary>
    public CMstWear.CMstWearData GetMstWearData(int a_mst_wear_id)
    {
        for (int i = 0; i < this.mst_wear.Length; i++)
        {
            if (a_mst_wear_id == this.mst_wear[i].id)
            {
                return this.mst_wear[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Unlike GetMstWearData, this scan does not stop at a hit, so the last row with the id
    /// supplies the value. Returns 0 when the id is absent.
    /// </summary>
    public int GetMaxLvInitValue(int a_mst_wear_id)
    {
        int result = 0;
        for (int i = 0; i < this.mst_wear.Length; i++)
        {
            if (a_mst_wear_id == this.mst_wear[i].id)
            {
                result = this.mst_wear[i].max_level_initial;
            }
        }
        return result;
    }
}
