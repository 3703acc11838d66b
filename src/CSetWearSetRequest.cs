/*
 * Assigns one user wear item to a costume set through WearService.setWearSet and refreshes the
 * local costume data from the reply. The set is named by its set number and a detail number, and
 * usr_wear_id names the item. The reply is loaded into CParamManager in the same way as for the
 * favorite request.
 */
using UnityEngine;

public class CSetWearSetRequest : CRequestBase
{
    private int wear_set_num;                   // セット番号
    private string usr_wear_id;                 // ウェアーID
    private int wear_set_detail_num;            // セット細分番号

    public CSetWearSetRequest() : base()
    {
    }

    public override Ucss.AMFRequest GetRequest() 
    {
        // The send order is session, set number, detail number, then wear ID, which differs from
        // SetArg, where the wear ID comes second. The server reads these by position, so keep this
        // order when editing either method.
        object[] aParam = {
			GetSession(),
            wear_set_num,
            wear_set_detail_num,
            usr_wear_id
        };
        return new Ucss.AMFRequest("WearService.setWearSet", aParam, string.Empty);
    }

    public void SetArg(int a_wear_set_num, string a_usr_wear_id, int a_wear_set_detail_num) 
    {
        wear_set_num = a_wear_set_num;
        usr_wear_id = a_usr_wear_id;
        wear_set_detail_num = a_wear_set_detail_num;
    }

    /// <summary>
    /// 成功時に呼ばれます
    /// 通信の実処理が終了したときに、通信結果の内容と一緒に呼び出します
    /// </summary>
    /// <param name="a_result"> 通信結果の内容 </param>
    /// <param name="a_sTransactionId"> 使用された送信先トランザクションID </param>
    public override void Success(CAsResult a_result, string a_sTransactionId)
    {
        CAsGetWearList result = a_result.value as CAsGetWearList;
        if (result == null) return;
        // Local costume data is replaced only when the reply casts to CAsGetWearList and the
        // result code is normal.
        if (a_result.code != StatusCodes.kStatusNormal) return;

        CMonoSingleton<CParamManager>.Instance.m_CostumeParam.SetCostumeParam(result.wear_list, result.wear_set_list);
    }

    /// <summary>
    /// ポップアップ.ボタンが押された時に呼ばれます(もしくはポップアップ表示しなかった場合は通信終了時に呼ばれます)
    /// </summary>
    /// <param name="a_iID"> 通信結果トランザクションID </param>
    /// <param name="a_sTransaction"> 使用された送信先トランザクションID </param>
    public override void EndCallBack(int a_iID, string a_sTransaction)
    {
        if (a_iID == StatusCodes.kStatusNormal)
        {
            CMonoSingleton<CNetworkDebug>.Instance.Log("成功");
        }
        else
        {
            CMonoSingleton<CNetworkDebug>.Instance.ShowDialog(GetErrorMessage(), CPopup.ePOPUP_TYPE.ePOPUP_TYPE_OK,
                delegate (int index, object arg)
                {
                    // Errors that map to title or store jumps are not resent here; all others
                    // queue the request again at high priority with the same stored set and wear
                    // values.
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
