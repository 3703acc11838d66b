using System;
using UnityEngine;

/// <summary>
/// Holds result-screen motion, camera, voice and offset entries nested by idol, then class, then
/// rank. It picks one entry at random, weighted by each entry's Percent.
/// </summary>
public class CResultResource
{
    public CResultResource.CIdolDataList[] ResultResource;

    public class CData
    {
        public int ChrMot;

        public int CamMot;

        public int QueID;

        public float OffsetZ;

        public float OffsetY;

        public int Rank;

        public float OffsetX;

        public int Percent;

        public int LipPack;

        public int VoicePack;

        public float RotateY;
    }

    public class CClassDataList
    {
        public int ClassID;

        public CResultResource.CData[] DataList;
    }

    public class CIdolDataList
    {
        public int IdolID;

        public CResultResource.CClassDataList[] ClassList;
    }

    /// <summary>
    /// If no idol or class matches, index 0 is used instead, so the first idol's or first class's
    /// data is returned rather than null. The result is null only when the chosen class has no
    /// entry of the requested rank.
    /// </summary>
    public CResultResource.CData GetData(int a_IdolID, int a_ClassID, int a_Rank)
    {
        CResultResource.CData result = null;
        int idolIndex = 0;
        for (int i = 0; i < this.ResultResource.Length; i++)
        {
            if (this.ResultResource[i].IdolID == a_IdolID)
            {
                idolIndex = i;
                break;
            }
        }
        int classIndex = 0;
        for (int j = 0; j < this.ResultResource[idolIndex].ClassList.Length; j++)
        {
            if (this.ResultResource[idolIndex].ClassList[j].ClassID == a_ClassID)
            {
                classIndex = j;
                break;
            }
        }
        // Random.Range with integer bounds excludes the max, so the draw is between 0 and 99.
        int draw = UnityEngine.Random.Range(0, 100);
        int percentSum = 0;
        // Adds up Percent over entries of the requested rank until the running total reaches the
        // draw. With percents 30 and 70 and a draw of 45, the first entry stops at 30 and the
        // second at 100, so the second is picked. If the percents never reach the draw, the last
        // matching entry is returned.
        for (int k = 0; k < this.ResultResource[idolIndex].ClassList[classIndex].DataList.Length; k++)
        {
            if (this.ResultResource[idolIndex].ClassList[classIndex].DataList[k].Rank == a_Rank)
            {
                result = this.ResultResource[idolIndex].ClassList[classIndex].DataList[k];
                percentSum += result.Percent;
                if (percentSum >= draw)
                {
                    break;
                }
            }
        }
        return result;
    }
}
