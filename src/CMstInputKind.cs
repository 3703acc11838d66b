/// <summary>
/// Holds input kind rows and finds one of them by name.
/// </summary>
public class CMstInputKind
{
    public CMstInputKind.CMstInputKindData[] mst_input_kind;

    /// <summary>
    /// Returns the first row whose name equals the argument exactly (ordinal string equality), or
    /// null when none matches.
    /// </summary>
    public CMstInputKind.CMstInputKindData GetKindData(string name)
    {
        for (int i = 0; i < this.mst_input_kind.Length; i++)
        {
            if (this.mst_input_kind[i].name == name)
            {
                return this.mst_input_kind[i];
            }
        }
        return null;
    }

    public class CMstInputKindData
    {
        public int id;
        public string name;
    }
}
