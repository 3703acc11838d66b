/*
 * Spawns the main character from three model IDs and a motion, then plays it. Step 0 attaches it
 * with the setup, step 1 waits until it is created and its motion is loaded before showing it and
 * starting the motion, and step 2 switches to motion 1 on each Space press.
 */
using UnityEngine;

public class AssetBundleLoadTestMain : MonoBehaviour {

	// シーンの設定値が無いので、data/ のキャラ1 (クラス1) のモデルを既定にする
	public int  m_HeadID = 110411;
	public int  m_BodyID = 110111;
	public int  m_HipID = 110211;
	public int  m_MotionID = 1;

	private int m_Step = 0;

	void Start () {
	
	}
	
	void Update () {
	
		CCharacter kChara;
		CActorManager kActorManager = CMonoSingleton<CActorManager>.Instance;

		switch(m_Step)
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
			kSetupParam.m_iMotionID = m_MotionID;
			kSetupParam.m_iCategory = 1;
			kSetupParam.m_sAttachNodeName = "CharacterNode";
			kActorManager.AttachMainCharacter(kMainChara, kSetupParam);
			m_Step++;
			break;
		case 1:
			kChara = kActorManager.GetMainCharacter<CCharacter>();
			// Both m_bCreate and IsLoadMotionEnd must hold; until then this step repeats every
			// frame.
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
				kChara.GetMotion().ChangeMotion(1);
			}
			break;
		}
	}
}
