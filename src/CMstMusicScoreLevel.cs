/*
 * Holds score level rows keyed by song, style and difficulty and reads the level for one such
 * triple.
 */
using UnityEngine;

public class CMstMusicScoreLevel
{
    public CMstMusicScoreLevel.CMstMusicScoreLevelData[] mst_music_score_level;

    public class CMstMusicScoreLevelData
    {
        public int id;

        public int mst_music_id;

        public int mst_style_id;

        public int mst_rhythm_difficulty_id;

        public int level;
    }

    /// <summary>
    /// Returns the level of the first row matching all three ids. It returns 0 when nothing
    /// matches, which a caller cannot tell apart from a stored level of 0.
    /// </summary>
    public int GetLevel(int a_mst_music_id, int a_mst_style_id, int a_mst_rhythm_difficulty_id)
    {
        for (int i = 0; i < this.mst_music_score_level.Length; i++)
        {
            if (this.mst_music_score_level[i].mst_music_id == a_mst_music_id && this.mst_music_score_level[i].mst_style_id == a_mst_style_id && this.mst_music_score_level[i].mst_rhythm_difficulty_id == a_mst_rhythm_difficulty_id)
            {
                return this.mst_music_score_level[i].level;
            }
        }
        return 0;
    }
}
