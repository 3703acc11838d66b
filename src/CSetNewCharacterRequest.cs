/*
 * Unlocks a character through CharacterService.setNewCharacter and, on success, records a tracking
 * event. SetArg stores the character id and use_item, which GetRequest sends after the session.
 * Success sends the IDOL_UNLOCK event only for code 10000. EndCallBack logs or shows the error
 * popup.
 */
using System;

public class CSetNewCharacterRequest : CRequestBase
{
    private int mst_character_id;

    private int use_item;

    public CSetNewCharacterRequest()
    {
    }

    public override Ucss.AMFRequest GetRequest()
    {
        object[] args = new object[] {
            GetSession(),
            this.mst_character_id,
            this.use_item
        };
        return new Ucss.AMFRequest("CharacterService.setNewCharacter", args, string.Empty);
    }

    /// <summary>
    /// Both values are sent as integers in the order given here.
    /// </summary>
    public void SetArg(int a_mst_character_id, int a_use_item)
    {
        this.mst_character_id = a_mst_character_id;
        this.use_item = a_use_item;
    }

    public override void Success(CAsResult a_result, string a_sTransactionId)
    {
        if (a_result.code != 10000) {
            return;
        }
        // Any exception from SendPartyTrack is caught and ignored, so it cannot escape Success or
        // stop the unlock from finishing.
        try {
            CPartyTrack.SendPartyTrack(CPartyTrack.PARTYTRACK_TYPE.IDOL_UNLOCK);
        }
        catch (Exception)
        {
        }
    }

    public override void EndCallBack(int a_iID, string a_sTransaction)
    {
        if (a_iID == 10000)
        {
            CMonoSingleton<CNetworkDebug>.Instance.Log("成功");
            return;
        }
        // For other codes, dismissing the popup resends the unlock unless the jump is kTitle or
        // kAppStore.
        CMonoSingleton<CNetworkDebug>.Instance.ShowDialog(GetErrorMessage(), CPopup.ePOPUP_TYPE.ePOPUP_TYPE_OK, delegate(int index, object arg) {
            CNetworkError.ErrorJump errorJump = CNetworkError.getMenuKindByStatusCode(a_iID);
            if (errorJump != CNetworkError.ErrorJump.kTitle) {
                if (errorJump != CNetworkError.ErrorJump.kAppStore) {
                    CMonoSingleton<CNetworkManager>.Instance.Request(this, 2);
                }
            }
    
        }, null);
    }
}
