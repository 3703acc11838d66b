/*
 * Button data for one event in the live fes list. It holds the event entry, shows its name, and
 * gives its id to CActivityMain.LiveFesToEvent.
 */
using UnityEngine;

public class CEventIcon : MonoBehaviour
{
    [SerializeField]
    private UILabel m_Label;

    private CAsGetEventList m_EventList;


    public void Setup( CAsGetEventList a_EventList )
    {
        m_EventList = a_EventList;
        m_Label.text = m_EventList.name;
        m_Label.MakePixelPerfect();
    }

    public int GetEventID()
    {
        return m_EventList.mst_event_id;
    }
}
