/*
 * Keeps one copy of a rotating background parented to the main camera and rebuilds it when the
 * selected idol changes or a reload is forced. Attach decides whether the CBackRotateObj template
 * must load new resources and marks a rebuild as pending. Update waits until the template reports
 * its load finished, then AttachFunc saves the old copy's animation time, destroys it, clones the
 * template and restores that time on the clone. Common mode, the active flag and the saved time
 * each apply to one rebuild and are reset after it.
 */
using UnityEngine;

public class CBackGroundObject : CMonoSingleton<CBackGroundObject>
{
	public CBackRotateObj		m_RotateBase;
	private CBackRotateObj		m_Object;

	public Vector3				m_Position;

	private bool				m_bActive = true;
	private bool				m_bAttach = false;
	private bool				m_bLoad = false;
	private bool				m_bCommon = false;

	private float				m_fTime = 0f;

	/// <summary>
	/// Character id of the last attached background; 0 means none yet or common mode, and 0 always
	/// triggers a load in Attach.
	/// </summary>
	private int					m_iIdolID = 0;

	void Start()
	{
		m_Object = null;
		m_bAttach = false;
		m_bLoad = false;
		m_bActive = true;
		m_bCommon = false;
		m_fTime = 0f;
	}

	void Update()
	{
		if( m_bAttach == false )
			return;

		// The template is still loading, so the rebuild stays pending and is retried next frame.
		if( m_RotateBase.IsLoad() == true )
			return;

		// Records that a load has finished, so later Attach calls can skip reloading while the
		// idol is unchanged.
		m_bLoad = true;

		AttachFunc();
	}

	public void		Attach( bool a_bLoadForce = false )
	{
		bool bActive = true;
		bool bLoad = false;

		if( m_bCommon == true )
		{
			m_iIdolID = 0;
		}
		else
		{
			CAsGetMyCharacter param = CMonoSingleton<CParamManager>.Instance.m_IdolParam.GetSelectIdolParam();
			if( param == null )
			{
				// With no selected idol nothing is requested, and m_bAttach keeps its previous
				// value.
				return;
			}

			if( m_iIdolID != param.mst_character_id )
			{
				bLoad = true;
				m_iIdolID = param.mst_character_id;
			}
		}

		// Even with an unchanged idol, a load happens in common mode (id 0), when forced, or
		// before any load has finished.
		if( m_iIdolID == 0 || a_bLoadForce == true || m_bLoad == false ) bLoad = true;

		if( bLoad == true )
		{
			m_RotateBase.gameObject.SetActive( true );
			bActive = m_RotateBase.LoadRequest( m_bCommon );
		}

		if( a_bLoadForce == true )
		{
			m_bActive = true;
		}

		// With no load needed, bActive stays true and the existing template is cloned again; if
		// LoadRequest returned false, no rebuild is scheduled.
		if( bActive == true )
		{
			m_bAttach = true;
		}
	}

	void	AttachFunc()
	{
		if( m_Object != null )
		{
			// Captures the playback position before destroying, so the new clone resumes at the
			// same point.
			SaveTime();

			m_Object.gameObject.SetActive( false );
			m_Object.gameObject.transform.parent = null;
			GameObject.DestroyImmediate( m_Object.gameObject );
			m_Object = null;
		}

		m_bAttach = false;

		// The template is deactivated before Instantiate, so the clone starts inactive and becomes
		// visible only through m_bActive below.
		m_RotateBase.gameObject.SetActive( false );
		m_Object = (CBackRotateObj)GameObject.Instantiate( m_RotateBase );
		// Instantiate does not carry the template's private references over, so CopySetup finds
		// the clone's own RotateAnime child and its Animator.
		m_Object.CopySetup();

		m_Object.gameObject.transform.parent = GameObject.FindWithTag("MainCamera").transform;
		m_Object.gameObject.transform.localPosition = m_Position;
		m_Object.gameObject.SetActive( m_bActive );
		m_Object.SetObjectActive( true );
		m_Object.SetAnimeTime( m_fTime );

		// One-shot settings are reset, so the next rebuild defaults to visible, per-idol mode and
		// time zero.
		m_bActive = true;
		m_bCommon = false;
		m_fTime = 0f;
	}

	public void	SaveTime()
	{
		m_fTime = 0f;

		// Reading the time through GetAnimeTime also freezes the current clone's animation; with
		// no clone the saved time stays 0.
		if( m_Object != null )
		{
			m_fTime = m_Object.GetAnimeTime();
		}
	}

	public void	SetObjectActive( bool a_bActive )
	{
		m_bActive = a_bActive;

		if( m_Object != null )
		{
			m_Object.gameObject.SetActive( m_bActive );
		}
	}

	public void	SetCommonMode( bool a_bCommon )
	{
		m_bCommon = a_bCommon;
	}

	public bool	IsLoad()
	{
		return m_bAttach;
	}

	/// <summary>
	/// Frees the template's resource and the clone and resets every flag, so the next Attach loads
	/// from scratch.
	/// </summary>
	public void	Release()
	{
		m_RotateBase.Release();

		if( m_Object != null )
		{
			m_Object.gameObject.SetActive( false );
			m_Object.gameObject.transform.parent = null;
			GameObject.DestroyImmediate( m_Object.gameObject );
		}
		m_Object = null;

		m_bAttach = false;
		m_bLoad = false;
		m_bActive = true;
		m_bCommon = false;
		m_fTime = 0f;
	}
};
