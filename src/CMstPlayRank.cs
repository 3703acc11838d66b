/// <summary>
/// Holds plain id and name rows for play ranks.
/// </summary>
public class CMstPlayRank
{
    public CMstPlayRank.CMstPlayRankData[] mst_playrank;

    public class CMstPlayRankData
    {
        public int id;

        public string name;
    }
}
