/// <summary>
/// Holds per-idol sample voice data: a voice pack id and three arrays of cue ids.
/// </summary>
public class CSampleVoiceList
{
    public CSampleVoiceList.CSampleVoiceListData[] SampleVoiceListData;

    public class CQueListData
    {
        public int[] JSQue;

        public int[] JCQue;

        public int[] JKQue;
    }

    public class CSampleVoiceListData
    {
        public int IdoleID;

        public int VoicePackID;

        public CSampleVoiceList.CQueListData QueList;
    }
}
