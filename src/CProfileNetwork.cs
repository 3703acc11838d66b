/*
 * Sends the profile scene's four server requests through the network manager, keeping one request
 * object of each kind for the component's lifetime. Callers fill an object through the setters and
 * then call Request with an eREQUEST_TYPE value. A new call is ignored while m_bRequest is set.
 */
using UnityEngine;

public class CProfileNetwork : CSceneNetworkBase
{
	/// <summary>
	/// リクエストタイプ
	/// </summary>
	public enum eREQUEST_TYPE
	{
		eREQUEST_START,
		eREQUEST_CHANGE_NAME,
		eREQUEST_SET_COMMENT,
		eREQUEST_SET_NICKNAME,
	}
	
	/// <summary>
	/// リクエストインスタンス一覧
	/// </summary>
	private CGetNowPlayerStatusAllRequest m_ReqPlayerStatusAll		= new CGetNowPlayerStatusAllRequest();
	private CAsChangeUserNameRequest	m_ReqChangeUserName			= new CAsChangeUserNameRequest();
	private CSetCommentRequest			m_ReqSetComment				= new CSetCommentRequest();
	private CSetNicknameRequest			m_ReqSetNickname			= new CSetNicknameRequest();

	private void Start ()
	{
	}
	
	private void Update ()
	{
		// The base Update is called explicitly because this class declares its own Update.
		base.Update();
	}
	
	/// <summary>
	/// リクエスト
	/// </summary>
	public override void Request(int a_Type)
	{
		if(m_bRequest == true)
		{
			return;
		}
		
		switch((eREQUEST_TYPE)a_Type)
		{
		case eREQUEST_TYPE.eREQUEST_START:
			CMonoSingleton<CNetworkManager>.Instance.Request(m_ReqPlayerStatusAll, 2);
			// Each request object is handed to the manager and also recorded in the base class
			// list m_Request.
			m_Request.Add(m_ReqPlayerStatusAll);
			break;
		case eREQUEST_TYPE.eREQUEST_CHANGE_NAME:
			CMonoSingleton<CNetworkManager>.Instance.Request(m_ReqChangeUserName, 2);
			m_Request.Add(m_ReqChangeUserName);
			break;
		case eREQUEST_TYPE.eREQUEST_SET_COMMENT:
			CMonoSingleton<CNetworkManager>.Instance.Request(m_ReqSetComment, 2);
			m_Request.Add(m_ReqSetComment);
			break;
		case eREQUEST_TYPE.eREQUEST_SET_NICKNAME:
			CMonoSingleton<CNetworkManager>.Instance.Request(m_ReqSetNickname, 2);
			m_Request.Add(m_ReqSetNickname);
			break;
		}
		
		m_bRequest = true;
	}
	
	/// <summary>
	/// The setters only store values on the reused request objects, so they must run before the
	/// matching Request call.
	/// </summary>
	public void SetUserName(string a_UserName)
	{
		m_ReqChangeUserName.SetUserName(a_UserName);
	}
	public void SetComment(string a_Comment)
	{
		m_ReqSetComment.SetComment(a_Comment);
	}
	
	public void SetNicknameIdFirst(string a_Nickname)
	{
		m_ReqSetNickname.SetNicknameIdFirst(a_Nickname);
	}
	
	public void SetNicknameIdSecond(string a_Nickname)
	{
		m_ReqSetNickname.SetNicknameIdSecond(a_Nickname);
	}
}
