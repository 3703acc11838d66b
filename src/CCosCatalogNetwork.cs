/// <summary>
/// Sends the server requests the costume catalog scene needs when it starts. Request returns at
/// once while m_bRequest is set. For eREQUEST_START it queues four requests at high priority and
/// also stores each one in m_Request so its response can be handled. It then sets the flag, so
/// later calls do nothing while the flag stays set.
/// </summary>
public class CCosCatalogNetwork : CSceneNetworkBase
{
    private CAsGetMyCharacterRequest m_ReqMyCharacter = new CAsGetMyCharacterRequest();
    private CAsGetWearListRequest m_ReqGetWearList = new CAsGetWearListRequest();
    private CAsMstWearRequest m_ReqMstWear = new CAsMstWearRequest();
    private CAsGetWearSetFavoriteAllRequest m_ReqWearSetFavoriteAll = new CAsGetWearSetFavoriteAllRequest();

    public enum eREQUEST_TYPE
    {
        eREQUEST_START,
    }

    private void Start()
    {
    }

    /// <summary>
    /// Unity calls this private Update, and it forwards to the base class's Update so the base
    /// class's per-frame work still runs.
    /// </summary>
    private void Update()
    {
        base.Update();
    }

    public override void Request(int a_Type)
    {
        if (m_bRequest)
        {
            return;
        }

        eREQUEST_TYPE type = (eREQUEST_TYPE)a_Type;
        switch (type)
        {
            case eREQUEST_TYPE.eREQUEST_START:
                //============================================
                // ネットワークマネージャーがApi投げてる処理
                //============================================
                CMonoSingleton<CNetworkManager>.Instance.Request(m_ReqMyCharacter, CNetworkManager.ERequestPriorityType.ePRIORITY_TYPE_HIGH);
                CMonoSingleton<CNetworkManager>.Instance.Request(m_ReqGetWearList, CNetworkManager.ERequestPriorityType.ePRIORITY_TYPE_HIGH);
                CMonoSingleton<CNetworkManager>.Instance.Request(m_ReqMstWear, CNetworkManager.ERequestPriorityType.ePRIORITY_TYPE_HIGH);
                CMonoSingleton<CNetworkManager>.Instance.Request(m_ReqWearSetFavoriteAll, CNetworkManager.ERequestPriorityType.ePRIORITY_TYPE_HIGH);
                //リクエストリストにリクエストとってきたのでResponseが来た時に処理するものを格納
                m_Request.Add(m_ReqMyCharacter);
                m_Request.Add(m_ReqGetWearList);
                m_Request.Add(m_ReqMstWear);
                m_Request.Add(m_ReqWearSetFavoriteAll);

                break;
        }
        // The flag is set even when no case handles the type, so such a call also blocks later
        // requests.
        m_bRequest = true;
    }
}
