/// <summary>
/// Holds voice sample setting rows giving a character, a pack and three class values.
/// </summary>
public class CSettingVoiceSample
{
    public class CSettingVoiceSampleData
    {
        public int ID;

        public int Chara;

        public int Pack;

        public int ClassS;

        public int ClassC;

        public int ClassK;
    }

    public CSettingVoiceSample.CSettingVoiceSampleData[] setting_voice_sample;
}
