/// <summary>
/// Holds rows linking a costume and a character to an emotion and a value.
/// </summary>
public class CMstWearReaction
{
    public CMstWearReaction.CMstWearReactionData[] mst_wear_reaction;

    public class CMstWearReactionData
    {
        public int id;

        public int mst_wear_id;

        public int mst_character_id;

        public int emotion;

        public int value;
    }
}
