/// <summary>
/// Holds per-character resource rows for songs and returns the row matching a song, a character and
/// a class together.
/// </summary>
public class CMstMusicCharacterResource
{
    public CMstMusicCharacterResource.CMstMusicCharacterData[] mst_music_character_resource;

    public class CMstMusicCharacterData
    {
        public int id;

        public int mst_music_id;

        public int mst_character_id;

        public int mst_class_id;

        public int motion_resource_id;

        public int motion_camera_resource_id;

        public int sound_pack_resource_id;

        public int song_word_resource_id;

        public int lip_resource_id;
    }

    /// <summary>
    /// All three ids must match. The loop breaks on the first hit, so an earlier row shadows any
    /// later duplicate. Returns null when no row matches, so callers must check it before reading
    /// resource ids.
    /// </summary>
    public CMstMusicCharacterResource.CMstMusicCharacterData GetData(int a_MusicID, int a_ChrID, int a_ClassID)
    {
        CMstMusicCharacterResource.CMstMusicCharacterData result = null;
        for (int i = 0; i < this.mst_music_character_resource.Length; i++)
        {
            CMstMusicCharacterResource.CMstMusicCharacterData data = this.mst_music_character_resource[i];
            if (data.mst_music_id == a_MusicID && data.mst_character_id == a_ChrID && data.mst_class_id == a_ClassID)
            {
                result = data;
                break;
            }
        }
        return result;
    }
}
