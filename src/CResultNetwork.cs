/*
 * Sends the result scene's server requests through the network manager. Request ignores new calls
 * while m_bRequest is set. Otherwise it maps the type to one prebuilt request object, sends it,
 * adds it to the base class's m_Request list and then sets the flag. Update calls the base class
 * Update.
 */
using UnityEngine;

public class CResultNetwork : CSceneNetworkBase
{
    CAsGetMyCharacterRequest m_ReqMyCharacter = new CAsGetMyCharacterRequest();
    CGetNowPlayerStatusAllRequest m_ReqNowPlayerStatusAll = new CGetNowPlayerStatusAllRequest();
    CAsGetWearListRequest m_ReqGetWearList = new CAsGetWearListRequest();
    CAcceptPresentBoxRequest m_AcceptPresentBox = new CAcceptPresentBoxRequest();
    CSellMstWearRequest m_SellMstWear = new CSellMstWearRequest();
    CExpandAndAcceptCommonClosetRequest m_ExpandAndAcceptCommonCloset = new CExpandAndAcceptCommonClosetRequest();
    CGetOpenMusicListRequest m_ReqOpenMusicList = new CGetOpenMusicListRequest();
    public enum eREQUEST_TYPE
    {
        eREQUEST_TO_RESULT = 0,
        eREQUEST_TO_PRESENTBOX,
        eREQUEST_TO_SELL,
        eREQUEST_TO_EXPAND,
    }

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		base.Update();
	}

    public override void Request(int a_iType)
    {
        // A call made while a request is in flight is dropped, not queued, so callers must wait
        // until m_bRequest is false again before sending the next type.
        if (m_bRequest == true)
        {
            return;
        }
        switch((eREQUEST_TYPE)a_iType)
        {
            case eREQUEST_TYPE.eREQUEST_TO_RESULT:
            {
                CMonoSingleton<CNetworkManager>.Instance.Request(m_ReqOpenMusicList);
                m_Request.Add(m_ReqOpenMusicList);
            }
            break;
            case eREQUEST_TYPE.eREQUEST_TO_PRESENTBOX:
            {
                // The present box, sell and expand requests all carry the live log id from the
                // saved music data.
                m_AcceptPresentBox.log_live_id = CMonoSingleton<CSaveDataManager>.Instance.GetData<CMusicParameter>(CSaveDataManager.eDATA_TYPE.eMUSIC_DATA).log_live_id;
                CMonoSingleton<CNetworkManager>.Instance.Request(m_AcceptPresentBox);
                m_Request.Add(m_AcceptPresentBox);
            }
            break;
            case eREQUEST_TYPE.eREQUEST_TO_SELL:
            {
                m_SellMstWear.log_live_id = CMonoSingleton<CSaveDataManager>.Instance.GetData<CMusicParameter>(CSaveDataManager.eDATA_TYPE.eMUSIC_DATA).log_live_id;
                CMonoSingleton<CNetworkManager>.Instance.Request(m_SellMstWear);
                m_Request.Add(m_SellMstWear);
            }
            break;
            case eREQUEST_TYPE.eREQUEST_TO_EXPAND:
            {
                m_ExpandAndAcceptCommonCloset.log_live_id = CMonoSingleton<CSaveDataManager>.Instance.GetData<CMusicParameter>(CSaveDataManager.eDATA_TYPE.eMUSIC_DATA).log_live_id;
                CMonoSingleton<CNetworkManager>.Instance.Request(m_ExpandAndAcceptCommonCloset);
                m_Request.Add(m_ExpandAndAcceptCommonCloset);
            }
            break;

        }

        // The flag is set even when a_iType matches no case, so an unknown type still blocks later
        // calls without sending anything.
        m_bRequest = true;

    }

}
