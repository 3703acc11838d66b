using System;
using UnityEngine;

/// <summary>
/// Holds scene resource and part node lists and maps a target type number to a category value from
/// a fixed table.
/// </summary>
public class CScenePartsReference
{
    public enum eTargetType
    {
        eUI_SPRITE,
        eUI_LABEL,
        eUI_TEXTURE,
        eANIMATOR,
        eMAX
    }

    public class CResourceData
    {
        public int Id;

        public int Type;

        public int Resource_Id;
    }

    public class CPartsData
    {
        public string Node;

        public int Resource_Id;

        public string OptionString;
    }

    public CScenePartsReference.CResourceData[] ResourceData;

    public CScenePartsReference.CPartsData[] PartsData;

    /// <summary>
    /// Four entries, the same count as the eTargetType values before eMAX.
    /// </summary>
    private int[] m_CategoryList = new int[]
    {
        2,
        14,
        2,
        6
    };

    /// <summary>
    /// Returns the table entry for an index from 0 to 3, and -1 for any negative or larger value.
    /// </summary>
    public int GetCategory(int a_type)
    {
        int result = -1;
        if (a_type >= 0)
        {
            if (a_type < this.m_CategoryList.Length)
            {
                result = this.m_CategoryList[a_type];
            }
        }
        return result;
    }
}
