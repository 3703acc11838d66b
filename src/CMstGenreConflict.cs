/*
 * Maps an ordered pair of genre ids to a decimal factor taken from a table of conflict rows.
 */
using UnityEngine;

public class CMstGenreConflict
{
    public CMstGenreConflict.CMstGenreConflictData[] mst_genre_conflict;

    public class CMstGenreConflictData
    {
        public int id;

        public int mst_genre_id1;

        public int mst_genre_id2;

        public int rate;
    }

    /// <summary>
    /// Scans every row without stopping, so if duplicates exist the last match wins. The pair is
    /// ordered, so (1,2) never matches a row stored as (2,1). A rate of 15 gives 1.5, and no match
    /// gives 0.
    /// </summary>
    public float GetGenreConflictConf(int a_genreID1, int a_genreID2)
    {
        float result = 0f;
        for (int i = 0; i < this.mst_genre_conflict.Length; i++)
        {
            if (this.mst_genre_conflict[i].mst_genre_id1 == a_genreID1 && this.mst_genre_conflict[i].mst_genre_id2 == a_genreID2)
            {
                result = (float)this.mst_genre_conflict[i].rate / 10f;
            }
        }
        return result;
    }
}
