/*
 * Queries SystemService.getServerStatus with the stored player id, not a session, and applies the
 * reply to app settings and the network manager. Success records the server app version, store URL
 * and timeout when the value is a CAsServerStatus and the code is 10000. EndCallBack saves the
 * status in StatusCode. On 10000 it may switch the app into review mode and then sets up the API
 * and data servers; other codes show a popup whose callback starts a new status request.
 */
using UnityEngine;

public class CServerStatusRequest : CRequestBase
{
    public CServerStatusRequest()
    {
    }

    /// <summary>
    /// Last status passed to EndCallBack, readable by callers. It stays 0 until the callback has
    /// run.
    /// </summary>
    public int StatusCode
    {
        get;
        private set;
    }

    public override Ucss.AMFRequest GetRequest()
    {
        // md ends up as 2 and is sent as the third argument, after the player id and the constant
        // 1.
        int md = 0;
        md = 2;
        object[] args = new object[] {
            CMonoSingleton<CParamManager>.Instance.m_LoginParam.PlayerID,
            1,
            md
        };
        return new Ucss.AMFRequest("SystemService.getServerStatus", args, string.Empty);
    }

    public override void Success(CAsResult a_result, string a_sTransactionId)
    {
        CAsServerStatus serverStatus = a_result.value as CAsServerStatus;
        if (serverStatus == null) {
            return;
        }
        if (a_result.code != 10000)
        {
            return;
        }
        CMonoSingleton<CAppSetting>.Instance.ServerAppVersion = serverStatus.app_version;
        CMonoSingleton<CAppSetting>.Instance.AppStoreURL = serverStatus.url;
        // The timeout from the server reply is applied to the network manager for later requests.
        CMonoSingleton<CNetworkManager>.Instance.SetTimeout(serverStatus.timeout);
    }

    public override void EndCallBack(int a_iID, string a_sTransaction)
    {
        this.StatusCode = a_iID;
        if (a_iID == 10000)
        {
            // The review switch needs both conditions. For example, ServerAppVersion 0 with a
            // non-debug-review type becomes kAppTypeReview, while kAppTypeDebugReview is never
            // changed.
            if (CMonoSingleton<CAppSetting>.Instance.ServerAppVersion < 1 && CMonoSingleton<CAppSetting>.Instance.AppType != CAppSetting.AppTypes.kAppTypeDebugReview) {
                CMonoSingleton<CAppSetting>.Instance.AppType = CAppSetting.AppTypes.kAppTypeReview;
            }
            // Both servers are initialised before ChangeApiServer selects the API server.
            CMonoSingleton<CNetworkManager>.Instance.InitApiServer();
            CMonoSingleton<CNetworkManager>.Instance.InitDataServer();
            CMonoSingleton<CNetworkManager>.Instance.ChangeApiServer();
            // The branches differ only in the log message, chosen by whether a player id is
            // stored.
            if (CMonoSingleton<CParamManager>.Instance.m_LoginParam.PlayerID != string.Empty) {
                CMonoSingleton<CNetworkDebug>.Instance.Log("ログインする");
            }
            else {
                CMonoSingleton<CNetworkDebug>.Instance.Log("ToDo ダウンロード画面へ");
            }
        }
        else
        {
            CMonoSingleton<CNetworkDebug>.Instance.ShowDialog(GetErrorMessage(), CPopup.ePOPUP_TYPE.ePOPUP_TYPE_OK, delegate(int index, object arg) {
                CNetworkError.ErrorJump errorJump = CNetworkError.getMenuKindByStatusCode(a_iID);
                if (errorJump != CNetworkError.ErrorJump.kTitle) {
                    if (errorJump != CNetworkError.ErrorJump.kAppStore) {
                        // A new CServerStatusRequest is sent rather than this instance, so this
                        // object's StatusCode keeps the failing code.
                        CMonoSingleton<CNetworkManager>.Instance.Request(new CServerStatusRequest(), 2);
                    }
                }
            }, null);
        }
    }
}
