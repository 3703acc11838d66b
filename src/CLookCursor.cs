/*
 * Animated class selector. m_Class cycles through 0 to 2, starting from the selected idol's
 * mst_class_id minus one, and each value plays a matching Animator state with the suffix S, C or
 * K. Left and right clicks step the index and wrap around.
 */
using UnityEngine;

public class CLookCursor : MonoBehaviour
{

	public int m_Class = 0;


	[SerializeField] private UISprite m_MarkLeft;
	[SerializeField] private UISprite m_MarkCenter;
	[SerializeField] private UISprite m_MarkRight;
	
	private Animator m_Anim;
	
	/* Use this for initialization */
	void Awake ()
	{
		// The animator is fetched in Awake, so SetNow and the click handlers rely on Awake having
		// run.
		m_Anim = GetComponent<Animator>();
	}
	
	void Start ()
	{	
		if (CMonoSingleton<CParamManager>.Instance.m_IdolParam.GetSelectIdolParam() != null)
		{
			int MstClass = CMonoSingleton<CParamManager>.Instance.m_IdolParam.GetSelectIdolParam().mst_class_id;
			// mst_class_id 2 gives m_Class 1.
			m_Class = MstClass-1;
		}
	}
	
	public void SetNow()
	{
		PlayWaitAnim();
	}
	
	//****ここから--->>>**** Animation用 ****
	void PlayWaitAnim()
	{
		if ( m_Class == 0 )
		{
			m_Anim.Play( "WaitCenterS" );
		}
		else if ( m_Class == 1 )
		{
			
			m_Anim.Play( "WaitCenterC" );
		}
		else if ( m_Class == 2 )
		{
			m_Anim.Play( "WaitCenterK" );
		}

	}
	
	
	void PlayLeftClickAnim()
	{
		if ( m_Class == 0 )
		{
			m_Anim.Play( "LeftInCenterS" );
		}
		else if ( m_Class == 1 )
		{
			m_Anim.Play( "LeftInCenterC" );
		}
		else if ( m_Class == 2 )
		{
			m_Anim.Play( "LeftInCenterK" );
		}
		
	}
	
	void PlayRightClickAnim()
	{
		if ( m_Class == 0 )
		{
			m_Anim.Play( "RightInCenterS" );
		}
		else if ( m_Class == 1 )
		{
			
			m_Anim.Play( "RightInCenterC" );
		}
		else if ( m_Class == 2 )
		{
			m_Anim.Play( "RightInCenterK" );
		}
		
	}
	
	// <<<----ここまで**** Animation用 ****
	
	
	public void OnLeftClick()
	{
		// A left click increments with wrap (2 goes to 0) and plays the right-in animation; a
		// right click does the reverse.
		m_Class += 1;
		if ( m_Class > 2 )
		{
			
			
			m_Class = 0;
		}
		
		PlayRightClickAnim();
	}
		
	public void OnRightClick()
	{
		
		m_Class -= 1;
		if ( m_Class < 0 )
		{
			m_Class = 2;
		}
		
		PlayLeftClickAnim();
	}

}
