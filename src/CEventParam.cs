/*
 * Holds the event list and the chosen event id; GetEventData returns the entry whose mst_event_id
 * equals m_SelectMstEventID, or null.
 */
using System.Collections.Generic;

public class CEventParam
{
	//イベントのマスタID
	public int m_SelectMstEventID;
	public CAsGetEventTopData m_TopData;
	public List<CAsGetEventList> m_EventList = new List<CAsGetEventList>();


	public CEventParam(){}

	
	/// <summary>
	/// Appends two sample events without clearing, so a second call leaves four entries.
	/// </summary>
	public void DummyInit()
	{
		int[] mstEventID = new int[2]{1,2};
		string[] name = new string[2]{"クリスマス","バレンタイン"};
		for(int i = 0;i < 2;i ++)
		{
			CAsGetEventList tmp = new CAsGetEventList();
			tmp.mst_event_id = mstEventID[i];
			tmp.name = name[i];
			tmp.move_scene = 2;
			
			m_EventList.Add(tmp);
		}
	}
	
	public CAsGetEventList GetEventData()
	{
		for(int i = 0;i < m_EventList.Count;i ++)
		{
			if(m_EventList[i].mst_event_id == m_SelectMstEventID)
			{
				return m_EventList[i];
			}
		}
		return null;
	}
}
