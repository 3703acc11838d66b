/**
 * @file	CIconBase.cs
 * @brief	RトlㄧΑR锣iC腹R施j
 * @version 1.0
 */
using UnityEngine;

/// <summary>
/// Base for reward icons. A subclass Create fills m_BaseData and m_IconData with an atlas ID and a
/// sprite name. Update then steps once per frame through load, wait and setup, and finally puts
/// both atlases on the two sprites.
/// </summary>
public class CIconBase : MonoBehaviour
{
	public struct stCreateIconData
	{
		public int	mst_reward_type_id;
		public int	obj_id;
		public int	num;
		public int 	resource_id;
		public string sprite_name;
		public int  mst_wear_color_id;
		public CMstWear.CMstWearData mst_wear_data;
	};

	protected struct stIconData
	{
		public int	m_Handle;
		public int 	m_AtlasID;
		public string m_SpriteName;
	};

	[SerializeField]
	private UISprite	m_BaseSprite = null;
	[SerializeField]
	private UISprite	m_IconSprite = null;

	/// <summary>
	/// IsLoadEnd and Setup skip a slot whose handle is -1.
	/// </summary>
	protected stIconData		m_BaseData = new stIconData();
	protected stIconData		m_IconData = new stIconData();
	private enum eSTEP
	{
		eSTART = 0,
		eLOAD,
		eLOAD_WAIT,
		eSETUP,
		eEND,
	};
	/// <summary>
	/// Update does nothing while the step is eSTART, which lasts until Start sets eLOAD.
	/// </summary>
	private	eSTEP	m_Step = eSTEP.eSTART;

	//=========================================================================================
	/**
	 * @brief	iA莰フン
	 *
	 * @param	stCreateData	: 莰フng
	 */
	public virtual void Create(stCreateIconData a_Data)
	{
	}

	//=========================================================================================
	/**
	 * @brief	STARTΩ快sLk
	 */
	protected void Start()
	{
		// Unity calls this before the first Update, and each subclass Create calls it again after
		// filling the data; either way the next Update starts loading.
		m_Step = eSTEP.eLOAD;
	}

	/**
	 * @brief	程}lw
	 */
	private void Load()
	{
		CResourceManager resMng = CMonoSingleton<CResourceManager>.Instance;

		// Both loads pass the same first argument 2 and the atlas ID the subclass set; the handles
		// are kept for the wait and setup steps.
		m_BaseData.m_Handle = resMng.Load(2, m_BaseData.m_AtlasID);
		m_IconData.m_Handle = resMng.Load(2, m_IconData.m_AtlasID);
	}

	/**
	 * @brief	=戈郎卸lwA程}lw
	 */
	private bool IsLoadEnd()
	{
		// Reports done only when every slot with a handle other than -1 has finished; a -1 slot
		// counts as done.
		bool bNextFlag = true;

		CResourceManager resMng = CMonoSingleton<CResourceManager>.Instance;

		if( m_BaseData.m_Handle != -1 )
		{
			if( !resMng.IsLoadEnd(m_BaseData.m_Handle) )
			{
				bNextFlag = false;
			}
		}
		if( m_IconData.m_Handle != -1 )
		{
			if( !resMng.IsLoadEnd(m_IconData.m_Handle) )
			{
				bNextFlag = false;
			}
		}

		return bNextFlag;
	}

	/**
	 * @brief	]w
	 */
	private void Setup()
	{
		CResourceManager resMng = CMonoSingleton<CResourceManager>.Instance;
		GameObject go = null;
		if( m_BaseData.m_Handle != -1 )
		{
			// The loaded asset is cast to GameObject, its UIAtlas becomes the sprite's atlas, and
			// then the stored sprite name is applied.
			go = resMng.GetData(m_BaseData.m_Handle) as GameObject;
			m_BaseSprite.atlas = go.GetComponent<UIAtlas>();
			m_BaseSprite.spriteName = m_BaseData.m_SpriteName;
		}
		if( m_IconData.m_Handle != -1 )
		{
			go = resMng.GetData(m_IconData.m_Handle) as GameObject;
			m_IconSprite.atlas = go.GetComponent<UIAtlas>();
			m_IconSprite.spriteName = m_IconData.m_SpriteName;
		}
	}

	/**
	 * @brief	sUpdate
	 */
	private void Update()
	{
		// eLOAD issues the loads, eLOAD_WAIT polls each frame, eSETUP applies the atlases, and
		// eEND idles, so setup runs at least two frames after loading starts.
		switch( m_Step )
		{
		case eSTEP.eSTART:
			break;

		case eSTEP.eLOAD:
			Load();

			m_Step = eSTEP.eLOAD_WAIT;
			break;
		case eSTEP.eLOAD_WAIT:
			if( IsLoadEnd() == true )
			{
				m_Step = eSTEP.eSETUP;
			}
			break;

		case eSTEP.eSETUP:
			Setup();

			m_Step = eSTEP.eEND;
			break;

		case eSTEP.eEND:
			break;
		}
	}
}
