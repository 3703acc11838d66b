/*
 * Sends the costume-strengthening server requests. Scene start queues the wear-list and wear-set
 * requests together, and synthesis queues one synth request; each is added to m_Request for the
 * base class Update to track.
 */
using UnityEngine;

public class CCostumeStrengtheningNetwork : CSceneNetworkBase
{
	public enum eREQUEST_TYPE
	{
		eREQUEST_SCENESTART = 0,
		eREQUEST_SYNTHWEAR,
	};

	private CAsGetWearListRequest m_ReqGetWearList = new CAsGetWearListRequest();
	private CGetWearSetAllRequest m_ReqGetWearSetAll = new CGetWearSetAllRequest();
	private CAsSynthWearRequest m_ReqSynthWear = new CAsSynthWearRequest();

	// Use this for initialization
	void Start ()
	{
	}
	
	// Update is called once per frame
	void Update ()
	{
		base.Update();
	}

	public override void Request( int a_iType )
	{
		// Calls made while a batch is pending are ignored; the flag is set after the batch is
		// queued.
		if( m_bRequest == true )
		{
			return ;
		}

		switch((eREQUEST_TYPE) a_iType)
		{
		case eREQUEST_TYPE.eREQUEST_SCENESTART:
			CMonoSingleton<CNetworkManager>.Instance.Request(m_ReqGetWearList, 2);
			m_Request.Add(m_ReqGetWearList);
			
			CMonoSingleton<CNetworkManager>.Instance.Request(m_ReqGetWearSetAll, 2);
			m_Request.Add(m_ReqGetWearSetAll);
			break;
		case eREQUEST_TYPE.eREQUEST_SYNTHWEAR:
			CMonoSingleton<CNetworkManager>.Instance.Request(m_ReqSynthWear, 2);
			m_Request.Add(m_ReqSynthWear);
			break;
		}

		m_bRequest = true;
	}
	
	/// <summary>
	/// Must be called before Request(eREQUEST_SYNTHWEAR), since it fills the arguments of the
	/// reused synth request object.
	/// </summary>
	public void SetSynthWearArg(string a_source_usr_wear_id, string [] a_material_usr_wear_id)
	{
		m_ReqSynthWear.SetArg(a_source_usr_wear_id,a_material_usr_wear_id);
		// デバッグ出力
		Debug.Log("source_usr_wear_id:"+a_source_usr_wear_id);
		foreach(string id in a_material_usr_wear_id)
		{
			Debug.Log("material_usr_wear_id:"+id);
		}
	}
}
