/*
 * Live fes panel of the activity hub. Setup builds one CEventIcon per entry in the shared event
 * list under m_IconRoot, or shows the no-event window when the list is empty.
 */
using UnityEngine;

public class CLiveFes : CWindowBase
{
    [SerializeField]
    private GameObject m_IconRoot;
    [SerializeField]
    private GameObject m_Icon;
    [SerializeField]
    private GameObject m_NoneEventWindow;


    public void Setup()
    {
        CEventParam _EventParam = CMonoSingleton<CParamManager>.Instance.m_EventParam;

        // An empty list shows m_NoneEventWindow and creates no icons.
        if( _EventParam.m_EventList.Count == 0 )
        {
            m_NoneEventWindow.SetActive( true );
        }
        else
        {
            // Icons of an earlier call are removed first, so every call shows one set.
            foreach( Transform _Old in m_IconRoot.transform )
            {
                Destroy( _Old.gameObject );
            }
            for( int i=0; i<_EventParam.m_EventList.Count; i++ )
            {
                GameObject _Obj = Instantiate( m_Icon ) as GameObject;
                _Obj.GetComponent<CEventIcon>().Setup( _EventParam.m_EventList[i] );

                Transform _Icon = _Obj.GetComponent<Transform>();
                // Parenting keeps the world placement, so the local position, rotation and scale
                // are then reset to fit the root.
                _Icon.parent = m_IconRoot.transform;
                _Icon.localPosition = Vector3.zero;
                _Icon.localRotation = Quaternion.identity;
                _Icon.localScale = Vector3.one;
                // Activated explicitly, so the copy shows even when the template object is kept
                // inactive.
                _Obj.SetActive( true );

                Vector3 _Pos;
                _Pos.x = 55.0f;
                // Icons stack downward 125 units apart, starting at y 115 and x 55: i=0 sits at
                // 115, i=1 at -10, i=2 at -135.
                _Pos.y = 115 - ( 125 * i );
                _Pos.z = 0.0f;
                _Icon.localPosition = _Pos;
            }
        }
    }
}
