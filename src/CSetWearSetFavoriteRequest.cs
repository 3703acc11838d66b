/*
 * Sets the favorite state of one costume set for a character through
 * WearService.setWearSetFavorite, then replaces the local costume data with the wear lists the
 * server returns. SetArg stores the three values, and GetRequest sends them after the session in
 * that order. Success passes the reply to the costume parameters in CParamManager, and EndCallBack
 * shows errors and may resend.
 */
using UnityEngine;

public class CSetWearSetFavoriteRequest : CRequestBase
{
    private string usr_character_id;            // キャラクターID
    private int wear_set_num;                   // セット番号
    private int favorite_state;                // お気に入りフラグ

    public CSetWearSetFavoriteRequest() : base()
    {
    }

    public override Ucss.AMFRequest GetRequest() 
    {
        object[] aParam = {
			GetSession(),
            usr_character_id,
            wear_set_num,
            favorite_state
        };
        return new Ucss.AMFRequest("WearService.setWearSetFavorite", aParam, string.Empty);
    }

    public void SetArg(string a_usr_character_id, int a_wear_set_num, int a_favorite_state) 
    {
        usr_character_id = a_usr_character_id;
        wear_set_num = a_wear_set_num;
        favorite_state = a_favorite_state;
    }

    /// <summary>
    /// 成功時に呼ばれます
    /// 通信の実処理が終了したときに、通信結果の内容と一緒に呼び出します
    /// </summary>
    /// <param name="a_result"> 通信結果の内容 </param>
    /// <param name="a_sTransactionId"> 使用された送信先トランザクションID </param>
    public override void Success(CAsResult a_result, string a_sTransactionId)
    {
        // The as-cast gives null when the reply is missing or is not a CAsGetWearList, so the
        // method returns before the code is checked and before any local data is touched.
        CAsGetWearList result = a_result.value as CAsGetWearList;
        if (result == null) return;
        if (a_result.code != StatusCodes.kStatusNormal) return;

        // The wear list and the set list from the same reply are passed together, so the local
        // closet and its sets are replaced as one.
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
                    // Title and store jumps end here; any other status resends the request with
                    // the same stored character, set number and favorite state.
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
