/// <summary>
/// Holds costume thumbnail rows keyed by costume and class. It finds one row and tells whether a
/// usable thumbnail exists for it.
/// </summary>
public class CMstWearThumbnail
{
    public CMstWearThumbnail.CMstWearThumbnailData[] mst_wear_thumbnail;

    public class CMstWearThumbnailData
    {
        public int id;

        public int mst_wear_id;

        public int mst_class_id;

        public int resource_id;

        public string sprite_name;
    }

    /// <summary>
    /// Returns the first row matching both the costume id and the class id, or null.
    /// </summary>
    public CMstWearThumbnail.CMstWearThumbnailData GetMstWearThumbnailData(int a_mst_wear_id, int a_mst_class_id)
    {
        CMstWearThumbnail.CMstWearThumbnailData[] array = this.mst_wear_thumbnail;
        for (int i = 0; i < array.Length; i++)
        {
            CMstWearThumbnail.CMstWearThumbnailData cMstWearThumbnailData = array[i];
            if (cMstWearThumbnailData.mst_wear_id == a_mst_wear_id)
            {
                if (cMstWearThumbnailData.mst_class_id == a_mst_class_id)
                {
                    return cMstWearThumbnailData;
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Convenience overload that looks up the row and then applies the data check below.
    /// </summary>
    public bool IsNullOrEmpty(int a_mst_wear_id, int a_mst_class_id)
    {
        CMstWearThumbnail.CMstWearThumbnailData mstWearThumbnailData = this.GetMstWearThumbnailData(a_mst_wear_id, a_mst_class_id);
        return this.IsNullOrEmpty(mstWearThumbnailData);
    }

    /// <summary>
    /// True when the row is missing, its resource_id is 0, or its sprite_name is null or empty. A
    /// thumbnail counts as usable only when all three tests pass.
    /// </summary>
    public bool IsNullOrEmpty(CMstWearThumbnail.CMstWearThumbnailData a_Data)
    {
        return a_Data == null || (a_Data.resource_id == 0 || string.IsNullOrEmpty(a_Data.sprite_name));
    }
}
