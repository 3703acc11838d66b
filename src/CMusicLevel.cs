/*
 * Shows a level as a row of sprites: the first a_Level use one sprite name and the rest the other,
 * so level 3 on five slots gives three and two.
 */
using UnityEngine;

public class CMusicLevel : MonoBehaviour {
    [SerializeField]
    private UISprite[] m_LevelObj;

    public void SetLevel(int a_Level)
    {
        for (int i = 0; i < m_LevelObj.Length; i++)
        {
            if (i < a_Level)
            {
                m_LevelObj[i].spriteName = "tex_07acti_dificon_01";
            }
            else
            {
                m_LevelObj[i].spriteName = "tex_07acti_dificon_02";
            }
        }
    }
}
