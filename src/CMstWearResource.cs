/*
 * Rebuilds a nested resource lookup in the shared costume parameters from a flat table of rows.
 * Each row ties a costume, a character, a color and a class to a resource id. Setup first clears
 * the stored entries, then adds one entry per distinct costume. Inside each entry, characters hold
 * per-color arrays of resource ids. The table must be loaded before Setup runs, and each run
 * replaces what an earlier run added.
 */
using System;
using System.Collections.Generic;
using System.Linq;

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
    /// Work grows with the table size times the number of distinct costumes, because each costume
    /// filters the full table again, and each character and color then filter that costume's subset
    /// again.
    /// </summary>
    public void Setup()
    {
        // Distinct costume ids in order of first appearance. This order becomes the order in which
        // entries are added.
        List<int> wearIdList = new List<int>();
        CMstWearResource.CMstWearResourceData[] resources = this.mst_wear_resource;
        for (int i = 0; i < resources.Length; i++)
        {
            CMstWearResource.CMstWearResourceData resource = resources[i];
            if (!wearIdList.Contains(resource.mst_wear_id))
            {
                wearIdList.Add(resource.mst_wear_id);
            }
        }
        // Clearing before any add is what keeps repeated calls from piling up duplicate entries in
        // the shared parameters.
        CMonoSingleton<CParamManager>.Instance.m_CostumeParam.ClearMstWearResource();
        using (List<int>.Enumerator enumerator = wearIdList.GetEnumerator())
        {
            while (enumerator.MoveNext())
            {
                int MstWearID = enumerator.Current;
                CCostumeParam.stMstWearResource stMstWearResource = new CCostumeParam.stMstWearResource();
                CMstWearResource.CMstWearResourceData[] wearData = (from a in this.mst_wear_resource
                                                                    where a.mst_wear_id == MstWearID
                                                                    select a).ToArray<CMstWearResource.CMstWearResourceData>();
                // Color ids are gathered across all characters of this costume, not per character.
                List<int> colorIdList = new List<int>();
                List<int> charaIdList = new List<int>();
                CMstWearResource.CMstWearResourceData[] wearResources = wearData;
                for (int j = 0; j < wearResources.Length; j++)
                {
                    CMstWearResource.CMstWearResourceData wearResource = wearResources[j];
                    if (!colorIdList.Contains(wearResource.mst_wear_color_id))
                    {
                        colorIdList.Add(wearResource.mst_wear_color_id);
                    }
                    if (!charaIdList.Contains(wearResource.mst_character_id))
                    {
                        charaIdList.Add(wearResource.mst_character_id);
                    }
                }
                stMstWearResource.mst_wear_id = MstWearID;
                // One slot per distinct character, in order of first appearance within this
                // costume's rows.
                stMstWearResource.wear_resource_list = new CAsMstWearResource[charaIdList.Count];
                for (int k = 0; k < charaIdList.Count; k++)
                {
                    int iCharaID = charaIdList[k];
                    stMstWearResource.wear_resource_list[k] = new CAsMstWearResource();
                    stMstWearResource.wear_resource_list[k].mst_character_id = iCharaID;
                    CMstWearResource.CMstWearResourceData[] charaData = (from a in wearData
                                                                         where a.mst_character_id == iCharaID
                                                                         select a).ToArray<CMstWearResource.CMstWearResourceData>();
                    // Every character gets one slot for each color seen on the costume. If a
                    // character has no row for a color, that slot's resource_id array has length
                    // 0.
                    stMstWearResource.wear_resource_list[k].wear_color_resource = new CAsMstWearColorResource[colorIdList.Count];
                    int jj = 0;
                    while (jj < colorIdList.Count)
                    {
                        stMstWearResource.wear_resource_list[k].wear_color_resource[jj] = new CAsMstWearColorResource();
                        CMstWearResource.CMstWearResourceData[] colorData = (from a in charaData
                                                                             where a.mst_wear_color_id == colorIdList[jj]
                                                                             select a).ToArray<CMstWearResource.CMstWearResourceData>();
                        // Orders the rows by class id ascending, so index l of resource_id holds
                        // the l-th smallest class present. For example, rows with classes 3, 1 and
                        // 2 produce their resources in the order for 1, 2, 3. Array.Sort is not
                        // stable, so rows sharing a class id can come out in any order.
                        Array.Sort<CMstWearResource.CMstWearResourceData>(colorData, (CMstWearResource.CMstWearResourceData a, CMstWearResource.CMstWearResourceData b) => a.mst_class_id - b.mst_class_id);
                        stMstWearResource.wear_resource_list[k].wear_color_resource[jj].mst_wear_color_id = colorIdList[jj];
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
