//--------------------------------------------------
//
// CParamManager.cs
// 全体対象のパクーメーター格納クラス
// 
//--------------------------------------------------

using UnityEngine;

/// <summary>
/// Single shared holder for every parameter cache. The caches reach each other through
/// CMonoSingleton&lt;CParamManager&gt;.Instance, as CPlayerParam, CNoticeParam and CShopParam do.
/// Each field is created once, when the manager instance is created.
/// </summary>
public class CParamManager : CMonoSingleton<CParamManager>
{
	public CPlayerParam				m_PlayerParam		= new CPlayerParam();
	public CIdolParam				m_IdolParam			= new CIdolParam();
	public CCostumeParam			m_CostumeParam		= new CCostumeParam();
	public CLoginParam				m_LoginParam		= new CLoginParam();
	public CPresentParam			m_PresentParam		= new CPresentParam();
	public CFriendParam				m_FriendParam		= new CFriendParam();
	public CNoticeParam				m_NoticeParam		= new CNoticeParam();
	public CChallengeParam			m_ChallengeParam	= new CChallengeParam();
	public CLocalParam				m_LocalParam		= new CLocalParam();
	public COptionParam				m_OptionParam		= new COptionParam();
	public CShopParam				m_ShopParam			= new CShopParam();
	public CMusicListParam			m_MusicListParam	= new CMusicListParam();
	public CMusicParam				m_MusicParam		= new CMusicParam();
	public CStoryParam				m_StoryParam		= new CStoryParam();
	public CGachaParam				m_GachaParam		= new CGachaParam();
	public CEventParam				m_EventParam		= new CEventParam();

	/// <summary>
	/// Left empty because the field initializers already create every cache.
	/// </summary>
	void Awake()
	{
	}
}
