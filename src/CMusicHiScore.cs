/*
 * Writes a score as digit sprites, least significant digit first, with element 0 showing the ones
 * digit. For example, 1234 on five sprites shows 4, 3, 2, 1, 0, and digits beyond the array length
 * are dropped.
 */
using UnityEngine;

public class CMusicHiScore : MonoBehaviour {
    [SerializeField]
    private UISprite[] m_ScoreObj;

    string[] ScoreList = 
    {
        "tex_10gmain_main_cnt_00", 
        "tex_10gmain_main_cnt_01", 
        "tex_10gmain_main_cnt_02", 
        "tex_10gmain_main_cnt_03", 
        "tex_10gmain_main_cnt_04", 
        "tex_10gmain_main_cnt_05", 
        "tex_10gmain_main_cnt_06",
        "tex_10gmain_main_cnt_07",
        "tex_10gmain_main_cnt_08",
        "tex_10gmain_main_cnt_09",
    };

    public void SetScore(long a_Score)
    {
        long Score = a_Score;
        int Num = 0;

        for (int i = 0; i < m_ScoreObj.Length; i++) {
            Num = (int)(Score % 10);
            m_ScoreObj[i].spriteName = ScoreList[Num];
            Score /= 10;
        }
    }
}
