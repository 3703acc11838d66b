/*
 * Holds wait-time rows keyed by a text fragment and picks a wait time by matching that fragment
 * inside a given name.
 */
using System;

public class CMusicWaitList
{
    public CMusicWaitList.CMusicWaitData[] music_wait_data;

    public class CMusicWaitData
    {
        public string Hard;

        public int WaitTime;
    }

    /// <summary>
    /// Matches by substring with IndexOf, not by equality. The first listed row whose Hard text
    /// occurs anywhere in a_HardName wins, so more specific fragments must be listed before shorter
    /// ones they contain. Rows with a null Hard are skipped. Returns 0 when the table is null or
    /// nothing matches.
    /// </summary>
    public int GetWaitTime(string a_HardName)
    {
        int result = 0;
        if (this.music_wait_data != null)
        {
            for (int i = 0; i < this.music_wait_data.Length; i++)
            {
                if (this.music_wait_data[i].Hard != null)
                {
                    if (a_HardName.IndexOf(this.music_wait_data[i].Hard) >= 0)
                    {
                        result = this.music_wait_data[i].WaitTime;
                        break;
                    }
                }
            }
        }
        return result;
    }
}
