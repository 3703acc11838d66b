/*
 * Sends the present-box accept call with the session and the public log_live_id, then checks the
 * result's value type and status code. On a failure status it shows an error dialog that either
 * stops or retries, depending on how the status code maps.
 */
using UnityEngine;

using Ucss;

public class CAcceptPresentBoxRequest: CRequestBase
{

	public string log_live_id;
	
	public CAcceptPresentBoxRequest()
	{
	}
	
	
	public override AMFRequest GetRequest()
	{
		
		object[] args = { 
			GetSession (),
			log_live_id
		};
		
		return new AMFRequest( "PresentboxService.acceptPresentBox", args );
	}
	
	public override void Success( CAsResult a_result, string a_sTransactionId )
	{
		// The as cast gives null both when the value is missing and when it is of another type.
		// Both cases return before the status code is checked.
		var list = a_result.value as CAsGetPresentBox[];

		if( list == null )
		{
			return;
		}
		// check header
		
		if( a_result.code != 10000 )
		{
			return;
		}
		
	}
	
	public override void EndCallBack( int a_iID, string a_sTransaction )
	{
		if( a_iID == 10000 )
		{
			CMonoSingleton<CNetworkDebug>.Instance.Log( "成功" );
		}
		else
		{
			CMonoSingleton<CNetworkDebug>.Instance.ShowDialog( GetErrorMessage(), CPopup.ePOPUP_TYPE.ePOPUP_TYPE_OK, 
                (int index, object arg) =>
			    {
				    CNetworkError.ErrorJump jump  = CNetworkError.getMenuKindByStatusCode( a_iID );
				
				    switch( jump )
				    {
				        case CNetworkError.ErrorJump.kTitle :
					        break;
						
				        case CNetworkError.ErrorJump.kAppStore:
					        break;
						
				        default:
					        CMonoSingleton<CNetworkManager>.Instance.Request (this);
					        break;
				    }
			    } );
		}
	}
}
