/// <summary>
/// Holds song rows that link a genre, tempo, play length and several resource ids, and finds a song
/// by its id.
/// </summary>
public class CMstMusic
{
    public CMstMusic.CMstMusicData[] mst_music;

    public class CMstMusicData
    {
        public int id;

        public string name;

        public int mst_genre_id;

        public int bpm;

        public int play_seconds;

        public int resource_id;

        public string sprite_name;

        public int bg_resource_id;

        public int bg_motion_resource_id;

        public int effect_resource_id;

        public int sound_pack_resource_id;

        public int bgm_resource_id;
    }

    /// <summary>
    /// Linear scan that returns the first row with the id, or null. A later row that repeats the id
    /// is never returned.
    /// </summary>
    public CMstMusic.CMstMusicData GetMusicData(int a_id)
    {
        for (int i = 0; i < this.mst_music.Length; i++)
        {
            if (this.mst_music[i].id == a_id)
            {
                return this.mst_music[i];
            }
        }
        return null;
    }
}
