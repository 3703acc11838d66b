using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Costume resource rows; Setup regroups them by costume, then character, then colour.
/// </summary>
public class CMstWearResource
{
    public CMstWearResource.CMstWearResourceData[] mst_wear_resource;

    public class CMstWearResourceData
    {
        public int id;

        public int mst_wear_id;

        public int mst_character_id;

        public int mst_wear_color_id;

        public int mst_class_id;

        public int resource_id;
    }

    /// <summary>
    /// Rebuilds the costume resource index in the costume param store, replacing what was there
    /// before.
    /// </summary>
    public void Setup()
    {
        // Distinct costume ids in first-seen order; that order decides the order in which entries
        // are added.
        List<int> list = new List<int>();
        CMstWearResource.CMstWearResourceData[] array = this.mst_wear_resource;
        for (int i = 0; i < array.Length; i++)
        {
            CMstWearResource.CMstWearResourceData cMstWearResourceData = array[i];
            if (!list.Contains(cMstWearResourceData.mst_wear_id))
            {
                list.Add(cMstWearResourceData.mst_wear_id);
            }
        }
        // Cleared before adding so that calling Setup again does not leave duplicate entries.
        CMonoSingleton<CParamManager>.Instance.m_CostumeParam.ClearMstWearResource();
        using (List<int>.Enumerator enumerator = list.GetEnumerator())
        {
            while (enumerator.MoveNext())
            {
                int MstWearID = enumerator.Current;
                CCostumeParam.stMstWearResource stMstWearResource = new CCostumeParam.stMstWearResource();
                CMstWearResource.CMstWearResourceData[] array2 = (from a in this.mst_wear_resource
                                                                  where a.mst_wear_id == MstWearID
                                                                  select a).ToArray<CMstWearResource.CMstWearResourceData>();
                // Distinct colour ids and character ids within this costume, each in first-seen
                // order.
                List<int> list2 = new List<int>();
                List<int> list3 = new List<int>();
                CMstWearResource.CMstWearResourceData[] array3 = array2;
                for (int j = 0; j < array3.Length; j++)
                {
                    CMstWearResource.CMstWearResourceData cMstWearResourceData2 = array3[j];
                    if (!list2.Contains(cMstWearResourceData2.mst_wear_color_id))
                    {
                        list2.Add(cMstWearResourceData2.mst_wear_color_id);
                    }
                    if (!list3.Contains(cMstWearResourceData2.mst_character_id))
                    {
                        list3.Add(cMstWearResourceData2.mst_character_id);
                    }
                }
                stMstWearResource.mst_wear_id = MstWearID;
                stMstWearResource.wear_resource_list = new CAsMstWearResource[list3.Count];
                for (int k = 0; k < list3.Count; k++)
                {
                    int iCharaID = list3[k];
                    stMstWearResource.wear_resource_list[k] = new CAsMstWearResource();
                    stMstWearResource.wear_resource_list[k].mst_character_id = iCharaID;
                    CMstWearResource.CMstWearResourceData[] array4 = (from a in array2
                                                                      where a.mst_character_id == iCharaID
                                                                      select a).ToArray<CMstWearResource.CMstWearResourceData>();
                    // Each character gets one slot per colour found anywhere in the costume, so a
                    // colour that character lacks still gets a slot, holding an empty resource_id
                    // array.
                    stMstWearResource.wear_resource_list[k].wear_color_resource = new CAsMstWearColorResource[list2.Count];
                    int jj = 0;
                    while (jj < list2.Count)
                    {
                        stMstWearResource.wear_resource_list[k].wear_color_resource[jj] = new CAsMstWearColorResource();
                        CMstWearResource.CMstWearResourceData[] colorData = (from a in array4
                                                                             where a.mst_wear_color_id == list2[jj]
                                                                             select a).ToArray<CMstWearResource.CMstWearResourceData>();
                        // Resources are sorted by class id ascending, so index 0 is the lowest
                        // class. A costume whose characters use classes 1 and 3 gives resource_id
                        // [class1, class3].
                        Array.Sort<CMstWearResource.CMstWearResourceData>(colorData, (CMstWearResource.CMstWearResourceData a, CMstWearResource.CMstWearResourceData b) => a.mst_class_id - b.mst_class_id);
                        stMstWearResource.wear_resource_list[k].wear_color_resource[jj].mst_wear_color_id = list2[jj];
                        stMstWearResource.wear_resource_list[k].wear_color_resource[jj].resource_id = new int[colorData.Length];
                        for (int l = 0; l < colorData.Length; l++)
                        {
                            stMstWearResource.wear_resource_list[k].wear_color_resource[jj].resource_id[l] = colorData[l].resource_id;
                        }
                        jj++;
                    }
                }
                CMonoSingleton<CParamManager>.Instance.m_CostumeParam.AddMstWearResource(stMstWearResource);
            }
        }
    }
}
