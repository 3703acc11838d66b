/*
 * Runs the post-live result scene as a step machine in Update, with OnScreenClick advancing the
 * steps that wait for a tap. It first waits for a network request, master tables and a JSON table
 * of per-character result settings. It then builds the two result panels, the story prompt and the
 * background, character and effect actors, and fades in once these load. Taps move through the
 * panels, with the event result in between when an event is selected. It ends by offering the
 * story screen or music select, then releases its actors, tables and music.
 */
using UnityEngine;

using JsonFx.Json;

public class CResultMain : CSceneBase
{
	private enum eACTOR
	{
		eBG,
		eCHARA,
		eEFFECT,
		eMAX,
	}

	/// <summary>
	/// Steps run in declared order except where Update or OnScreenClick assigns one directly.
	/// eDIALOG_CHECK has no Update case and is left only through OnScreenClick.
	/// </summary>
	private enum eSTEP
	{
		eSTART,
		eMST_WAIT,
		ePARAM_WAIT,
		eSETUP_WAIT,
		eSTART_FADE_WAIT,
		eRESULT1,
		eRESULT2,
		eRESULT2_WAIT,
		eRESULTEVENT,
		eRESULTEVENT_WAIT,
		eDIALOG_CHECK,
		eDIALOG,
		eSTOPRY_CHECK_IN,
		eSTOPRY_CHECK_WAIT,
		eEND_FADE_WAIT,
		eCHANGE_SCENE,
	}
	
	/// <summary>
	/// Target scene chosen by the dialog steps and read in eCHANGE_SCENE.
	/// </summary>
	private int m_iSceneID = 0;
	private int m_Step = (int)eSTEP.eSTART;
	/// <summary>
	/// Cleared by OnScreenClick to end the tap-waiting steps eRESULT1 and eRESULT2_WAIT.
	/// </summary>
	private bool m_bResult1 = true;
	private bool m_bResult2 = true;

	/// <summary>
	/// Indexed by eACTOR. Filled in ePARAM_WAIT, and every entry is detached in eCHANGE_SCENE.
	/// </summary>
	private int[] m_iActorHandle = new int[ (int)eACTOR.eMAX ];
	private int m_MstHandle = 0;

	private CMstCharacterExperience m_ChrExp;
	private CResultResource m_ResultResource;

	/// <summary>
	/// The same list drives the load requests in eSTART and the releases in eCHANGE_SCENE, so each
	/// load is paired with a release.
	/// </summary>
	private CTableManager.eTABLE_TYPE[] m_MstList = 
	{
		CTableManager.eTABLE_TYPE.eMST_WEAR,
		CTableManager.eTABLE_TYPE.eMST_CHARACTER_EXPERIENCE,
		CTableManager.eTABLE_TYPE.eMST_STORY,
	};

	int m_JsonHandle = 0;
	
	[SerializeField]
	private CResult1 m_Result1 = null;
	[SerializeField]
	private CResult2 m_Result2 = null;
	[SerializeField]
	private CResultEvent m_ResultEvent = null;
	[SerializeField]
	private CResultDialog m_ResultDialog = null;
	[SerializeField]
	private CMusicList m_MusicList = null;
	[SerializeField]
	private CCameraController m_Camera = null;
	[SerializeField]
	private CPopup m_StoryDialog = null;
	[SerializeField]
	private CResultNetwork m_Network = null;
	
	/// <summary>
	/// Hides the shared background object when the result scene starts.
	/// </summary>
	void Start()
	{
		CMonoSingleton<CBackGroundObject>.Instance.SetObjectActive( false );
	}
	
	void Update()
	{
		switch( m_Step )
		{
			case (int)eSTEP.eSTART:
				// Waits for any earlier request on the network object to finish before issuing
				// request 0 together with the other loads.
				if( !m_Network.isRequest() )
				{
					m_JsonHandle = CMonoSingleton<CResourceManager>.Instance.Load( (int)CDefine.FILE_CATEGORY.kJSON, 8 );
					m_Network.Request( 0 );

					CMonoSingleton<CSaveDataManager>.Instance.Load<CMusicParameter>( CSaveDataManager.eDATA_TYPE.eMUSIC_DATA );
					for( int i = 0 ; i < m_MstList.Length ; ++i )
					{
						CMonoSingleton<CTableManager>.Instance.LoadRequest( m_MstList[i] );
					}
					CMonoSingleton<CSoundManager>.Instance.Play( CSoundManager.eSoundType.eST_BGM, 5, 8 );
					m_Step++;
				}
				break;
			case (int)eSTEP.eMST_WAIT:
				// Each pending source clears the flag, so the step advances only when the tables,
				// the JSON file and the network request are all done.
				bool l_is = true;

				if( CMonoSingleton<CTableManager>.Instance.isLoad() )
				{
					l_is = false;
				}

				if( !CMonoSingleton<CResourceManager>.Instance.IsLoadEnd( m_JsonHandle ) )
				{
					l_is = false;
				}

				if( m_Network.isRequest() )
				{
					l_is = false;
				}
				if( l_is )
				{
					m_ChrExp = CMonoSingleton<CTableManager>.Instance.m_MstCharacterExperience;
					string l_Text = CMonoSingleton<CResourceManager>.Instance.GetTableData( m_JsonHandle );

					// The JSON text becomes the lookup of camera, motion, lip and voice settings
					// keyed by character, class and play rank.
					m_ResultResource = JsonFx.Json.JsonReader.Deserialize<CResultResource>( l_Text );

					m_Step++;
				}
				break;

			case (int)eSTEP.ePARAM_WAIT:			
				// Nothing in the result panels or actors is built until the music list has loaded.
				if( m_MusicList.IsLoadEnd() )
				{

					m_MusicList.SetMusicList();

					m_Result1.Setup();
					m_Result2.Setup( m_ChrExp );

					string l_message = "新たなストーリーが解放されました！\nストーリー選択画面へ遷移しますか？\n";
					int[] l_MstStoryIds = CParamManager.Instance.m_MusicParam.m_EndLive.mst_story_ids;
					// Each newly opened story adds its title, sub number and sub title to the
					// prompt text. The dialog is created here but shown only in eSTOPRY_CHECK_IN.
					if( l_MstStoryIds.Length >= 1 )
					{
						CMstStory l_mst = CMonoSingleton<CTableManager>.Instance.m_MstStory;
						for( int i = 0 ; i < l_MstStoryIds.Length ; ++i )
						{
							int l_id = l_MstStoryIds[ i ];
							string l_title = l_mst.GetStoryTitle( l_id );
							string l_subNo = l_mst.GetStorySubNo( l_id );
							string l_subTitle = l_mst.GetStorySubTitle( l_id );
							
							l_message += ( "\n「" + l_title + "」\n" + l_subNo + " " + l_subTitle );
                        }
					}

					

					m_StoryDialog.Create( l_message, CPopup.ePOPUP_TYPE.ePOPUP_TYPE_YESNO );

					CMusicListParam.CMusicData l_Param = CParamManager.Instance.m_MusicListParam.GetMusicSelectParam();
	

					//選択されているアイドル情報から取れる情報を確認する
					CAsGetMyCharacter l_SelectIdol = CParamManager.Instance.m_IdolParam.GetSelectIdolParam();
					int l_Character = l_SelectIdol.mst_character_id;
					int l_Class		= l_SelectIdol.mst_class_id;
					//獲得報酬から順位を選出する
					int l_Rank		= CParamManager.Instance.m_MusicParam.m_EndLive.play_rank;

					//評価Mot	P,S,A,B,C,D 
					CResultResource.CData l_ResultData = m_ResultResource.GetData( l_Character, l_Class, l_Rank );

					// The camera motion comes from the result settings, and eSETUP_WAIT waits for
					// it to load before playing it.
					m_Camera.LoadMotion( l_ResultData.CamMot );


					CCharacter l_chara = CMonoSingleton<CActorManager>.Instance.CreateActorComponent<CCharacter>();
					CCharacter.CSetupParameter l_charaparam = new CCharacter.CSetupParameter();
					int[] l_ResourceList = CParamManager.Instance.m_IdolParam.GetSelectIdolResourceID();

					//Info to Actor

					l_chara.SetAccPartsID( CParamManager.Instance.m_IdolParam.GetSelectIdolEquipAccessoryPartID() );
					l_charaparam.Create();
					// Five model ids are copied from the selected idol's resource list, so that
					// list must hold at least five entries.
					l_charaparam.m_iModelIDList[ 0 ] = l_ResourceList[ 0 ];
					l_charaparam.m_iModelIDList[ 1 ] = l_ResourceList[ 1 ];
					l_charaparam.m_iModelIDList[ 2 ] = l_ResourceList[ 2 ];
					l_charaparam.m_iModelIDList[ 3 ] = l_ResourceList[ 3 ];
					l_charaparam.m_iModelIDList[ 4 ] = l_ResourceList[ 4 ];
					l_charaparam.m_iMotionID		 = l_ResultData.ChrMot;
					l_charaparam.m_iCategory		 = (int)CActorManager.DefaultCharacterCategory.eIDLE;
					l_charaparam.m_iLipID			 = l_ResultData.LipPack;
					l_charaparam.m_iVoiceID			 = l_ResultData.VoicePack;
					Debug.Log("voice:" + l_charaparam.m_iVoiceID );
					l_charaparam.m_iMstIdolID		 = l_SelectIdol.mst_character_id;
					// The class id is made zero-based: class 1 becomes 0.
					l_charaparam.m_uiClassNum		 = (uint)( l_SelectIdol.mst_class_id - 1 );
					m_iActorHandle[ (int)eACTOR.eCHARA ] = CMonoSingleton<CActorManager>.Instance.Attach( l_chara, l_charaparam );
					
					CActorShape l_Bg = CMonoSingleton<CActorManager>.Instance.CreateActorComponent<CActorShape>();
					CActorShape.CSetupParameter l_BgParam = new CActorShape.CSetupParameter();
					l_BgParam.Create();
					l_BgParam.m_iModelIDList[ 0 ] = l_Param.m_BGresourceID;
					l_BgParam.m_iCategory = (int)CActorManager.DefaultCharacterCategory.eBG;
					l_BgParam.m_sAttachNodeName = "3D";
					// A background motion is set only when the music data gives a positive id.
					if( l_Param.m_BGMotRerouceID > 0 )
					{
						l_BgParam.m_iMotionID = l_Param.m_BGMotRerouceID;
					}
					m_iActorHandle[ (int)eACTOR.eBG ] = CMonoSingleton<CActorManager>.Instance.Attach( l_Bg, l_BgParam );

					CActorShape l_Eff = CMonoSingleton<CActorManager>.Instance.CreateActorComponent<CActorShape>();
					CActorShape.CSetupParameter l_EffParam = new CActorShape.CSetupParameter();
					l_EffParam.Create();
					l_EffParam.m_iModelIDList[0] = 55;
					l_EffParam.m_iCategory = (int)CActorManager.DefaultCharacterCategory.eEFFECT;
					l_EffParam.m_sAttachNodeName = "3D";
					m_iActorHandle[ (int)eACTOR.eEFFECT ] = CMonoSingleton<CActorManager>.Instance.Attach( l_Eff, l_EffParam );
					
					m_Step++;
				}
				break;

			case (int)eSTEP.eSETUP_WAIT:
				bool l_bflag = true;
				// Background and effect readiness comes from the actor manager, while the
				// character is checked through its own m_bCreate flag. The camera motion load must
				// also be finished.
				if( !CMonoSingleton<CActorManager>.Instance.IsLoadEnd( m_iActorHandle[ (int)eACTOR.eBG ] ) )
				{
					l_bflag = false;
				}
				if( !CMonoSingleton<CActorManager>.Instance.IsLoadEnd( m_iActorHandle[ (int)eACTOR.eEFFECT ] ) )
				{
					l_bflag = false;
				}

				CCharacter l_CharaComp = CMonoSingleton<CActorManager>.Instance.GetActor( m_iActorHandle[ (int)eACTOR.eCHARA ] ) as CCharacter;
				if( !l_CharaComp.m_bCreate )
				{
					l_bflag = false;
				}

				if( !m_Camera.IsLoadEnd() )
				{
					l_bflag = false;
				}
					
				if( l_bflag )
				{
					//選択されているアイドル情報から取れる情報を確認する
					CAsGetMyCharacter l_SelectIdol	= CParamManager.Instance.m_IdolParam.GetSelectIdolParam();
					int l_Character					= l_SelectIdol.mst_character_id;
					int l_Class						= l_SelectIdol.mst_class_id;
					//獲得報酬から順位を選出する
					int l_Rank						= CParamManager.Instance.m_MusicParam.m_EndLive.play_rank;
					
					//評価Mot	P,S,A,B,C,D 
					CResultResource.CData l_ResultData = m_ResultResource.GetData( l_Character, l_Class, l_Rank );


					var l_Bg = CMonoSingleton<CActorManager>.Instance.GetActor( m_iActorHandle[ (int)eACTOR.eBG ] );
					l_Bg.SetActive( true );
					var l_Eff = CMonoSingleton<CActorManager>.Instance.GetActor( m_iActorHandle[ (int)eACTOR.eEFFECT ] );
					l_Eff.SetActive( true );

					var l_Chara = CMonoSingleton<CActorManager>.Instance.GetActor( m_iActorHandle[ (int)eACTOR.eCHARA ] ) as CCharacter;
					// The character is placed at the offsets and turned about the Y axis by
					// RotateY degrees. These come from the same result record that was looked up
					// in ePARAM_WAIT.
					l_Chara.SetPosition( l_ResultData.OffsetX, l_ResultData.OffsetY, l_ResultData.OffsetZ,0.0f, 0 );
					
					Quaternion l_Quater = Quaternion.AngleAxis( l_ResultData.RotateY, new Vector3( 0.0f, 1.0f, 0.0f ) );

					l_Chara.SetRotate( l_Quater, 0.0f, 0 );
					l_Chara.SetActive( true );
					m_Result2.m_ActorChara = l_Chara;

					//いったん0番目を再生
					
					Debug.Log( "chara pos x:" + l_ResultData.OffsetX + " y:" + l_ResultData.OffsetY + " z:" + l_ResultData.OffsetZ );
					l_Chara.GetMotion().PlayMotion();

					l_Chara.ChangeLip( l_ResultData.QueID );

					//	将来的に評価リソース取得でボンボンしていくけど今はマジック
					l_Bg.GetMotion().PlayMotion();
					m_Camera.Play();
					
                    //口パクもいったんここへ
                    l_Chara.PlayLip( 0.0f );
					
					// Fades out from white to reveal the scene, and eSTART_FADE_WAIT waits for the
					// fade to finish.
					CMonoSingleton<CFadeManager>.Instance.SetColor( 255, 255, 255 );
					CMonoSingleton<CFadeManager>.Instance.FadeOut( 1.0f, 0 );
					m_Step++;
				}
				break;

			case (int)eSTEP.eSTART_FADE_WAIT:
				if( !CMonoSingleton<CFadeManager>.Instance.IsFade() )
				{
					m_Result1.PlayAnimation( true );


					CMusicParam l_MusicParam = CParamManager.Instance.m_MusicParam;
					
					// The rank sound is S for 6 and above, A for 5, B for 3 or 4 and C for 0 to 2.
					// A negative rank plays no sound.
					if( l_MusicParam.m_EndLive.play_rank >= 6 )
					{
						// Sランク音
						CMonoSingleton<CSoundManager>.Instance.Play( CSoundManager.eSoundType.eST_SE, 7, 20, false );
					}
					else if( l_MusicParam.m_EndLive.play_rank >= 5 )
					{
						// Aランク音
						CMonoSingleton<CSoundManager>.Instance.Play( CSoundManager.eSoundType.eST_SE, 7, 21, false );
					}
					else if( l_MusicParam.m_EndLive.play_rank >= 3 && l_MusicParam.m_EndLive.play_rank <= 4 )
					{
						// Bランク音
						CMonoSingleton<CSoundManager>.Instance.Play( CSoundManager.eSoundType.eST_SE, 7, 22, false );
					}
					else if( l_MusicParam.m_EndLive.play_rank >= 0 && l_MusicParam.m_EndLive.play_rank <= 2 )
					{
						// Cランク音
						CMonoSingleton<CSoundManager>.Instance.Play( CSoundManager.eSoundType.eST_SE, 7, 23, false );
					}
					
					
					m_Step++;
				}
				break;

			case (int)eSTEP.eRESULT1:
				// Stays here until a tap during this step clears m_bResult1 through OnScreenClick.
				if( !m_bResult1 )
				{
					m_Result1.PlayAnimation( false );

					m_Result2.PlayAnimation( true );
					m_Step = (int)eSTEP.eRESULT2;
				}
				break;

			case (int)eSTEP.eRESULT2:
				// Leaves as soon as IsEndAnimation returns true; no frame waits for it to
				// return false.
				if( m_Result2.IsEndAnimation() )
				{
					//	ポイント開始	//
					m_Result2.StartExpAnim();
					m_Step++;
				}
				break;
			case (int)eSTEP.eRESULT2_WAIT:
				if( !m_bResult2 )
				{
					// A nonzero selected event id runs the event result panel. With 0, the step
					// jumps to eDIALOG_CHECK, which waits for another tap.
					if( CParamManager.Instance.m_EventParam.m_SelectMstEventID != 0 )
					{
						//リワード抜き出して送る
						CResultEvent.stEventResultParameter l_EventParam = new CResultEvent.stEventResultParameter();
						//アイテムと直結しているICONはまだ準備出来ていないから、とりあえずシステムのパラメーターから抜き出している
						CAsEndLive l_Param = CParamManager.Instance.m_MusicParam.m_EndLive;
						// Copies the end-of-live event fields into the panel's struct. StartFunc
						// reads total minus get minus costume as the points held before this live.
						l_EventParam.m_GetPoint			= l_Param.event_get_point;
						l_EventParam.m_CosPoint			= l_Param.event_wear_bonus;
						l_EventParam.m_NowReward		= l_Param.event_get_item;
						l_EventParam.m_NextReward		= l_Param.event_next_item;
						l_EventParam.m_TotalPoint		= l_Param.event_point;
						m_ResultEvent.StartFunc( l_EventParam );

						//	アニメーションのインアウトは別関数に
						m_Result2.PlayAnimation(false);

						//アニメーション
						m_ResultEvent.PlayAnimation( true );

						//	ステートマシン進める
						m_Step = (int)eSTEP.eRESULTEVENT;
					}
					else
					{
						m_Step = (int)eSTEP.eDIALOG_CHECK;
					}
				}
				/// ------------------------------------	///
				break;
			// Waits first for the event panel's entry animation and then, in the next step, for
			// the panel's own state machine to reach its end.
			case (int)eSTEP.eRESULTEVENT:

				//アニメーションが再生終わったら
				if( m_ResultEvent.IsEndAnimation() )
				{
					m_Step++;
				}
				/// ----------------------------------- ///

				break;
			case (int)eSTEP.eRESULTEVENT_WAIT:

				if( m_ResultEvent.IsEndFunc() )
				{
					m_Step = (int)eSTEP.eDIALOG_CHECK;
				}
				break;
			case (int)eSTEP.eDIALOG:
				if( m_ResultDialog.IsEnd() )
				{
					// After the costume dialog, any opened stories still lead to the story prompt.
					// Otherwise the screen fades to black and heads for music select.
					int[] l_MstStoryIds = CParamManager.Instance.m_MusicParam.m_EndLive.mst_story_ids;
					if( l_MstStoryIds.Length >= 1 )
					{
						m_Step = (int)eSTEP.eSTOPRY_CHECK_IN;
					}
					else
					{
						//次のシーンへ飛ばす
						CMonoSingleton<CFadeManager>.Instance.SetColor( 0, 0, 0 );
						CMonoSingleton<CFadeManager>.Instance.FadeIn( 1.0f, 0, false );
						m_iSceneID = (int)CSceneList.eSCENE.eMUSIC_SELECT;
						m_Step = (int)eSTEP.eEND_FADE_WAIT;
					}
				}

				break;	

			case (int)eSTEP.eSTOPRY_CHECK_IN:
				// Shows the prompt built in ePARAM_WAIT.
				m_StoryDialog.PlayViewAnimation( true );
				m_Step++;
				break;	
				
			case (int)eSTEP.eSTOPRY_CHECK_WAIT:
				// Polled every frame; any result other than OK or NO keeps the step waiting.
				if( m_StoryDialog.GetPushButton() == CPopup.ePOPUP_BUTTON_RET.BUTTON_RET_OK )
				{
					//ストーリーシーンへ飛ばす
					CMonoSingleton<CFadeManager>.Instance.SetColor( 0, 0, 0 );
					CMonoSingleton<CFadeManager>.Instance.FadeIn( 1.0f, 0, false );
					m_iSceneID = (int)CSceneList.eSCENE.eSTORY;
					m_StoryDialog.PlayViewAnimation( false );
					m_Step++;
				}
				else if( m_StoryDialog.GetPushButton() == CPopup.ePOPUP_BUTTON_RET.BUTTON_RET_NO )
				{
					//次のシーンへ飛ばす
					CMonoSingleton<CFadeManager>.Instance.SetColor( 0, 0, 0 );
					CMonoSingleton<CFadeManager>.Instance.FadeIn( 1.0f, 0, false );
					m_iSceneID = (int)CSceneList.eSCENE.eMUSIC_SELECT;
					m_StoryDialog.PlayViewAnimation( false );
					m_Step++;
				}
				break;

			case (int)eSTEP.eEND_FADE_WAIT:
				
				if( !CMonoSingleton<CFadeManager>.Instance.IsFade() )
				{
					m_Step++;
				}
				break;

			case (int)eSTEP.eCHANGE_SCENE:
				
				//ストーリーモードの時にだけ渡す
				if( m_iSceneID == (int)CSceneList.eSCENE.eSTORY )
				{
					// A story is preselected for the story scene only when exactly one was opened.
					// With several, the selected story id is left unchanged.
					int[] l_StoryID = CParamManager.Instance.m_MusicParam.m_EndLive.mst_story_ids;

					if( l_StoryID.Length == 1 )
					{
						CMonoSingleton<CParamManager>.Instance.m_StoryParam.m_SelectedStoryMstID = l_StoryID[0];
					}

                    CStoryMain.CStoryMainCreateParam l_Param = new CStoryMain.CStoryMainCreateParam();
                    l_Param.m_bFadeOut = true;
                    CMonoSingleton<CSceneManager>.Instance.ChangeScene( m_iSceneID, l_Param, false, 0.2f, 0 );
				}
				else
				{
					CSceneBase.CCreateSceneParameter l_Param = null;
					CMonoSingleton<CSceneManager>.Instance.ChangeScene( m_iSceneID, l_Param, false, 0.2f, 0 );
				}

				// Teardown runs right after the scene change is requested. Afterwards m_Step moves
				// past the last case, so Update does nothing more.
				for( int i = 0 ; i < m_iActorHandle.Length ; ++i )
				{
					CMonoSingleton<CActorManager>.Instance.Detach( m_iActorHandle[ i ] );
				}
				
				for( int i = 0 ; i < m_MstList.Length ; ++i )
				{
					CMonoSingleton<CTableManager>.Instance.ReleaseTable( m_MstList[ i ], false );
				}
				CMonoSingleton<CSoundManager>.Instance.Stop( CSoundManager.eSoundType.eST_BGM, 0 );
				m_Step++;
				break;
		}
	}
	
	public void OnScreenClick()
	{
		// Taps matter only in eRESULT1, eRESULT2_WAIT and eDIALOG_CHECK and are ignored in every
		// other step.
		if( m_Step == (int)eSTEP.eRESULT1 )
		{
			m_bResult1 = false;
		}
		else if( m_Step == (int)eSTEP.eRESULT2_WAIT )
		{
			m_bResult2 = false;
			// A tap during the experience animation stops it, and Update leaves eRESULT2_WAIT on
			// the next frame.
			m_Result2.StopExpAnim();
		}
		else if( m_Step == (int)eSTEP.eDIALOG_CHECK )
		{
            //  全ポイントが限界突破している かつ　書き換えフラグが"あり"の場合にダイアログを生成
            if( CParamManager.Instance.m_MusicParam.m_EndLive.wear_move == 1 )
            {
                // The dialog gets this scene's network object before it starts. A wear_move of 1
                // takes priority over the story check.
                m_ResultDialog.m_Network    = m_Network;
                m_ResultDialog.StartDialog();
                m_Step = (int)eSTEP.eDIALOG;
            }
            //  新規ストーリーが解放されているかチェック
            //ストーリー数チェック
            else if( CParamManager.Instance.m_MusicParam.m_EndLive.mst_story_ids.Length >= 1 )
            {
                m_Step = (int)eSTEP.eSTOPRY_CHECK_IN;
            }
            else
            {
                //次のシーンへ飛ばす
                CMonoSingleton<CFadeManager>.Instance.SetColor( 0, 0, 0 );
                CMonoSingleton<CFadeManager>.Instance.FadeIn( 1.0f, 0, false );
                m_iSceneID = (int)CSceneList.eSCENE.eMUSIC_SELECT;
                m_Step = (int)eSTEP.eEND_FADE_WAIT;
            }
		}
	}
}
