/// <summary>
/// Holds plain id and name rows for rhythm marker types.
/// </summary>
public class CMstRhythmMarkerType
{
    public CMstRhythmMarkerType.CMstRhythmMarkerTypeData[] mst_rhythm_marker_type;

    public class CMstRhythmMarkerTypeData
    {
        public int id;

        public string name;
    }
}
