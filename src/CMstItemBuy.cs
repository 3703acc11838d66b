/// <summary>
/// Row container for buyable items, each linked to a store by mst_item_store_id, with visibility,
/// display order, a buy limit and a start and finish time kept as raw strings.
/// </summary>
public class CMstItemBuy
{
    public CMstItemBuy.CMstItemBuyData[] mst_item_buy;

    public class CMstItemBuyData
    {
        public int id;

        public string name;

        public int mst_item_store_id;

        public int resource_id;

        public string sprite_name;

        public int visible;

        public int display_order;

        public int buy_limit;

        public int stone_num;

        public string start_datetime;

        public string finish_datetime;
    }
}
