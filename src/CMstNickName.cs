/// <summary>
/// Holds nickname rows with a name and a place value.
/// </summary>
public class CMstNickName
{
    public CMstNickName.CMstNickNameData[] mst_nickname;

    public class CMstNickNameData
    {
        public int id;

        public string name;

        public int place;
    }
}
