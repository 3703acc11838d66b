/*
 * Scene that shows the back button on its first frame and then waits for a destination. m_iSceneID
 * stays -1 until the live button or the back button sets it. Update then asks the scene manager to
 * change scene with no create parameters.
 */
using UnityEngine;

public class CStreetLive : CSceneBase 
{
	int
		m_iMainProg = 0,
		m_iSceneID = -1;

	void Start () 
	{
	
	}
	
	void Update () 
	{
		switch( m_iMainProg )
		{
		case 0:
			CMonoSingleton<CBackButtonView>.Instance.PlayViewAnimation( true );
			m_iMainProg++;
			break;

		case 1:
			if( m_iSceneID != -1 )
			{
				CSceneBase.CCreateSceneParameter Param = null;
				CMonoSingleton<CSceneManager>.Instance.ChangeScene( m_iSceneID, Param, false );
			}
			break;		
		}
	}

	public void LiveButton()
	{
		m_iSceneID = 21;
	}

	public void TouchBackButton( CBackButtonView a_Back )
	{
		CMonoSingleton<CSoundManager>.Instance.Play( CSoundManager.eSoundType.eST_SE, (int)CSoundManager.eSe.eSE_SE );
		m_iSceneID = 19;
	}
}
