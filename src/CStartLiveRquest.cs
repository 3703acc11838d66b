/*
 * Opens a live on the server through ActivityService.startLive and writes the returned live log ID
 * and seed into the saved music data. GetRequest reads the selected event ID and the saved music,
 * style and difficulty IDs, so these must be chosen and saved before the request runs. Success
 * rewrites the saved record and also keeps the whole reply in the music parameters of
 * CParamManager. EndCallBack turns off infinite retry and records failures in m_bSuccess.
 */
using UnityEngine;

public class CStartLiveRquest : CRequestBase
{
    /// <summary>
    /// Starts as true; Success sets it to true again, and EndCallBack sets it to false on any
    /// non-normal status, so callers can read it after the call ends.
    /// </summary>
    public bool m_bSuccess = true;
    /// <summary>
    /// 通信用のURLとポストデータの取得
    /// </summary>
    /// <returns>作成できたURLとポストデータが入ったRequestオブジェクトを返す</returns>
    public override Ucss.AMFRequest GetRequest() 
    {
        CMusicParameter data = CMonoSingleton<CSaveDataManager>.Instance.GetData<CMusicParameter>(CSaveDataManager.eDATA_TYPE.eMUSIC_DATA);
        Debug.Log("EventID:" + CMonoSingleton<CParamManager>.Instance.m_EventParam.m_SelectMstEventID + " MusicID:" + data.mst_music_id + " StyleID:" + data.mst_style_id + " DiffID:" + data.mst_rhythm_difficulty_id);
        object[] aParam = {
			GetSession(),
            CMonoSingleton<CParamManager>.Instance.m_EventParam.m_SelectMstEventID,
            data.mst_music_id,
            data.mst_style_id,
            data.mst_rhythm_difficulty_id
        };
        return new Ucss.AMFRequest("ActivityService.startLive", aParam, string.Empty);
    }
    /// <summary>
    /// 通信が成功していた際に呼ばれます
    /// Requestにて指定された送信先に通信成功した際に呼ばれるので、Requestで指定の内容のレスポンスを受け取った時に呼ばれます
    /// </summary>
    /// <param name="a_result"> 通信結果の内容 </param>
    /// <param name="a_sTransactionId"> 使用された送信先トランザクションID </param>
    public override void Success(CAsResult a_result, string a_sTransactionId)
    {
        CAsStartLive result = a_result.value as CAsStartLive;
        Debug.Log("startLive start:" + result);
        if (result == null)
            return;
        if (a_result.code != StatusCodes.kStatusNormal)
            return;
        m_bSuccess = true;
        // The three IDs are copied out before Clear and written back after it, so the music,
        // difficulty and style chosen for this live survive whatever Clear resets.
        CMusicParameter data_old = CMonoSingleton<CSaveDataManager>.Instance.GetData<CMusicParameter>(CSaveDataManager.eDATA_TYPE.eMUSIC_DATA);
        int mst_music_id = data_old.mst_music_id;
        int mst_rhythm_difficulty_id = data_old.mst_rhythm_difficulty_id;
        int mst_style_id = data_old.mst_style_id;

        data_old.Clear();
        data_old.log_live_id = result.log_live_id;
        data_old.m_Seed = result.seed;

        data_old.mst_music_id = mst_music_id;
        data_old.mst_rhythm_difficulty_id = mst_rhythm_difficulty_id;
        data_old.mst_style_id = mst_style_id;
        // m_isLive marks the saved record as an open live, and Save stores it together with the
        // new log ID and seed.
        data_old.m_isLive = true;

        CMonoSingleton<CSaveDataManager>.Instance.Save(CSaveDataManager.eDATA_TYPE.eMUSIC_DATA);

        CMonoSingleton<CParamManager>.Instance.m_MusicParam.m_StartLive = result;
        Debug.Log("startLive end:" + result);
    }

    /// <summary>
    /// 終了時に呼ばれるメソッド.
    /// </summary>	
    /// <param name="a_iID">returnされるトランザクション.</param>
    /// <param name="a_sTransaction">関連するトランザクションの名前.</param>
    public override void EndCallBack(int a_iID, string a_sTransaction)
    {
        // Infinite retry is turned off before either branch runs, so it is off whether the call
        // succeeded or failed.
        CMonoSingleton<CNetworkManager>.Instance.m_InfiniteRetry = false;
        if (a_iID == StatusCodes.kStatusNormal)
        {
            CMonoSingleton<CNetworkDebug>.Instance.Log("成功");
        }
        else
        {
            m_bSuccess = false;
            CMonoSingleton<CNetworkDebug>.Instance.ShowDialog(GetErrorMessage(), CPopup.ePOPUP_TYPE.ePOPUP_TYPE_OK,
                delegate (int index, object arg)
                {
                    switch (CNetworkError.getMenuKindByStatusCode(a_iID)) {
                    case CNetworkError.ErrorJump.kTitle:
                    case CNetworkError.ErrorJump.kAppStore:
                        break;
                    default:
                        CMonoSingleton<CNetworkManager>.Instance.Request(this, CNetworkManager.ERequestPriorityType.ePRIORITY_TYPE_HIGH);
                        break;
                    }
                }, null);
        }
    }
}
