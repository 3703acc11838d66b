/*
 * Template for the rotating background. LoadRequest asks CResourceManager for a character-specific
 * resource, and Update polls until it is ready, then instantiates it under m_AttachRoot as a child
 * named RotateAnime. The child's Animator gets an override of this object's own controller, so
 * every loaded model runs the same states. CBackGroundObject clones this template after loading,
 * and CopySetup, SetAnimeTime and GetAnimeTime then act on the clone to carry the playback
 * position across rebuilds.
 */
using UnityEngine;

public class CBackRotateObj : MonoBehaviour
{
	/// <summary>
	/// Indexed by character id minus one, with index 13 used in common mode; only ids 1 to 14 index
	/// it.
	/// </summary>
	private static	int[]	m_ResTable = { 1,38,40,37,34,36,39,35,42,32,30,33,41,31 };

	public GameObject		m_AttachRoot;

	private bool			m_bLoad = false;

	private Animator		m_Anim = null;
	private GameObject		m_Object = null;
	private Animator		m_ObjectAnim = null;

	/// <summary>
	/// Handle returned by CResourceManager.Load; -1 means nothing is held.
	/// </summary>
	private int				m_iLoadTarget = -1;

	void Start ()
	{

	}

	// Update is called once per frame
	void Update ()
	{
		if( m_bLoad == true && CMonoSingleton<CResourceManager>.Instance.IsLoadEnd( m_iLoadTarget ) == true )
		{
			if( m_Object != null )
			{
				// A previous model is replaced rather than stacked.
				GameObject.DestroyImmediate( m_Object );
				m_Object = null;
				m_ObjectAnim = null;
			}

			GameObject obj = (GameObject)GameObject.Instantiate( CMonoSingleton<CResourceManager>.Instance.GetData( m_iLoadTarget ) );
			obj.name = "RotateAnime";
			obj.transform.parent = m_AttachRoot.transform;
			obj.transform.localPosition = Vector3.zero;
			obj.transform.localRotation = Quaternion.identity;
			obj.transform.localScale = Vector3.one;

			m_Anim = GetComponent<Animator>();

			Animator anim = obj.GetComponent<Animator>();

			if( anim == null ) anim = obj.AddComponent<Animator>();

			// Each model gets its own override controller wrapping the template's shared
			// controller.
			anim.runtimeAnimatorController = new AnimatorOverrideController(){ runtimeAnimatorController = m_Anim.runtimeAnimatorController };

			m_Object = obj;
			m_ObjectAnim = anim;

			m_bLoad = false;
		}
	}

	public bool		LoadRequest( bool a_bCommon )
	{
		int iIdolID = m_ResTable[13];

		if( a_bCommon == false )
		{
			CAsGetMyCharacter param = CMonoSingleton<CParamManager>.Instance.m_IdolParam.GetSelectIdolParam();
			if( param == null )
			{
				return false;
			}

			// Example: character id 3 reads m_ResTable[2].
			iIdolID = m_ResTable[param.mst_character_id-1];
		}

		// The previous handle is released before the new one is requested.
		if( m_iLoadTarget != -1 ) CMonoSingleton<CResourceManager>.Instance.Unload( m_iLoadTarget );

		m_iLoadTarget = CMonoSingleton<CResourceManager>.Instance.Load( 4, iIdolID );

		m_bLoad = true;

		return true;
	}

	public bool		IsLoad()
	{
		return m_bLoad;
	}

	public void		SetObjectActive( bool a_bActive )
	{			
		m_AttachRoot.SetActive( a_bActive );
	}

	public void		CopySetup()
	{
		// Runs on a fresh clone and finds the copied model by the name Update gave it.
		m_Object = gameObject.FindDeep( "RotateAnime", true );
		if( m_Object != null )
		{
			m_ObjectAnim = m_Object.GetComponent<Animator>();
		}
	}

	public void		SetAnimeTime( float a_fTime )
	{
		if( m_ObjectAnim != null )
		{
			AnimatorStateInfo info = m_ObjectAnim.GetCurrentAnimatorStateInfo(0);
			// Restarts the current state of layer 0 at the given normalized time.
			m_ObjectAnim.Play( info.fullPathHash ,0, a_fTime );
		}
	}

	public float	GetAnimeTime()
	{
		if( m_ObjectAnim != null )
		{
			// アニメを止めて時間を保存
			m_ObjectAnim.speed = 0f;

			// normalizedTime grows past 1 while looping, for example 2.25 after two and a quarter
			// cycles, and is passed to Play unchanged.
			return m_ObjectAnim.GetCurrentAnimatorStateInfo(0).normalizedTime;
		}

		return 0f;
	}

	public void		Release()
	{
		if( m_Object != null )
		{
			GameObject.DestroyImmediate( m_Object );
		}

		m_Object = null;
		m_ObjectAnim = null;

		m_bLoad = false;

		m_iLoadTarget = -1;

		m_Anim = null;
	}
};
