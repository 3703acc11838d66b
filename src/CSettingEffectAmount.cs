/// <summary>
/// Holds rows pairing an effect amount setting id with a sprite name.
/// </summary>
public class CSettingEffectAmount
{
    public CSettingEffectAmount.CSettingEffectAmountData[] setting_effect_amount;

    public class CSettingEffectAmountData
    {
        public int ID;

        public string SpriteName;
    }
}
