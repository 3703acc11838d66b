/*
 * Loads a main and a secondary character with morph, lip and voice settings and drives their lip
 * animation from the keyboard. Step 0 builds both setups, attaching one as the main character and
 * the other through a handle. Step 1 waits until both have loaded, shows them, changes their lip
 * data and makes the secondary copy the main character's lip. Step 2 plays lip on both with Space,
 * resets the copy with A, and plays the secondary alone with S.
 */
using UnityEngine;

public class ModelLoadTestMain : MonoBehaviour {

	// シーンの設定値が無いので、data/ のキャラ1 (クラス1) のモデルを既定にする
	public int  m_HeadID = 110411;
	public int  m_BodyID = 110111;
	public int  m_HipID = 110211;
	public int  m_PartsHipID;

	private int m_Step = 0;
	/// <summary>
	/// Handle returned by Attach, used to look the secondary character up again each frame; -1
	/// until step 0 runs.
	/// </summary>
	private int m_iSubCharaHandle = -1;

	void Start ()
	{
		// ボイスを鳴らすので、シーンに常駐していたサウンドを先に作る(次のフレームで Start)
		CMonoSingleton<CSoundManager>.Instance.enabled = true;
	}
	
	void Update ()
	{
	
		CCharacter kChara, kSubChar;
		CActorManager kActorManager = CMonoSingleton<CActorManager>.Instance;

		switch( m_Step )
		{
		case 0:
			CCharacter kMainChara = kActorManager.CreateActorComponent<CCharacter>();
			CCharacter.CSetupParameter kSetupParam = new CCharacter.CSetupParameter();
			kSetupParam.Create();
			// Array order fills model slots 0 to 2 with head, body and hip.
			int[] ModelID = new int[]{ m_HeadID, m_BodyID, m_HipID };
			for( int i = 0; i < ModelID.Length; i++ )
			{
				kSetupParam.m_iModelIDList[ i ] = ModelID[ i ];
			}
			kSetupParam.m_iCategory = 1;
			kSetupParam.m_sAttachNodeName = "CharacterNode";
			kSetupParam.m_iMorphID	= 1;
			kSetupParam.m_iLipID	= 65;
			kSetupParam.m_iVoiceID	= 9;
			kActorManager.AttachMainCharacter(kMainChara, kSetupParam);

			CCharacter kSubChara = kActorManager.CreateActorComponent<CCharacter>();
			kSetupParam = new CCharacter.CSetupParameter();
			kSetupParam.Create();
			int[] sSubModelID = new int[]{ 18, 19, 17 };
			for( int i = 0; i < sSubModelID.Length; ++i )
			{
				kSetupParam.m_iModelIDList[ i ] = sSubModelID[ i ];
			}
			kSetupParam.m_iCategory = 1;
			kSetupParam.m_sAttachNodeName = "CharacterNodeSub";
			kSetupParam.m_iMorphID	= 5;
			kSetupParam.m_iLipID	= 159;
			kSetupParam.m_iVoiceID	= 9;
			// Unlike the main character, the secondary is reachable only through this handle via
			// GetActor.
			m_iSubCharaHandle = kActorManager.Attach( kSubChara, kSetupParam );

			m_Step++;
			break;
		case 1:
			kChara = kActorManager.GetMainCharacter<CCharacter>();
			kSubChar = kActorManager.GetActor( m_iSubCharaHandle ) as CCharacter;
			// Both characters must finish loading before either is shown; until then this step
			// repeats.
			if( kChara.IsLoadEnd() && kSubChar.IsLoadEnd() )
			{
				kChara.SetActive(true);
				kSubChar.SetActive( true );
				kChara.ChangeLip( 157 );
				kSubChar.ChangeLip( 388 );
				// Copying is done last, after both lip changes, so the secondary copies the main
				// character's newly set lip.
				kSubChar.CopyLip( kChara );

				m_Step++;
			}
			break;
		case 2:
			if(Input.GetKeyDown(KeyCode.Space))
			{
				kChara = kActorManager.GetMainCharacter<CCharacter>();
				kSubChar = kActorManager.GetActor( m_iSubCharaHandle ) as CCharacter;
				kChara.PlayLip( 0.0f );
				kSubChar.PlayLip( 0.0f );
			}

			if( Input.GetKeyDown( KeyCode.A ) )
			{
				kSubChar = kActorManager.GetActor( m_iSubCharaHandle ) as CCharacter;
				kSubChar.ResetCopyLip();
			}

			if( Input.GetKeyDown( KeyCode.S ) )
			{
				kSubChar = kActorManager.GetActor( m_iSubCharaHandle ) as CCharacter;
				kSubChar.PlayLip( 0.0f );
			}

			break;
		}
	}
}
