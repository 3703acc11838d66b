/*
 * Tells StoryService.endStory which story was finished, using the story master ID currently
 * selected in the story parameters. This class has no Success override and keeps nothing from the
 * reply. On any code other than 10000 an error dialog opens, and its OK handler resends this same
 * instance unless the status maps to the title or app store jump. A resend rereads the selected
 * story ID at that time.
 */
using UnityEngine;
using AMF;

public class CEndStoryRequest : CRequestBase
{
    public CEndStoryRequest()
    {

    }

    public override Ucss.AMFRequest GetRequest()
    {
        object[] Args =
		{
			GetSession(),
			CMonoSingleton<CParamManager>.Instance.m_StoryParam.m_SelectedStoryMstID
		};
        return new Ucss.AMFRequest("StoryService.endStory", Args);
    }

    public override void EndCallBack(int a_iID, string a_sTransaction)
    {
        if (a_iID == 10000)
        {
            CMonoSingleton<CNetworkDebug>.Instance.Log("成功");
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
                        CMonoSingleton<CNetworkManager>.Instance.Request(this, 2);
                        break;
                }
            }
            );

        }
    }
}
