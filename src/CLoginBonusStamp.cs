/*
 * Plays one stamp's animation states through its Animator and reports when the current clip has
 * finished. It also plays the stamp sounds, with the first one lowered in volume.
 */
using UnityEngine;

//_____ CLoginBonusStamp Class ________________________________________________________
/**
	@brief	ログインボーナススタンプ
*/
public class CLoginBonusStamp : MonoBehaviour
{

#region enum
	/**
		@brief	アニメーション
	*/
	public enum eANIM
	{
		eDEFAULT = 0,
		eSTAMP,
		eWAIT,
		eCOMPLETE,
		eCOMPLETE_END,
		eCOMPLETE_END_OFF,
		eMAX,
	}
#endregion enum

#region serialize
	[SerializeField] private Animator	m_Animator		= null;
#endregion serialize

#region property
	private bool						m_bPlayInit		= false;
	/// <summary>
	/// Starts at eDEFAULT, so a first request for eDEFAULT plays nothing.
	/// </summary>
	private eANIM						m_State			= eANIM.eDEFAULT;
#endregion property

#region function
	/**
		@brief	アニメーション
	*/
	public void PlayAnimation( eANIM a_Anim )
	{
		if( m_State == a_Anim ) return;
		if( m_Animator == null ) return;

		switch(a_Anim){
		case eANIM.eDEFAULT:
			m_Animator.Play( "LoginBonusStampDefault" );
			break;
		case eANIM.eSTAMP:
			m_Animator.Play( "LoginBonusStamp" );
			break;
		case eANIM.eWAIT:
			m_Animator.Play( "LoginBonusStampWait" );
			break;
		case eANIM.eCOMPLETE:
			m_Animator.Play( "LoginBonusStampComplete" );
			break;
		case eANIM.eCOMPLETE_END:
			m_Animator.Play( "LoginBonusStampCompleteEnd" );
			break;
		case eANIM.eCOMPLETE_END_OFF:
			m_Animator.Play( "LoginBonusStampCompleteEndOff" );
			break;
		}

		// Recorded only after a clip was played; a null animator leaves the state unchanged.
		m_State		= a_Anim;
		m_bPlayInit		= true;
	}

	/**
		@brief	アニメーション終了チェック
	*/
	public bool IsEndAnimation()
	{
		if( m_bPlayInit == false ) return true;

		bool bRet = false;
		// Same layer-0 check as the panel: 1 or more means the state has played through once.
		if( m_Animator.GetCurrentAnimatorStateInfo(0).normalizedTime >= 1 ){
			bRet = true;
		}
		return bRet;
	}

	public void PlayStampSound()
	{
		int iHandle = CMonoSingleton< CSoundManager >.Instance.Play( CSoundManager.eSoundType.eST_SE, 7,6 );
		float fVolume = CMonoSingleton< CSoundManager >.Instance.GetVolume( CSoundManager.eSoundType.eST_SE, iHandle, true );
		// The first sound is set to a tenth of its read volume, e.g. 0.8 becomes 0.08; the second
		// sound keeps its volume.
		CMonoSingleton< CSoundManager >.Instance.SetVolume( CSoundManager.eSoundType.eST_SE, iHandle, fVolume / 10.0f, true );

		CMonoSingleton< CSoundManager >.Instance.Play( CSoundManager.eSoundType.eST_SE, 7,12 );
	}
#endregion function
}
