/*
 * Plays the black overlay's in or out animation and reports when Animator layer 0 has reached its
 * end. A request for the state it is already in is ignored, and it counts as finished before
 * anything has played.
 */
using UnityEngine;

public class CLoginBonusBlack : MonoBehaviour
{
	[SerializeField]
	private Animator m_Animator;

	private bool m_bPlayInit;	//再生間で待つ用
	private bool m_bVisible;	//表示してるかどうか

	public void PlayAnimation(bool a_bIn)
	{
		if( m_bVisible == a_bIn )
		{
			return;
		}
		
		if( m_Animator == null )
		{
			return ;
		}
		
		if( a_bIn == true )
		{
			m_Animator.Play("LoginBonusBlackIn");
		}
		else
		{
			m_Animator.Play("LoginBonusBlackOut");
		}
		
		m_bVisible	 = a_bIn;
		m_bPlayInit  = true;
	}
	
	public bool IsEndAnimation()
	{
		if( !m_bPlayInit )
		{
			return true;
		}
		
		bool bFinish = false;
		
		//ノーマライズは終了だけじゃ判断できない
		if( m_Animator.GetCurrentAnimatorStateInfo(0).normalizedTime >= 1.0f )
		{
			bFinish = true;
		}
		
		return bFinish;
	}
}
