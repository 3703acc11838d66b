/*
 * Downloads the voice resource list from ResourceService.getVoiceList on the data server and
 * passes the raw bytes to CDownloadManager. Success copies the payload only for code 10000 with a
 * non-empty ByteArray, while 10001 is accepted without data. Error and TimeOut only set flags.
 * EndCallBack reads and clears those flags, reports the outcome to the download manager through
 * SetError, and on failure registers this request with CNetworkErrorManager. Its popup then leads
 * to a fresh existing-user login instead of a resend.
 */
using AMF;
using UnityEngine;

public class CGetVoiceListRequest : CRequestBase
{
    /// <summary>
    /// Set by TimeOut and cleared by the next failing EndCallBack.
    /// </summary>
    private bool m_bTimeout;

    /// <summary>
    /// Set by Error and cleared by the next failing EndCallBack.
    /// </summary>
    private bool m_bError;

    public CGetVoiceListRequest()
    {
    }

    public override Ucss.AMFRequest GetRequest()
    {
        object[] args = new object[] {
            GetSession(),
            1
        };
        // Building the request also switches the network manager to the data server before the
        // AMFRequest is returned.
        CMonoSingleton<CNetworkManager>.Instance.ChangeDataServer();
        return new Ucss.AMFRequest("ResourceService.getVoiceList", args, string.Empty);
    }

    public override void Success(CAsResult a_result, string a_sTransactionId)
    {
        ByteArray ba = a_result.value as ByteArray;
        // Code 10001 leaves the resource list untouched. EndCallBack treats it as a non-error.
        if (a_result.code == 10001) {
            return;
        }
        if (a_result.code != 10000) {
            return;
        }
        // An empty payload returns here, so the download manager never receives a zero-length
        // list.
        if (ba.Length == 0u) {
            return;
        }
        // The buffer is sized to the ByteArray length, and ReadBytes fills it from offset 0, so
        // all received bytes are copied.
        byte[] byteData = new byte[ba.Length];
        ba.ReadBytes(byteData, 0u, ba.Length);
        CMonoSingleton<CDownloadManager>.Instance.SetResourceList(byteData);
    }

    public override void EndCallBack(int a_iID, string a_sTransaction)
    {
        if (a_iID == 10000)
        {
            CMonoSingleton<CNetworkDebug>.Instance.Log("成功");
            CMonoSingleton<CDownloadManager>.Instance.SetError(false, false);
            return;
        }
        // Code 10001 is reported to the download manager exactly like 10000, as SetError(false,
        // false).
        if (a_iID == 10001)
        {
            CMonoSingleton<CNetworkDebug>.Instance.Log("リソース最新");
            CMonoSingleton<CDownloadManager>.Instance.SetError(false, false);
            return;
        }
        // flag becomes true only if a timeout or error was recorded before this failure. Both
        // flags are then reset so the next failure starts clear. For example, after TimeOut,
        // SetError(true, true) is called; with no prior Error or TimeOut, SetError(true, false).
        bool flag = false;
        if (this.m_bTimeout || this.m_bError) {
            this.m_bTimeout = false;
            this.m_bError = false;
            flag = true;
        }
        CMonoSingleton<CNetworkErrorManager>.Instance.Add(this);
        CMonoSingleton<CDownloadManager>.Instance.SetError(true, flag);
        CMonoSingleton<CNetworkDebug>.Instance.ShowDialog(GetErrorMessage(), CPopup.ePOPUP_TYPE.ePOPUP_TYPE_OK, delegate(int index, object arg) {
            CNetworkError.ErrorJump errorJump = CNetworkError.getMenuKindByStatusCode(a_iID);
            if (errorJump != CNetworkError.ErrorJump.kTitle) {
                if (errorJump != CNetworkError.ErrorJump.kAppStore) {
                    // A new CExistingUserLoginRequest is submitted here, not this voice request.
                    CMonoSingleton<CNetworkManager>.Instance.Request(new CExistingUserLoginRequest(), 2);
                }
            }
    
        }, null);
    }

    public override void Error(string a_sError, string a_sTransactionId)
    {
        this.m_bError = true;
    }

    public override void TimeOut(string a_sTransactionId)
    {
        this.m_bTimeout = true;
    }
}
