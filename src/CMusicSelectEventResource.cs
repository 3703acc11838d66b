/// <summary>
/// Holds per-event music select data, each event naming a jacket and an icon texture by atlas id
/// and name, and finds one event by id.
/// </summary>
public class CMusicSelectEventResource
{
    public CMusicSelectEventResource.CEventData[] music_select_event_data;

    public class CTextureData
    {
        public int AtlasID;

        public string Name;
    }

    public class CEventData
    {
        public int EventID;

        public CMusicSelectEventResource.CTextureData Jacket;

        public CMusicSelectEventResource.CTextureData Icon;
    }

    /// <summary>
    /// Breaks on the first matching EventID. Returns null when the event is not listed, so Jacket
    /// and Icon must not be read without a check.
    /// </summary>
    public CMusicSelectEventResource.CEventData GetEventData(int a_EventID)
    {
        CMusicSelectEventResource.CEventData result = null;
        for (int i = 0; i < this.music_select_event_data.Length; i++)
        {
            if (this.music_select_event_data[i].EventID == a_EventID)
            {
                result = this.music_select_event_data[i];
                break;
            }
        }
        return result;
    }
}
