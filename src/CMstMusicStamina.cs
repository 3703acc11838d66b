/*
 * Holds stamina rows keyed by song, style and difficulty and reads the stamina value for one
 * triple.
 */
using UnityEngine;

public class CMstMusicStamina
{
    public CMstMusicStamina.CMstMusicStaminaData[] mst_music_stamina;

    public class CMstMusicStaminaData
    {
        public int id;

        public int mst_music_id;

        public int mst_style_id;

        public int mst_rhythm_difficulty_id;

        public int stamina;
    }

    /// <summary>
    /// Returns the stamina of the first row matching all three ids. It returns 0 when none matches,
    /// which looks the same as a stored value of 0.
    /// </summary>
    public int GetStamina(int a_mst_music_id, int a_mst_style_id, int a_mst_rhythm_difficulty_id)
    {
        for (int i = 0; i < this.mst_music_stamina.Length; i++)
        {
            if (this.mst_music_stamina[i].mst_music_id == a_mst_music_id && this.mst_music_stamina[i].mst_style_id == a_mst_style_id && this.mst_music_stamina[i].mst_rhythm_difficulty_id == a_mst_rhythm_difficulty_id)
            {
                return this.mst_music_stamina[i].stamina;
            }
        }
        return 0;
    }
}
