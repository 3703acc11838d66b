/*
 * Loads a character model through CResourceManager and polls each frame until the load ends. It
 * then instantiates the model under m_AttachRoot, destroying any earlier instance first.
 */
using UnityEngine;

public class CLoginBonusChara : MonoBehaviour
{
	public GameObject m_AttachRoot;
	
	private bool m_bLoad;
	private int  m_iLoadTarget;
	
	private Animator m_Anim;
	
	private GameObject m_Object;
	void Start () 
	{
	
	}
	
	void Update ()
	{
		if(m_bLoad == true)
		{
			if(CMonoSingleton<CResourceManager>.Instance.IsLoadEnd(m_iLoadTarget))
			{
				if(m_Object != null)
				{
					DestroyImmediate(m_Object);
					m_Object = null;
				}
			
				GameObject Data = (GameObject)Instantiate(CMonoSingleton<CResourceManager>.Instance.GetData(m_iLoadTarget));
				
				Data.name = "CharaModel";
				Data.transform.parent = m_AttachRoot.transform;
				Data.transform.localPosition = Vector3.zero;
				Data.transform.localRotation = Quaternion.identity;
				Data.transform.localScale = Vector3.one;
				    	
				Animator anim = Data.GetComponent<Animator>();
				
				if( anim == null)
				{
					anim = Data.AddComponent<Animator>();
				}
				
				// The clone gets an override controller wrapping this object's own controller,
				// taken in LoadRequest; an Animator is added if the model lacks one.
				anim.runtimeAnimatorController = new AnimatorOverrideController()
				{
					runtimeAnimatorController = m_Anim.runtimeAnimatorController
				};
				
				m_Object = Data;
				
				m_bLoad = false;
			}
		}
	}
	
	public bool LoadRequest()
	{
		m_Anim = GetComponent<Animator>();
		
		m_iLoadTarget = CMonoSingleton<CResourceManager>.Instance.Load((int)CDefine.FILE_CATEGORY.kCHARA,21);
		
		m_bLoad = true;
		
		return true;
	}
	
	public void Release()
	{
		CMonoSingleton<CResourceManager>.Instance.Unload(m_iLoadTarget);
		
		if(m_Object != null)
		{
			DestroyImmediate(m_Object);
			m_Object = null;
		}
	}
	
	/// <summary>
	/// True from LoadRequest until Update has built the model; CLoginBonus waits on this in eCHARA.
	/// </summary>
	public bool IsLoad()
	{
		return m_bLoad;
	}
}
