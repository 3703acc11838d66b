/*
 * Logs an existing user in through AccountService.existingUserLogin. It sends the current session,
 * the stored password, a fixed 2, and the device OS version and model name, then clears the stored
 * session code. Success stores the new session ID, tags bug tracing and install tracking with the
 * player ID, and sets or clears the local recovery flag. EndCallBack records the login time on
 * code 10000 and only flags a resource update on 20003. Any other code shows a dialog whose retry
 * sends a new login instance.
 */
using UnityEngine;
using AMF;

public class CExistingUserLoginRequest : CRequestBase
{
    public CExistingUserLoginRequest()
    {

    }

    public override Ucss.AMFRequest GetRequest()
    {
        // GetSession() is evaluated while the array is built, so the session held before this call
        // is the one sent, even though it is cleared just below.
        object[] Args =
		{
			GetSession(),
			CMonoSingleton<CParamManager>.Instance.m_LoginParam.Password,
            2,
			CMonoSingleton<CDeviceManager>.Instance.GetOSVersion(),
			CMonoSingleton<CDeviceManager>.Instance.GetModelName()
		};

        // セッションクリア
        CLoginParam lp = CMonoSingleton<CParamManager>.Instance.m_LoginParam;
        // The session stays empty until Success stores session_id; a reply that is null or has a
        // failing code leaves it empty.
        lp.SessionCode = string.Empty;
        CMonoSingleton<CParamManager>.Instance.m_LoginParam = lp;
        return new Ucss.AMFRequest("AccountService.existingUserLogin", Args);
    }

    public override void Success(CAsResult a_result, string a_sTransactionId)
    {
        CAsExistingUserLogin data = a_result.value as CAsExistingUserLogin;
        if (data == null)
        {
            return;
        }
        if (a_result.code != 10000)
        {
            return;
        }
        
        
        CLoginParam lp = CMonoSingleton<CParamManager>.Instance.m_LoginParam;
        lp.SessionCode = data.session_id;
        int recoveryFlag = data.recovery_flag;
        CMonoSingleton<CParamManager>.Instance.m_LoginParam = lp;

        CBugTrace.SetUser(CMonoSingleton<CParamManager>.Instance.m_LoginParam.PlayerID);
        CPartyTrack.SetPartyTrack(CMonoSingleton<CParamManager>.Instance.m_LoginParam.PlayerID);

        // An exception from the tracking send is swallowed, so the recovery flag handling below
        // still runs.
        try
        {
            CPartyTrack.SendPartyTrack(CPartyTrack.PARTYTRACK_TYPE.LOGIN);
        }
        catch (System.Exception)
        {}

        // Reset to false first so a true value from an earlier login does not carry over; any
        // non-zero recovery_flag sets it again.
        CMonoSingleton<CParamManager>.Instance.m_LocalParam.RecoveryFlag = false;
        if (recoveryFlag != 0)
        {
            CMonoSingleton<CNetworkDebug>.Instance.Log("リカバリー処理を行う");
            CMonoSingleton<CParamManager>.Instance.m_LocalParam.RecoveryFlag = true;
        }

    }

    public override void EndCallBack(int a_iID, string a_sTransaction)
    {
        if (a_iID == 10000)
        {
            CMonoSingleton<CNetworkDebug>.Instance.Log("ToDo マスタをダウンロードする");

            CMonoSingleton<CAppSetting>.Instance.LastLoginTime = CMonoSingleton<CAppSetting>.Instance.getCurrentDateTime();
            CMonoSingleton<CAppSetting>.Instance.IsDateChanged = false;
        }
        else if (a_iID == 20003)
        {
            // Code 20003 opens no dialog and queues no retry; it only marks that resources must be
            // updated.
            CMonoSingleton<CNetworkDebug>.Instance.Log("リソースが古い");
            CMonoSingleton<CParamManager>.Instance.m_LocalParam.NeedResourceUpdate = true;
        }
        else
        {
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
}
