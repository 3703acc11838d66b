/// <summary>
/// Holds plain id and name rows for styles.
/// </summary>
public class CMstStyle
{
    public CMstStyle.CMstStyleData[] mst_style;

    public class CMstStyleData
    {
        public int id;

        public string name;
    }
}
