/// <summary>
/// Holds stamina heal voice rows giving a character, a pack and three class values.
/// </summary>
public class CStaminaHealVoice
{
    public CStaminaHealVoice.CStaminaHealVoiceData[] stamina_heal_voice;

    public class CStaminaHealVoiceData
    {
        public int ID;

        public int Chara;

        public int Pack;

        public int ClassS;

        public int ClassC;

        public int ClassK;
    }
}
