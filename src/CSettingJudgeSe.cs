/// <summary>
/// Holds judge sound setting rows pairing a sound id with a sprite name.
/// </summary>
public class CSettingJudgeSe
{
    public CSettingJudgeSe.CSettingJudgeSeData[] setting_judge_se;

    public class CSettingJudgeSeData
    {
        public int ID;

        public int SeID;

        public string SpriteName;
    }
}
