/// <summary>
/// Holds note-chart rows keyed by song, style and difficulty, including a total note count, and
/// finds one row by that triple.
/// </summary>
public class CMstMusicNote
{
    public CMstMusicNote.CMstMusicNoteData[] mst_music_notes;

    public class CMstMusicNoteData
    {
        public int id;

        public int mst_music_id;

        public int mst_style_id;

        public int mst_rhythm_difficulty_id;

        public int param;

        public int anime;

        public int total_notes;
    }

    /// <summary>
    /// Returns the first row matching all three ids, or null. A row that matches only one or two of
    /// the ids is skipped.
    /// </summary>
    public CMstMusicNote.CMstMusicNoteData GetNoteData(int a_mst_music_id, int a_mst_style_id, int a_mst_rhythm_difficulty_id)
    {
        for (int i = 0; i < this.mst_music_notes.Length; i++)
        {
            if (this.mst_music_notes[i].mst_music_id == a_mst_music_id && this.mst_music_notes[i].mst_style_id == a_mst_style_id && this.mst_music_notes[i].mst_rhythm_difficulty_id == a_mst_rhythm_difficulty_id)
            {
                return this.mst_music_notes[i];
            }
        }
        return null;
    }
}
