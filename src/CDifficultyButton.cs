/*
 * Shows the cursor and moves it to the world position of the chosen button; a_Index must be a
 * valid index into m_Button.
 */
using UnityEngine;

public class CDifficultyButton : MonoBehaviour {
    [SerializeField]
    private GameObject[] m_Button;
    [SerializeField]
    private GameObject m_Cursor;
    
    public void SetCursor(int a_Index)
    {
        m_Cursor.SetActive(true);
        m_Cursor.transform.position = m_Button[a_Index].transform.position;
    }
}
