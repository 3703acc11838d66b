/// <summary>
/// Row container for stone store products: platform value, amount, price, product id, display
/// order, sale type, buy limit and a start and finish time as strings.
/// </summary>
public class CMstStoneStore
{
    public CMstStoneStore.CMstStoneStoreData[] mst_stone_store;

    public class CMstStoneStoreData
    {
        public int id;

        public int os;

        public int store_amoount;

        public int price;

        public int resource_id;

        public string sprite_name;

        public string product_id;

        public int display_order;

        public int sale_type;

        public int buy_limit;

        public string start_datetime;

        public string finish_datetime;
    }
}
