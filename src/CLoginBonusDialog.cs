/*
 * Handles the in and out animation the same way as the black overlay, for a dialog with an icon
 * and labels. Button starts the out animation, and IsEnd is true only once the dialog is hidden
 * and that animation has finished.
 */
using UnityEngine;

public class CLoginBonusDialog : MonoBehaviour
{
	[SerializeField]
	private Animator m_Animator;

	private bool m_bPlayInit;	//再生間で待つ用
	private bool m_bVisible;	//表示してるかどうか


	public GameObject m_IconRoot;
	public UILabel	  m_LabelName;
	public UILabel	  m_LabelInfo;
	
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
			m_Animator.Play("LoginBonusDialogIn");
		}
		else
		{
			m_Animator.Play("LoginBonusDialogOut");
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
	
	public void Button()
	{
		PlayAnimation(false);
	}
	
	public bool IsEnd()
	{
		return (!m_bVisible) && IsEndAnimation(); 
	}
}
