/*
 * Creates the main character with one motion and starts it once loaded. Each Space press then
 * switches to the next motion index, wrapping to 0 after the Animator's parameter count, and every
 * frame logs whether motion 1 has ended.
 */
using UnityEngine;

public class MotionBlendTestMain : MonoBehaviour {

	// シーンの設定値が無いので、data/ のキャラ1 (クラス1) のモデルを既定にする
	public int  m_HeadID = 110411;
	public int  m_BodyID = 110111;
	public int  m_HipID = 110211;
	public int  m_MotionID = 1;

	int m_Step = 0;
	/// <summary>
	/// Next motion index to switch to; it runs from 0 up to the Animator's parameter count.
	/// </summary>
	int m_ChangeMotIndex = 0;

	void Start ()
	{
	
	}
	
	void Update ()
	{
	
		CCharacter kChara;
		CActorManager kActorManager = CMonoSingleton<CActorManager>.Instance;

		switch( m_Step )
		{
		case 0:
			CCharacter kMainChara = kActorManager.CreateActorComponent<CCharacter>();
			CCharacter.CSetupParameter kSetupParam = new CCharacter.CSetupParameter();
			kSetupParam.Create();
			int[] ModelID = new int[]{ m_HeadID, m_BodyID, m_HipID };
			for( int i = 0; i < ModelID.Length; i++ )
			{
				kSetupParam.m_iModelIDList[ i ] = ModelID[ i ];
			}
			kSetupParam.m_iCategory = 1;
			kSetupParam.m_sAttachNodeName = "CharacterNode";
			kSetupParam.m_iMotionID = m_MotionID;
			kActorManager.AttachMainCharacter(kMainChara, kSetupParam);
			m_Step++;
			break;
		case 1:
			kChara = kActorManager.GetMainCharacter<CCharacter>();
			if(kChara.m_bCreate && kChara.IsLoadMotionEnd())
			{
				kChara.SetActive(true);
				kChara.GetMotion().PlayMotion();
				m_Step++;
			}
			break;
		case 2:
			kChara = kActorManager.GetMainCharacter<CCharacter>();
			if(Input.GetKeyDown(KeyCode.Space))
			{
				// With three parameters, presses give 0, 1, 2, 0, 1, and so on: an index past the
				// end is reset to 0 before use and then incremented.
				if( m_ChangeMotIndex < kChara.GetAnimator().parameters.Length )
				{
					kChara.GetMotion().ChangeMotion( m_ChangeMotIndex );
				}
				else
				{
					m_ChangeMotIndex = 0;
					kChara.GetMotion().ChangeMotion( m_ChangeMotIndex );
				}
				m_ChangeMotIndex++;
			}

			// Logged every frame while in step 2, not only on key presses.
			Debug.Log( "Motion End? -> " + kChara.GetMotion().isMotionEnd( 1 ) );
			break;
		}
	}
}
