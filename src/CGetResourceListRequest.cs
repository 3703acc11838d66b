/*
 * Fetches the resource list from ResourceService.getResourceList after switching the network
 * manager to the data server. It sends the session, a fixed OS value, the app's resource version
 * and a fixed resource cluster. Code 10001 means nothing needs downloading: Success stores nothing
 * and EndCallBack clears the download error like a success. Code 10000 with bytes passes them to
 * SetResourceList. Error and TimeOut only set flags. The next failing EndCallBack reads them to
 * decide whether the download manager drops its list, then registers this request with the error
 * manager and offers a retry that sends a login request.
 */
using UnityEngine;
using AMF;

public class CGetResourceListRequest : CRequestBase
{
    bool m_bTimeout;
    bool m_bError;

    public CGetResourceListRequest()
    {
    }

    public override Ucss.AMFRequest GetRequest()
    {
        // ResVersion is read each time GetRequest runs, so a resend uses the version current at
        // that point.
        object[] Args =
		{
			GetSession(),
			2, //OSはAndroidで固定
			CMonoSingleton<CAppSetting>.Instance.ResVersion,  // リソースバージョン
			1      // リソースクラスタ＝デフォルトで１固定
		};
        CMonoSingleton<CNetworkManager>.Instance.ChangeDataServer();
        return new Ucss.AMFRequest("ResourceService.getResourceList", Args);
    }

    public override void Success(CAsResult a_result, string a_sTransactionId)
    {
        AMF.ByteArray data = a_result.value as AMF.ByteArray;

        // Checked before the success code, so a reply with code 10001 never reaches the byte copy.
        if (a_result.code == 10001)
        {
            return;
        }
        if (a_result.code != 10000)
        {
            return;
        }
        // A successful but empty byte array does not call SetResourceList.
        if (data.Length != 0)
        {
            byte[] array = new byte[data.Length];

            data.ReadBytes(array, 0, data.Length);
            CMonoSingleton<CDownloadManager>.Instance.SetResourceList(array);
        }
    }

    public override void EndCallBack(int a_iID, string a_sTransaction)
    {
        if (a_iID == 10000)
        {
            CMonoSingleton<CNetworkDebug>.Instance.Log("成功");
            CMonoSingleton<CDownloadManager>.Instance.SetError(false, false);
        }
        else if (a_iID == 10001)
        {
            // 10001 clears the download error flag exactly as a success does, with no dialog.
            CMonoSingleton<CNetworkDebug>.Instance.Log("リソース最新");
            CMonoSingleton<CDownloadManager>.Instance.SetError(false, false);
        }
        else
        {
            // Only a timeout or error seen since the last failure makes the download manager drop
            // its list; the flags are reset here.
            bool bKillList = false;
            if (m_bTimeout || m_bError)
            {
                m_bTimeout = false;
                m_bError = false;
                bKillList = true;
            }
            CMonoSingleton<CNetworkErrorManager>.Instance.Add(this);
            CMonoSingleton<CDownloadManager>.Instance.SetError(true, bKillList);
            CMonoSingleton<CNetworkDebug>.Instance.ShowDialog(GetErrorMessage(), CPopup.ePOPUP_TYPE.ePOPUP_TYPE_OK, (int index, object arg) =>
            {
                CNetworkError.ErrorJump kind = CNetworkError.getMenuKindByStatusCode(a_iID);
                switch (kind)
                {
                    case CNetworkError.ErrorJump.kTitle:
                        break;
                    case CNetworkError.ErrorJump.kAppStore:
                        break;
                    default:
                        //リトライする
                        CMonoSingleton<CNetworkManager>.Instance.Request(new CExistingUserLoginRequest(), 2);
                        break;
                }
            }
            );

        }
    }

    public override void Error(string a_sError, string a_sTransactionId)
    {
        m_bError = true;
    }

    public override void TimeOut(string a_sTransactionId)
    {
        m_bTimeout = true;
    }
}
