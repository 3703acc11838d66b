/// <summary>
/// Holds plain id and name rows for rhythm difficulties.
/// </summary>
public class CMstRhythmDifficulty
{
    public CMstRhythmDifficulty.CMstRhythmDifficultyData[] mst_rhythm_difficulty;

    public class CMstRhythmDifficultyData
    {
        public int id;

        public string name;
    }
}
