/*
 * Sends the accept-friend call with the session and a friend ID that SetFriendID must store first.
 * A status other than 10000 shows an error dialog, and closing it either does nothing or resends
 * the same request.
 */
using UnityEngine;
using Ucss;

public class CAcceptFriendRequest: CRequestBase 
{
	private string m_FriendID;

	public CAcceptFriendRequest()
	{
	}

	public override AMFRequest GetRequest()
	{
		object[] args = { 
			GetSession (),
			m_FriendID
		};
		
		// The arguments go in this order: session first, then friend ID.
		return new AMFRequest( "FriendService.acceptFriendRequest", args );
	}
	
	public void SetFriendID( string a_FriendID )
	{
		m_FriendID = a_FriendID;
	}
	
	public override void Success( CAsResult a_result, string a_sTransactionId )
	{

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
					
				// Codes that getMenuKindByStatusCode does not map, such as 30000, come back as
				// kMax and land here. This resends the same object, so the same m_FriendID goes
				// out again.
				default:
					CMonoSingleton<CNetworkManager>.Instance.Request (this);
					break;
				}
				
			} );
		}
	}
}
