/// <summary>
/// Row container for stores with a type, visibility, display order and start and finish times kept
/// as unparsed strings.
/// </summary>
public class CMstItemStore
{
    public CMstItemStore.CMstItemStoreData[] mst_item_store;

    public class CMstItemStoreData
    {
        public int id;

        public string name;

        public int type;

        public int resource_id;

        public string sprite_name;

        public int visible;

        public int display_order;

        public string start_datetime;

        public string finish_datetime;
    }
}
