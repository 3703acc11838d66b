/// <summary>
/// Holds rows pairing a costume level with an experience value and finds the row for a level.
/// </summary>
public class CMstWearExperience
{
    public CMstWearExperience.CMstWearExperienceData[] mst_wear_experience;

    public class CMstWearExperienceData
    {
        public int id;

        public int level;

        public int experience;
    }

    public CMstWearExperience.CMstWearExperienceData GetWearExperienceData(int a_level)
    {
        for (int i = 0; i < this.mst_wear_experience.Length; i++)
        {
            if (this.mst_wear_experience[i].level == a_level)
            {
                return this.mst_wear_experience[i];
            }
        }
        // Falls back to the first row when the level is not found, so an unknown level still
        // returns data instead of null.
        return this.mst_wear_experience[0];
    }
}
