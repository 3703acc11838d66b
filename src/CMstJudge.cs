/// <summary>
/// Holds plain id and name rows for judge entries.
/// </summary>
public class CMstJudge
{
    public CMstJudge.CMstJudgeData[] mst_judge;

    public class CMstJudgeData
    {
        public int id;

        public string name;
    }
}
