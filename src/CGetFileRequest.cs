/*
 * Downloads one part of a resource file through ResourceService.getFile, after switching the
 * network manager to the data server. The caller sets the file name, version, part number and the
 * local index. Success hands the received bytes to the download manager under m_index and marks
 * the part as last when it is shorter than 1 MB. Error and TimeOut only set flags. The next
 * failing EndCallBack reads them to decide whether the download manager should drop its list. It
 * then registers this request with the error manager and offers a retry that sends a login
 * request.
 */
using UnityEngine;
using AMF;

public class CGetFileRequest : CRequestBase
{
    public const int kGETFILE_REQUEST_RETRYCNT = 10;
    const uint kMEGA_BYTE_SIZE = 1024 * 1024; // 1MB

    /// <summary>
    /// Used only locally, to tell the download manager which resource the bytes belong to; it is
    /// not sent to the server.
    /// </summary>
    public int m_index;
    public string m_fileName;
    public int m_version;
    public int m_partnum;

    /// <summary>
    /// Set by TimeOut and Error and consumed and reset by the next failing EndCallBack.
    /// </summary>
    bool m_bTimeout;
    bool m_bError;

    public CGetFileRequest()
    {
    }

    public override Ucss.AMFRequest GetRequest()
    {
        object[] Args =
		{
			GetSession(),
			m_fileName,
			m_version,
            m_partnum
		};
        CMonoSingleton<CNetworkManager>.Instance.ChangeDataServer();
        return new Ucss.AMFRequest("ResourceService.getFile", Args);
    }

    public override void Success(CAsResult a_result, string a_sTransactionId)
    {
        AMF.ByteArray data = a_result.value as AMF.ByteArray;
        bool bIsLastStream = false;

        // A successful reply with no byte array is still reported, as a null final part, so the
        // download manager learns the file ended.
        if (data == null && a_result.code == 10000)
        {
            CMonoSingleton<CDownloadManager>.Instance.SetResource(null, m_index, true);
        }
        else if (data != null && a_result.code == 10000)
        {
            if (data.Length != 0)
            {
                byte[] array = new byte[data.Length];

                data.ReadBytes(array, 0, data.Length);
                // For example, a 1,048,576-byte chunk is not last, while a 300,000-byte chunk is.
                // An empty ByteArray is not reported at all.
                if (data.Length < kMEGA_BYTE_SIZE)
                {
                    bIsLastStream = true;
                }
                CMonoSingleton<CDownloadManager>.Instance.SetResource(array, m_index, bIsLastStream);
            }
        }
    }

    public override void EndCallBack(int a_iID, string a_sTransaction)
    {
        if (a_iID == 10000)
        {
            CMonoSingleton<CNetworkDebug>.Instance.Log("成功");
            CMonoSingleton<CDownloadManager>.Instance.SetError(false, false);
        }
        else
        {
            bool bKillList = false;
            if (m_bTimeout || m_bError)
            {
                m_bTimeout = false;
                m_bError = false;
                // The flags are cleared when read, so only a timeout or error since the last
                // failure asks the download manager to drop its list.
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
