/*
 * Runs one play of the rhythm scene as a state machine that advances inside Update, one step per
 * frame at most. It first sends a network request, loads two JSON tables, and waits for the
 * server. LoadAll and LoadNoteRequest then request the character, background, optional effect,
 * camera motion and note assets. Once those are loaded, the notes are built and the BGM and voice
 * tracks are started and held paused. The device wait offset and any resume time are applied, the
 * screen fades, and play runs until it ends. Resume state lives in the CMusicParameter save data:
 * NoteDataSave writes it when the app is paused, and the recovery path reads it back through
 * RecoveryNoteAnim.
 */
using UnityEngine;
using System.IO;
using System.Collections.Generic;
using JsonFx.Json;

/*---------------------------------------------------------------------------------------------*/
public class CMusicMain : CSceneBase {
	/// <summary>
	/// Options handed to the scene when it is created; the constructor sets no return scene (-1),
	/// no recovery, network on and no setting check.
	/// </summary>
	public class CMusicMainCreateParam : CSceneBase.CCreateSceneParameter
	{
		/// <summary>
		/// -1 makes ChangeScene use the scene ID its caller passes; any other value replaces that
		/// ID and sends m_BackParameter along with it.
		/// </summary>
		public int						m_BackSceneID;		//戻りシーンのID
		/// <summary>
		/// When true, the run resumes from save data: request 1 instead of 0, saved start time,
		/// place ID and gauge maximum taken from m_LastLive, and RecoveryNoteAnim in eFADE_OUT.
		/// </summary>
		public bool						m_isRecovery;		//復活フラグ
		public CSceneBase.CCreateSceneParameter	m_BackParameter;	//戻りシーンのパラメータ更新用
		/// <summary>
		/// When false no m_Network.Request call is made, but the states still poll
		/// m_Network.isRequest before advancing.
		/// </summary>
		public bool						m_isNetwork;		//ネットワーク処理を行うか
		/// <summary>
		/// When true, two extra open-music entries are added, play ends after m_SettingMaxTime
		/// seconds, skills and the score, gauge and pause objects stay off, and SS place data uses
		/// a fixed ID.
		/// </summary>
		public bool						m_isSettingCheck;	//設定像確認か

		public CMusicMainCreateParam()
		{
			m_isRecovery=false;
			m_BackSceneID=-1;
			m_BackParameter=null;
			m_isNetwork=true;
			m_isSettingCheck=false;
		}
	}

	//--------------------------------------------------------------
	//関数
	//--------------------------------------------------------------
	//初期化処理
	void Awake()
	{
		//フレームレートを30に設定
		Application.targetFrameRate = 30;
	}

	//開始処理
	void Start()
	{
		// The control mask stays active from here until eFADE_OUT_WAIT turns it off when play
		// begins.
		CMonoSingleton<CControlMask>.Instance.SetActive(true);
		CMonoSingleton<CBackGroundObject>.Instance.SetObjectActive(false);
		CMonoSingleton<CMusicNoteDebug>.Instance.Clear();
	}

	//ネットワーク処理を行うかどうか返す
	public bool isNetwork()
	{
		// Requires m_CreateParam to be a CMusicMainCreateParam; the as cast yields null for any
		// other type.
		CMusicMainCreateParam param=m_CreateParam as CMusicMainCreateParam;
		return(param.m_isNetwork);
	}

	//更新処理(ステートマシン)
	void Update()
	{
		// The selected music and the saved music parameters are read every frame before the
		// switch, so every case below shares them.
		CMusicMainCreateParam param=m_CreateParam as CMusicMainCreateParam;

		//曲一覧のパラメータを取得
		CMusicListParam.CMusicData music_data=CMonoSingleton<CParamManager>.Instance.m_MusicListParam.GetMusicSelectParam();

		//曲のパラメータを取得
		CMusicParameter param_data=CMonoSingleton<CSaveDataManager>.Instance.GetData<CMusicParameter>(CSaveDataManager.eDATA_TYPE.eMUSIC_DATA);

		// Each case either returns without touching m_Stat, which waits another frame, or moves
		// m_Stat on, so the eSTATE order is the run order.
		switch ( m_Stat ){
		case (int)eSTATE.eNETWORK:
			// Nothing here starts until any earlier request has finished.
			if(m_Network.isRequest()==false){
				//曲の後片付け
				CMonoSingleton<CSoundManager>.Instance.Stop(CSoundManager.eSoundType.eST_BGM,0);
				CMonoSingleton<CSoundManager>.Instance.Stop(CSoundManager.eSoundType.eST_BGM,1);


				//ネットワーク処理そのものの有無を判定
				if (isNetwork()==true) {
					//通信リクエストを送る
					if (param.m_isRecovery == true ) {
						// On recovery the stored music data is reloaded first, so m_time and
						// note_anim_data come from storage before request 1 goes out.
						CMonoSingleton<CSaveDataManager>.Instance.Load<CMusicParameter>(CSaveDataManager.eDATA_TYPE.eMUSIC_DATA);
						m_Network.Request(1);
					} else {
						m_Network.Request(0);
					}
				}
				// Opens the delay check; eLOAD_ALL_WAIT waits on IsDelayStatus and eSOUND_DELAY
				// closes it with DelayCheckEnd.
				CMonoSingleton<CSoundManager>.Instance.DelayCheckStart();

				// Skill setup starts here and is polled through IsSetupEnd in eLOAD_ALL_WAIT.
				m_Skill.StartSetup();


				// The HUD is hidden while loading; eFADE_OUT shows it again unless this is a
				// setting check.
				m_PauseObj.SetActive(false);
				m_ScoreObj.SetActive(false);
				m_GageObj.SetActive(false);
				m_Stat++;
			}
			break;
		case (int)eSTATE.eLOAD_TABLE:
			// Waiting on isRequest again means the tables load only after the request sent in
			// eNETWORK has completed.
			if(m_Network.isRequest()==false){
				//テーブルのロード
				m_Handle[(int)eMST_DATA.eMUSIC_CHR_RES]=CMonoSingleton<CResourceManager>.Instance.Load((int)CDefine.FILE_CATEGORY.kTABLE,(int)GameDefine.CLIENT_TABLE_ID.MST_MUSIC_CHARACTER_RESOURCE);
				// JSON data 50 fills the wait-list slot, which eLOAD_TABLE_WAIT deserializes as a
				// CMusicWaitList.
				m_Handle[(int)eMST_DATA.eMUSIC_WIT_RES]=CMonoSingleton<CResourceManager>.Instance.Load((int)CDefine.FILE_CATEGORY.kJSON,50);
				m_Stat++;
			}
			break;
		case (int)eSTATE.eLOAD_TABLE_WAIT:
			{
				//データが用意されたかを判定
				bool isData=true;
				// The loop stops at the first handle that is not yet loaded; m_MusicList must also
				// be loaded before the tables are parsed.
				for(int index=0; index<m_Handle.Length ; index++){
					if(CMonoSingleton<CResourceManager>.Instance.IsLoadEnd(m_Handle[index])==false){
						isData=false;
						break;
					}
				}
				if(m_MusicList.IsLoadEnd()==false){
					isData=false;
				}
				
				//データが利用可能かを判定
				if(isData==true){
					string data=CMonoSingleton<CResourceManager>.Instance.GetTableData(m_Handle[(int)eMST_DATA.eMUSIC_CHR_RES]);
					// JsonFx builds the typed table objects straight from the loaded text;
					// m_MstMusicChrRes is needed by LoadAll and by both the play start and the end
					// state.
					m_MstMusicChrRes=JsonReader.Deserialize<CMstMusicCharacterResource>(data);

					data=CMonoSingleton<CResourceManager>.Instance.GetTableData(m_Handle[(int)eMST_DATA.eMUSIC_WIT_RES]);
					m_MusicWaitList=JsonReader.Deserialize<CMusicWaitList>(data);

					m_Stat++;
				}
			}
			break;
		case (int)eSTATE.eNETWORK_WAIT:
			// IsStartLive is checked with the recovery flag; when it returns false the scene goes
			// back to music select with no parameter instead of loading the live.
			if(m_Network.isRequest()==false){
				if(m_Network.IsStartLive(param.m_isRecovery)==false){
					CMonoSingleton<CSceneManager>.Instance.ChangeScene((int)CSceneList.eSCENE.eMUSIC_SELECT, null, false,0.2f);
				} else {
					m_Stat++;
				}
			}
			break;
		case (int)eSTATE.eLOAD_ALL:
			// The setting check adds two entries for music 1 with style IDs 1 and 2, difficulty 1
			// and zero scores to the shared open list before the music list is set.
			if(param.m_isSettingCheck==true){
				for(int index=0 ; index<2 ; index++){
					CAsGetOpenMusicList data=new CAsGetOpenMusicList();
					data.mst_music_id=1;
					data.mst_style_id=index+1;
					data.mst_rhythm_difficulty_id=1;
					data.best_mst_play_rank_id=0;
					data.full_combo_flag=0;
					data.best_score=0;
					data.stamina=0;
					CMonoSingleton<CParamManager>.Instance.m_MusicListParam.m_MusicOpenList.Add(data);
				}
				
			}
			//スタートライブで読み込む対象を更新
			m_MusicList.SetMusicList();
			//リソース関連の一括読み込みリクエスト
			LoadAll();
			// LoadAll only registers the loads; eLOAD_ALL_WAIT polls every one of them.
			m_Stat++;
			break;
		case (int)eSTATE.eLOAD_ALL_WAIT:
			{
				//終了チェック
				bool isData=true;
		
				// Every check runs on every frame and each unmet one logs its own message, so a
				// stalled load is named in the log each frame until it finishes.
				if( CMonoSingleton<CActorManager>.Instance.IsLoadEnd(m_ChrHandle)==false ){
					Debug.Log("IsLoadEnd Wait: m_ChrHandle");
					isData=false;
				}
				if( CMonoSingleton<CActorManager>.Instance.IsLoadEnd(m_BgHandle)==false ){
					Debug.Log("IsLoadEnd Wait: m_BgHandle");
					isData=false;
				}
				// m_EffectHandle is still -1 when LoadAll created no effect actor, so the effect
				// is neither waited on nor attached.
				if(m_EffectHandle!=-1){
					if( CMonoSingleton<CActorManager>.Instance.IsLoadEnd(m_EffectHandle)==false ){
						Debug.Log("IsLoadEnd Wait: m_EffectHandle");
						isData=false;
					}
				}
				if(m_MayaCamera.IsLoadEnd()==false){
					Debug.Log("IsLoadEnd Wait: m_MayaCamera");
					isData=false;
				}
				if(IsLoadNoteEnd()==false){
					Debug.Log("IsLoadNoteEnd Wait");
					isData=false;
				}

				if(m_Skill.IsSetupEnd()==false){
					Debug.Log("m_Skill.IsSetupEnd Wait");
					isData=false;
				}
				if(CMonoSingleton<CSoundManager>.Instance.IsDelayStatus()==false){
					Debug.Log("CSoundManager.Instance.IsDelayStatus Wait");
					isData=false;
				}
				
				//分岐
				if (isData == true) {
					//BPMセット
					m_BpmStarAnim.speed = 1.0f * (music_data.m_Bpm / 60.0f);
					//機能紐付け
					CMusicParameter save_data=CMonoSingleton<CSaveDataManager>.Instance.GetData<CMusicParameter>(CSaveDataManager.eDATA_TYPE.eMUSIC_DATA);
					// Start time is 0 for a fresh run and the saved m_time in seconds on recovery;
					// the Play calls get it in milliseconds, e.g. 12.5 s becomes 12500. Just
					// above, the star animator speed is set to BPM / 60, so 120 BPM gives speed 2.
					float start_time=0.0f;
					if (param.m_isRecovery == true) {
						start_time=save_data.m_time;
					}
					// The actors created in LoadAll are fetched by handle and attached under
					// m_3DRootNodeName before anything plays.
					m_Charactor = CMonoSingleton<CActorManager>.Instance.GetActor(m_ChrHandle) as CCharacter;
					m_Charactor.Attach( null,m_3DRootNodeName);
					m_Charactor.SetActive(true);
					m_BackGround = CMonoSingleton<CActorManager>.Instance.GetActor(m_BgHandle) as CActorShape;
					m_BackGround.Attach( null,m_3DRootNodeName);
					m_BackGround.SetActive(true);
					if(m_EffectHandle!=-1){
						m_Effect = CMonoSingleton<CActorManager>.Instance.GetActor(m_EffectHandle) as CActorShape;
						m_Effect.Attach( null,m_3DRootNodeName);
						m_Effect.SetActive(true);
					}

					//モード事の初期化を行う
					if (music_data.m_Style == 1) {
						//DD設定
						DDModeSetup();
					} else {
						//SS設定
						SSModeSetup();

					}

					// The character resource row is looked up by music, character and class ID;
					// eEND_GAME repeats this lookup to clear the same sound pack.
					CAsGetMyCharacter idol_data=CMonoSingleton<CParamManager>.Instance.m_IdolParam.GetSelectIdolParam();
					CMstMusicCharacterResource.CMstMusicCharacterData chara_res=m_MstMusicChrRes.GetData(music_data.m_MusicID,idol_data.mst_character_id,idol_data.mst_class_id);

					// BGM and voice both play as BGM type from the same millisecond offset, with
					// indices 0 and 1; the voice uses the character's sound pack and song word
					// resource.
					m_SoundHandle=CMonoSingleton<CSoundManager>.Instance.Play( CSoundManager.eSoundType.eST_BGM, music_data.m_BGMresourceID, music_data.m_BGMCueID, false, (int)(start_time*1000.0f), false,0 );
					m_VoiceHandle=CMonoSingleton<CSoundManager>.Instance.Play( CSoundManager.eSoundType.eST_BGM,   chara_res.sound_pack_resource_id, chara_res.song_word_resource_id, false, (int)(start_time*1000.0f), false,1 );

					m_Charactor.PlayLip( start_time );

					//モーション再生
					m_Charactor.GetMotion().PlayMotion();
					m_BackGround.GetMotion().PlayMotion();

					m_MayaCamera.Play();

					if (music_data.m_Style == 1) {
						//アニメーション再生
						m_NoteAnim.Play("Visible",0);
					}

					// Motions, camera, note animation and sound are all started from the same
					// point and then held at once; eFADE_OUT_WAIT releases them together.
					Pause(true);

					//歌詞



					m_Charactor.GetLip().ChangeLip( chara_res.song_word_resource_id );

					delay_time=0;

					m_Stat++;
				}

				break;
			}
		case (int)eSTATE.eSOUND_DELAY:
			{
				// time is the device wait in milliseconds: the value from m_MusicWaitList for
				// SystemInfo.deviceModel, passed through CDefine.ChangeSecond and scaled by 1000,
				// so 0.15 gives 150. It stays 0 when the wait list is null.
				uint time=0;

				if(m_MusicWaitList!=null){
					time+=(uint)( CDefine.ChangeSecond(m_MusicWaitList.GetWaitTime(SystemInfo.deviceModel)) *1000.0f);
				}

				if(param.m_isRecovery==true){
					float stime=0.0f;

					// stime is the saved time plus the wait in seconds, e.g. m_time 30.0 and time
					// 150 give 30.15.
					stime=param_data.m_time;
					stime+=( (float)time/1000.0f);


					float rest=0.0f;
					// For style 1 the note animator's normalized time is stime divided by the
					// current state's length, e.g. 30.15 / 120 gives 0.25125; it stays 0 for other
					// styles or when stime is 0.
					if(stime!=0.0f){
						if(music_data.m_Style==1){
							AnimatorStateInfo info = m_NoteAnim.GetCurrentAnimatorStateInfo(0);
							rest=stime/info.length;

							Debug.Log ("NoteAnim_NormalizeTime:"+rest+" delay:"+time+" start_time:"+stime+" info.length:"+info.length);
						}
					}

					// Character, background and camera are skipped ahead to stime so the visuals
					// match the resumed position.
					m_Charactor.GetMotion().SkipMotionTime (stime);
					m_BackGround.GetMotion().SkipMotionTime (stime);
					m_MayaCamera.SkipMotion( stime );
					if (music_data.m_Style == 1) {
						m_NoteAnim.Play("Visible",0, rest );
					}
				}
				// Closes the delay check that was opened in eNETWORK.
				CMonoSingleton<CSoundManager>.Instance.DelayCheckEnd();
				m_Stat++;
				break;
			}
		case (int)eSTATE.eFADE_OUT:
			// On recovery the note animator states are restored before the HUD is shown.
			if(param.m_isRecovery==true){
				RecoveryNoteAnim();
			}
			if(param.m_isSettingCheck==false){
				m_PauseObj.SetActive(true);
				m_ScoreObj.SetActive(true);
				m_GageObj.SetActive(true);
			}



			//カメラ演出確認
			if(m_MayaCamera.IsEndMotion(1)){
				// If the camera motion has already ended, the fade and play are skipped and the
				// run goes straight to the end request.
				m_Stat=(int)eSTATE.eEND_REQUEST;
			} else {
				//フェードアウト
				CMonoSingleton<CFadeManager>.Instance.FadeOut(1.0f);
				m_Stat++;
			}
			break;
		case (int)eSTATE.eFADE_OUT_WAIT:
			if(CMonoSingleton<CFadeManager>.Instance.IsFade()==false){
				// A fresh run simply unpauses; recovery enables the pause control and calls its
				// OnClick instead. Either way the pause control is then left enabled.
				if ( param.m_isRecovery == false ) {
					//ポーズ解除
					Pause(false);
				} else {
					m_Pause.m_bUseOK=true;
					m_Pause.OnClick();
				}

				m_Pause.m_bUseOK=true;
				if(param.m_isSettingCheck==false){
					m_Skill.StartSkill();
				}

				if (music_data.m_Style == 2) {
					// For style 2 the SS note animation start is computed from the saved m_time.
					m_SSNoteAnim.CalcStart(param_data.m_time);
				}

				CMonoSingleton<CControlMask>.Instance.SetActive(false);
				m_Stat++;
			}
			break;
		case (int)eSTATE.ePLAY_GAME:

			//試聴処理
			if (param.m_isSettingCheck == true){
				// Preview timer: after 15 seconds of frame time it fades to black and ends. The
				// checks below still run in the same frame and may set m_Stat again.
				m_SettingTime+=Time.deltaTime;
				if(m_SettingTime>=m_SettingMaxTime){
					//フェードアウト
					CMonoSingleton<CFadeManager>.Instance.SetColor(0,0,0);
					CMonoSingleton<CFadeManager>.Instance.FadeIn(1.0f);
					m_Stat=(int)eSTATE.eEND_GAME;
				}
			}


			//ゲームを中止して戻ったか
			if(m_Pause.IsEnd()==true){
				//フェードアウト
				CMonoSingleton<CFadeManager>.Instance.SetColor(255,255,255);
				CMonoSingleton<CFadeManager>.Instance.FadeIn(1.0f);

				//終了リクエストを送る
				if(isNetwork()==true){
					// Request 3 is sent when the player quits through the pause control; eEND_GAME
					// waits for it before changing scene.
					m_Network.Request(3);
				}

				m_Stat=(int)eSTATE.eEND_GAME;
			}

			//カメラ演出確認
			if(m_MayaCamera.IsEndMotion(1)){
				//演出が終わったので空ボタンに対応するデータを作成する
				int count=0;
				// Buttons are walked from last to first. A button counts as having data if it has
				// a tap entry, or a non-tap entry whose IsPress is false. If none is found, an
				// entry is built from its first release frame and inserted at position count.
				// count goes up for every button, so the insert index is the number of buttons
				// already walked.
				for( int note_index=m_NoteButton.Length-1 ; note_index >= 0 ; note_index-- ){
					CNoteButton notebutton=m_NoteButton[note_index];

					bool isdata=false;
					for( int data_index=0 ; data_index < param_data.input_data.Count ; data_index++ ){
						CNoteParameter note_param=param_data.input_data[data_index];
						if(note_param.name==notebutton.name){
							// The tap kind ID comes from the input-kind table, looked up by the
							// kind's name.
							if(note_param.type!=CMonoSingleton<CTableManager>.Instance.m_MstInputKind.GetKindData("タップ").id){
								if(note_param.IsPress==false){
									isdata=true;break;
								}
							} else {
								isdata=true;break;
							}
						}
					}

					if(isdata==false){
						//警告
						Debug.LogWarning("Invied Note Data! name:"+notebutton.name);
						CNoteParameter note_param=notebutton.MakeNoteData(notebutton.m_NoteData.m_ReleaseFrameList[0,0],false,true);
						param_data.input_data.Insert( count,note_param);
					}
					count++;
				}

				//保存
				CMusicParameter save_data=CMonoSingleton<CSaveDataManager>.Instance.GetData<CMusicParameter>(CSaveDataManager.eDATA_TYPE.eMUSIC_DATA);
				// The time saved at the end is the BGM time in milliseconds plus 1000, stored in
				// seconds, e.g. 95000 ms is saved as 96.0.
				save_data.m_time=(float)( CMonoSingleton<CSoundManager>.Instance.GetTime(CSoundManager.eSoundType.eST_BGM,0) +1000) /1000.0f ;
				CMonoSingleton<CSaveDataManager>.Instance.Save(CSaveDataManager.eDATA_TYPE.eMUSIC_DATA);

				//ホワイトアウト
				CMonoSingleton<CFadeManager>.Instance.SetColor(255,255,255);
				CMonoSingleton<CFadeManager>.Instance.FadeIn(1.0f);

				if(param.m_isSettingCheck==false){
					m_Skill.EndSkill();
				}
				// Moves on to eEND_REQUEST, which sends request 2 before the end state.
				m_Stat++;
			}
			break;
		case (int)eSTATE.eEND_REQUEST:
			// Request 2 is sent only in network mode; eEND_GAME still waits for isRequest to be
			// false either way.
			if(isNetwork()==true){
				m_Network.Request(2);
			}
			m_Stat++;
			break;
		case (int)eSTATE.eEND_GAME:
			// The pause button is disabled on every frame spent here, so it can't be pressed while
			// the fade and request finish.
			m_Pause.ButtonActive(false);

			//フェード終了を確認
			if(CMonoSingleton<CFadeManager>.Instance.IsFade()==false && m_Network.isRequest()==false){
				// A quit through pause goes to music select and a finished song goes to the
				// result; ChangeScene replaces either with m_BackSceneID when that is set.
				if(m_Pause.IsEnd()==true){
					ChangeScene((int)CSceneList.eSCENE.eMUSIC_SELECT);
				} else {
					ChangeScene((int)CSceneList.eSCENE.eMUSIC_RESULT);
				}
				CMonoSingleton<CActorManager>.Instance.Detach(m_BgHandle);
				CMonoSingleton<CActorManager>.Instance.Detach(m_ChrHandle);
				if(m_EffectHandle!=-1){
					CMonoSingleton<CActorManager>.Instance.Detach(m_EffectHandle);
				}

				CMonoSingleton<CSoundManager>.Instance.Stop(CSoundManager.eSoundType.eST_BGM,m_SoundHandle);
				CMonoSingleton<CSoundManager>.Instance.Stop(CSoundManager.eSoundType.eST_BGM,m_VoiceHandle);


				//音関連の破棄
				CAsGetMyCharacter idol_data=CMonoSingleton<CParamManager>.Instance.m_IdolParam.GetSelectIdolParam();
				CMstMusicCharacterResource.CMstMusicCharacterData chara_res=m_MstMusicChrRes.GetData(music_data.m_MusicID,idol_data.mst_character_id,idol_data.mst_class_id);

				// Releases the BGM resource, the character's sound pack and the music SE set after
				// both tracks have been stopped.
				CMonoSingleton<CSoundManager>.Instance.Clear(music_data.m_BGMresourceID);
				CMonoSingleton<CSoundManager>.Instance.Clear(chara_res.sound_pack_resource_id);
				CMonoSingleton<CSoundManager>.Instance.Clear((int)CSoundManager.eSoundID.eSI_SE_MUSIC);
			}
			break;
		}
	}

	//シーン遷移する
	void ChangeScene(int a_SceneID)
	{
		CMusicMainCreateParam param=m_CreateParam as CMusicMainCreateParam;

		// The return scene wins over a_SceneID whenever the scene was created with one.
		if(param.m_BackSceneID!=-1){
			CMonoSingleton<CSceneManager>.Instance.ChangeScene(param.m_BackSceneID,param.m_BackParameter, false,0.2f);
		} else {
			CMonoSingleton<CSceneManager>.Instance.ChangeScene(a_SceneID,null, false,0.2f);
		}

	}


	//リソース系のロードをリクエストする
	void LoadAll()
	{
		// Registers every asset load in one pass; none of it is ready until eLOAD_ALL_WAIT sees
		// each handle finished.
		CMusicMainCreateParam param=m_CreateParam as CMusicMainCreateParam;

		//データ取得
		CMusicListParam.CMusicData music_data=CMonoSingleton<CParamManager>.Instance.m_MusicListParam.GetMusicSelectParam();
		if(music_data==null){
			Debug.Log("SelectMusicData Not Hit!!");
		}

		CAsGetMyCharacter idol_data=CMonoSingleton<CParamManager>.Instance.m_IdolParam.GetSelectIdolParam();
		if(idol_data==null){
			Debug.Log("CharaParam Not Hit!!");
		}

		// Motion, lip, camera and sound resources for this song all come from this one table row.
		CMstMusicCharacterResource.CMstMusicCharacterData chara_res=m_MstMusicChrRes.GetData(music_data.m_MusicID,idol_data.mst_character_id,idol_data.mst_class_id);

		//ローダー登録
		CActorManager actor_manager=CMonoSingleton<CActorManager>.Instance;

		// The character actor is created, given its accessory parts, filled with setup values and
		// then attached, which returns the handle polled later.
		CCharacter character=actor_manager.CreateActorComponent<CCharacter>();

		//パラメータ登録
		CCharacter.CSetupParameter character_param=new CCharacter.CSetupParameter();

		//アイドルのモデル事のリソースIDを取得
		int[] idol_id=CMonoSingleton<CParamManager>.Instance.m_IdolParam.GetSelectIdolResourceID();
		character.SetAccPartsID(CMonoSingleton<CParamManager>.Instance.m_IdolParam.GetSelectIdolEquipAccessoryPartID());

		//リソース、ロジックが正常に登録された事は保証されない為、ロード処理内で確認する
		character_param.Create();
		// Idol resource IDs 0 to 4 fill the first five model slots, so the array must hold at
		// least five entries; slot 5 gets a fixed ID.
		character_param.m_iModelIDList[0]=idol_id[0];
		character_param.m_iModelIDList[1]=idol_id[1];
		character_param.m_iModelIDList[2]=idol_id[2];
		character_param.m_iModelIDList[3]=idol_id[3];
		character_param.m_iModelIDList[4]=idol_id[4];
		
		character_param.m_iModelIDList[5]=49;

		character_param.m_iMotionID=chara_res.motion_resource_id;
		character_param.m_iCategory=(int)(1);
		character_param.m_iLipID=chara_res.lip_resource_id;
		character_param.m_iMstIdolID=idol_data.mst_character_id;
		// The class ID is stored zero-based, e.g. class 3 becomes 2.
		character_param.m_uiClassNum=(uint)( idol_data.mst_class_id-1 );

		//パラメータ情報、ロード情報を登録
		m_ChrHandle=actor_manager.Attach(character,character_param);



		//ローダー登録
		CActorShape bg=actor_manager.CreateActorComponent<CActorShape>();

		//パラメータ登録
		CActorShape.CSetupParameter bg_param=new CActorShape.CSetupParameter();

		//リソース、ロジックが正常に登録された事は保証されない為、ロード処理内で確認する
		bg_param.Create();
		bg_param.m_iModelIDList[0]=music_data.m_BGresourceID;
		bg_param.m_iMotionID=music_data.m_BGMotRerouceID;
		bg_param.m_iCategory=(int)(5);

		//パラメータ情報、ロード情報を登録
		m_BgHandle=actor_manager.Attach(bg,bg_param);



		//エフェクト表示設定
		CMonoSingleton<CSaveDataManager>.Instance.Load<CUserParameter>(CSaveDataManager.eDATA_TYPE.eUSER_DATA);
		// User data is reloaded from storage here, so the effect setting read below is the stored
		// one.
		CUserParameter userdata= CMonoSingleton<CSaveDataManager>.Instance.GetData<CUserParameter>(CSaveDataManager.eDATA_TYPE.eUSER_DATA);

		// An effect actor is made only when effectType is 1 and the song has a positive effect
		// resource; otherwise m_EffectHandle stays -1.
		if(userdata.effectType==1){
			if(music_data.m_EffectResourceID>0){
				//ローダー登録
				CActorShape eff=actor_manager.CreateActorComponent<CActorShape>();

				//パラメータ登録
				CActorShape.CSetupParameter eff_param=new CActorShape.CSetupParameter();

				//リソース、ロジックが正常に登録された事は保証されない為、ロード処理内で確認する
				eff_param.Create();
				eff_param.m_iModelIDList[0]=music_data.m_EffectResourceID;
				eff_param.m_iCategory=(int)(4);
				
				//パラメータ情報、ロード情報を登録
				m_EffectHandle=actor_manager.Attach(eff,eff_param);
			}
		}
		//モーション
		//既に確認済みの前提
		m_MayaCamera.LoadMotion( chara_res.motion_camera_resource_id );

		//ノーツ
		LoadNoteRequest();

		// The gauge maximum comes from the last live on recovery and from the start live
		// otherwise; a setting check skips the gauge setup.
		if(param.m_isSettingCheck==false){
			//ゲージ
			//リカバリーかスタートライブかを判定してゲージ量を決める
			CMusicMain.CMusicMainCreateParam start_param=m_CreateParam as CMusicMain.CMusicMainCreateParam;
			if( start_param.m_isRecovery == true ){

				m_Judge.Setup(CMonoSingleton<CParamManager>.Instance.m_MusicParam.m_LastLive.twinkle_gauge_max);

			} else {
				m_Judge.Setup(CMonoSingleton<CParamManager>.Instance.m_MusicParam.m_StartLive.twinkle_gauge_max);
			}
		}
	}

	//ノーツ系のリクエストを送る
	void LoadNoteRequest()
	{
		CMusicMainCreateParam param=m_CreateParam as CMusicMainCreateParam;
		//曲一覧のパラメータを取得
		CMusicListParam.CMusicData music_data=CMonoSingleton<CParamManager>.Instance.m_MusicListParam.GetMusicSelectParam();
		// The note table row is chosen by music, style and difficulty; its param and anime fields
		// are resource IDs.
		CMstMusicNote.CMstMusicNoteData note_data=CMonoSingleton<CTableManager>.Instance.m_MstMusicNote.GetNoteData(music_data.m_MusicID,music_data.m_Style,music_data.m_Difficulty);

		CResourceManager loader=CMonoSingleton<CResourceManager>.Instance;


		// The five note prefabs are always loaded, using the eRHYTHM_EFFECT values 1 to 5 as data
		// IDs in the note category.
		m_NoteHandle[(int)(eNOTE_HANDLE.eOBJ_TAP)]=loader.Load((int)CDefine.FILE_CATEGORY.kNOTE,(int)(eRHYTHM_EFFECT.eNOTE_TAP));
		m_NoteHandle[(int)(eNOTE_HANDLE.eOBJ_FLICK)]=loader.Load((int)CDefine.FILE_CATEGORY.kNOTE,(int)(eRHYTHM_EFFECT.eNOTE_FLICK));
		m_NoteHandle[(int)(eNOTE_HANDLE.eOBJ_HOLD)]=loader.Load((int)CDefine.FILE_CATEGORY.kNOTE,(int)(eRHYTHM_EFFECT.eNOTE_HOLD));
		m_NoteHandle[(int)(eNOTE_HANDLE.eOBJ_SLIDE)]=loader.Load((int)CDefine.FILE_CATEGORY.kNOTE,(int)(eRHYTHM_EFFECT.eNOTE_SLIDE));

		m_NoteHandle[(int)(eNOTE_HANDLE.eOBJ_SLIDE_MIDDLE)]=loader.Load((int)CDefine.FILE_CATEGORY.kNOTE,(int)(eRHYTHM_EFFECT.eNOTE_SLIDEMIDDLE));

		// Style 1 loads note params and an animator controller; any other style loads SS params
		// plus place data into separate slots.
		if (music_data.m_Style == 1) {
			m_NoteHandle[(int)(eNOTE_HANDLE.eOBJ_PARAM)]=loader.Load((int)CDefine.FILE_CATEGORY.kNOTE,note_data.param);
			m_NoteHandle[(int)(eNOTE_HANDLE.eOBJ_ANIM)]=loader.Load((int)CDefine.FILE_CATEGORY.kNOTE,note_data.anime);
		} else {
			m_NoteHandle[(int)(eNOTE_HANDLE.eOBJ_SS_PARAM)]=loader.Load((int)CDefine.FILE_CATEGORY.kNOTE,note_data.param);
			Debug.Log ("NoteData param:"+note_data.param);

			if(param.m_isSettingCheck==true){
				// The setting check uses a fixed place ID, recovery uses the last live's place and
				// a fresh run uses the start live's place.
				m_NoteHandle[(int)(eNOTE_HANDLE.eOBJ_SS_PLACE)]=loader.Load((int)CDefine.FILE_CATEGORY.kNOTE,51);
				Debug.Log ("Setting Place: 51");
			}else if(param.m_isRecovery==true){
				CAsLastLive data=CMonoSingleton<CParamManager>.Instance.m_MusicParam.m_LastLive;
				m_NoteHandle[(int)(eNOTE_HANDLE.eOBJ_SS_PLACE)]=loader.Load((int)CDefine.FILE_CATEGORY.kNOTE,data.ss_place_id);
				Debug.Log ("LastLive Place:"+data.ss_place_id);
			} else{
				CAsStartLive data=CMonoSingleton<CParamManager>.Instance.m_MusicParam.m_StartLive;
				m_NoteHandle[(int)(eNOTE_HANDLE.eOBJ_SS_PLACE)]=loader.Load((int)CDefine.FILE_CATEGORY.kNOTE,data.ss_place_id);
				Debug.Log ("StartLive Place:"+data.ss_place_id);
			}
			
		}
	}

	//ノーツ系のロードが終わったか確認する
	bool IsLoadNoteEnd()
	{
		//取得確認
		CResourceManager loader=CMonoSingleton<CResourceManager>.Instance;
		// Returns false at the first slot that isn't loaded; every slot is checked, including
		// those the current style does not fill.
		for(int index=0; index < m_NoteHandle.Length ; index++){
			if( loader.IsLoadEnd(m_NoteHandle[index])==false ){
				return(false);
			}
		}

		return(true);
	}


	//DD用のノーツセットアップ
	void DDModeSetup()
	{
		// Notes are built from the loaded text first, and then the note animator gets its
		// controller.
		CResourceManager loader=CMonoSingleton<CResourceManager>.Instance;
		//ノーツパラメータ(テキスト)の展開
		TextAsset text=loader.GetData(m_NoteHandle[(int)(eNOTE_HANDLE.eOBJ_PARAM)]) as TextAsset;
		CommonNoteSetup( text );

		//ノーツアニメーション用データを展開
		m_NoteAnim.runtimeAnimatorController = loader.GetData(m_NoteHandle[(int)(eNOTE_HANDLE.eOBJ_ANIM)]) as RuntimeAnimatorController;

	}
	//SS用のノーツセットアップ
	void SSModeSetup()
	{

		CResourceManager loader=CMonoSingleton<CResourceManager>.Instance;

		//lifeタイムライン用データを作成
		m_PlaceAnalyze=new CPlaceAnalyze();

		// Place data is parsed and given to m_SSNoteAnim, and the end note is set, before the
		// notes are built from the SS params.
		TextAsset text=loader.GetData(m_NoteHandle[(int)(eNOTE_HANDLE.eOBJ_SS_PLACE)]) as TextAsset;
		m_PlaceAnalyze.LoadData(text.bytes);

		m_SSNoteAnim.SetPlaceParameter(m_PlaceAnalyze);

		//EndNote生成
		m_SSNoteAnim.SetEndNote(m_SS_EndIcon,m_NoteList);



		//ノーツパラメータ(テキスト)の展開
		text=loader.GetData(m_NoteHandle[(int)(eNOTE_HANDLE.eOBJ_SS_PARAM)]) as TextAsset;
		CommonNoteSetup( text );

		// After CommonNoteSetup, each CNoteButton under m_NoteList gets its SS parameters from the
		// same m_NoteAnalyze.
		CNoteButton[] base_param=m_NoteList.GetComponentsInChildren<CNoteButton>();
		for(int index=0 ; index < base_param.Length ; index++){
			m_SSNoteAnim.SetNoteParameter(m_NoteAnalyze,base_param[index]);
		}
	}

	//ノーツの再生成処理
	void CommonNoteSetup(TextAsset a_Text)
	{
		CResourceManager loader=CMonoSingleton<CResourceManager>.Instance;

		//解析
		m_NoteAnalyze=new CNoteAnalyze();
		// The header gives the note count, and each CNoteData is filled in place by index through
		// ref.
		m_NoteAnalyze.LoadData(a_Text.bytes);

		int note_num=m_NoteAnalyze.m_Header.m_NoteNum;
		m_NoteDataList=new CNoteData[note_num];
		for(int index=0; index < note_num ; index++){
			m_NoteDataList[index]=new CNoteData();
			m_NoteAnalyze.SetNoteData(ref m_NoteDataList[index] , index);
		}

		//ノーツ取得
		for(int index=note_num-1 ; index >= 0 ; index--){
			//入力は先頭
			//入力で表示優先度を決める
			int priority=0;
			// Finds the index of the largest m_NoteValue entry; with strict < a tie keeps the
			// earlier index, and all values at or below 0 leave index 0.
			float lerp_start=0.0f;
			for(int rotate_index=0 ; rotate_index < m_NoteDataList[index].m_NoteValue.Length ; rotate_index++){
				if(lerp_start<m_NoteDataList[index].m_NoteValue[rotate_index]){
					priority=rotate_index;
					lerp_start=m_NoteDataList[index].m_NoteValue[rotate_index];
				}
			}
			// Maps that index to a display priority: 0 to 1, 1 to 2, 2 to 0. For example, values
			// {0.2, 0.7, 0.1} give index 1 and priority 2. The table has three entries, so the
			// index must be 0 to 2.
			int[] tbl_prio={1,2,0};
			priority=tbl_prio[priority];

			// Only tap, flick, hold and slide types create an object; slide also gets the middle
			// prefab.
			GameObject note_obj=null;
			CNoteButton note_button=null;

			//ノーツの生成
			if(m_NoteDataList[index].m_type==(int)(CNoteData.eNOTE_TYPE.eTAP)){
				GameObject res_obj = loader.GetData(m_NoteHandle[(int)(eNOTE_HANDLE.eOBJ_TAP)]) as GameObject;
				note_obj = Instantiate (res_obj) as GameObject;
				CTapNote note=note_obj.GetComponent<CTapNote>();
				note.SetupTapNote(priority,m_NoteDataList[index]);

				note_button=note;
			} else if(m_NoteDataList[index].m_type==(int)(CNoteData.eNOTE_TYPE.eFLICK)){
				GameObject res_obj = loader.GetData(m_NoteHandle[(int)(eNOTE_HANDLE.eOBJ_FLICK)]) as GameObject;
				note_obj = Instantiate (res_obj) as GameObject;
				CFlickNote note=note_obj.GetComponent<CFlickNote>();
				note.SetupFlickNote(priority,m_NoteDataList[index]);

				note_button=note;
			} else if(m_NoteDataList[index].m_type==(int)(CNoteData.eNOTE_TYPE.eHOLD)){
				GameObject res_obj = loader.GetData(m_NoteHandle[(int)(eNOTE_HANDLE.eOBJ_HOLD)]) as GameObject;
				note_obj = Instantiate (res_obj) as GameObject;
				CHoldNote note=note_obj.GetComponent<CHoldNote>();
				note.SetupHoldNote(priority,m_NoteDataList[index]);

				note_button=note;
			} else if(m_NoteDataList[index].m_type==(int)(CNoteData.eNOTE_TYPE.eSLIDE)){
				GameObject res_obj = loader.GetData(m_NoteHandle[(int)(eNOTE_HANDLE.eOBJ_SLIDE)]) as GameObject;
				GameObject middle = loader.GetData(m_NoteHandle[(int)(eNOTE_HANDLE.eOBJ_SLIDE_MIDDLE)]) as GameObject;
				note_obj = Instantiate (res_obj) as GameObject;
				CSlideNote note=note_obj.GetComponent<CSlideNote>();
				note.SetupSlideNote(middle,priority,m_NoteDataList[index]);

				note_button=note;
			}

			//親情報の設定
			note_obj.name=m_NoteDataList[index].m_NoteName;
			// Notes are created from last to first and reparented under m_NoteList with an
			// identity local transform; the object name is the note name that the input data
			// matches on.
			note_obj.transform.parent=m_NoteList.transform;
			note_obj.transform.localPosition=Vector3.zero;
			note_obj.transform.localRotation=Quaternion.identity;
			note_obj.transform.localScale=new Vector3(1.0f,1.0f,1.0f);
		}
		//デプス一括命令
		int depth = 0;	//奥
		// Sprite depth rises from 0 in hierarchy order, so with NGUI's higher-depth-on-top rule
		// later sprites draw over earlier ones.
		UISprite[] spriteList=m_NoteList.GetComponentsInChildren<UISprite>();
		for(int index=0 ; index < spriteList.Length ; index++){
			spriteList[index].depth=depth;
			depth++;
		}

		//コントロール用のリストを取得
		m_NoteButton=m_NoteList.GetComponentsInChildren<CNoteButton>();
	}



	//ポーズ処理
	public void Pause( bool a_bPause )
	{
		//保存用
		m_bPause = a_bPause;

		// Both branches touch the same parts in the same order with the same flag. The actors,
		// m_NoteButton and the gauge must already exist, which holds from the end of
		// eLOAD_ALL_WAIT on.
		CMusicMainCreateParam param=m_CreateParam as CMusicMainCreateParam;

		//曲一覧のパラメータを取得
		CMusicListParam.CMusicData music_data=CMonoSingleton<CParamManager>.Instance.m_MusicListParam.GetMusicSelectParam();

		if (a_bPause) {
			//処理停止
			m_MayaCamera.Stop();

			m_Charactor.GetMotion().StopMotion();
			m_BackGround.GetMotion().StopMotion();
			if(m_Effect!=null){
				// The particle is paused only while it is playing and resumed only while it is
				// paused, so an effect that was never running is not started.
				ParticleSystem particle=m_Effect.GetObjComponent<ParticleSystem>();
				if(particle!=null && particle.isPlaying==true){
					particle.Pause();
				}
			}
			m_Charactor.PauseLip( a_bPause );


			CMonoSingleton<CSoundManager>.Instance.Pause(CSoundManager.eSoundType.eST_BGM, m_SoundHandle, a_bPause );
			CMonoSingleton<CSoundManager>.Instance.Pause(CSoundManager.eSoundType.eST_BGM, m_VoiceHandle, a_bPause );

			if (music_data.m_Style == 1) {
				// Style 1 freezes the note animator with speed 0 and resumes it with speed 1.
				m_NoteAnim.speed=0e0f;
			}

			//ボタンアニメーション
			for(int index=0 ; index < m_NoteButton.Length ; index++){
				m_NoteButton[index].Pause(a_bPause);
			}

			if (music_data.m_Style == 2) {
				m_SSNoteAnim.Pause(a_bPause);
				m_SSNoteAnim.PauseNoteAnim(a_bPause);
			}

			if(param.m_isSettingCheck==false){
				m_Skill.Pause(a_bPause);
			}

			// The gauge component is fetched again on each call rather than cached.
			CMusicGage gage=m_GageObj.GetComponent<CMusicGage>();
			gage.PauseAnimation(a_bPause);

		} else {
			//処理開始
			m_MayaCamera.Play();
			m_Charactor.GetMotion().PlayMotion();
			m_BackGround.GetMotion().PlayMotion();

			if(m_Effect!=null){
				ParticleSystem particle=m_Effect.GetObjComponent<ParticleSystem>();
				if(particle!=null && particle.isPaused==true){
					particle.Play();
				}
			}
			m_Charactor.PauseLip( a_bPause );



			CMonoSingleton<CSoundManager>.Instance.Pause(CSoundManager.eSoundType.eST_BGM, m_SoundHandle, a_bPause );
			CMonoSingleton<CSoundManager>.Instance.Pause(CSoundManager.eSoundType.eST_BGM, m_VoiceHandle, a_bPause );

			if (music_data.m_Style == 1) {
				m_NoteAnim.speed=1.0e0f;
			}

			//ボタンアニメーション
			for(int index=0 ; index < m_NoteButton.Length ; index++){
				m_NoteButton[index].Pause(a_bPause);
			}

			if (music_data.m_Style == 2) {
				m_SSNoteAnim.Pause(a_bPause);
				m_SSNoteAnim.PauseNoteAnim(a_bPause);

				// On unpause in style 2, m_SSNoteAnim is also handed to the pause control.
				m_Pause.m_SSNoteAnim=m_SSNoteAnim;
			}

			if(param.m_isSettingCheck==false){
				m_Skill.Pause(a_bPause);
			}

			CMusicGage gage=m_GageObj.GetComponent<CMusicGage>();
			gage.PauseAnimation(a_bPause);

		}
	}

	//復活時にノーツのアニメーションを復元する
	void RecoveryNoteAnim()
	{
		//アナライズ
		CMusicParameter param_data=CMonoSingleton<CSaveDataManager>.Instance.GetData<CMusicParameter>(CSaveDataManager.eDATA_TYPE.eMUSIC_DATA);
		CMusicListParam.CMusicData music_data=CMonoSingleton<CParamManager>.Instance.m_MusicListParam.GetMusicSelectParam();

		// Saved entries are matched to m_NoteButton by index, as NoteDataSave wrote them; an entry
		// with no layers hides its note.
		if(param_data.note_anim_data!=null){
			for(int index=0 ; index < param_data.note_anim_data.Count ; index++){
				CNoteAnimParameter param=param_data.note_anim_data[index];
				if(param.layer.Count==0){
					m_NoteButton[index].gameObject.SetActive(false);
				} else {
					
					string statename="";
					float statetime=0.0f;
					for(int lindex=0 ; lindex < param.layer.Count ; lindex++){
						CNoteAnimParameter.LayerData data=param.layer[lindex];
						// data.length holds the saved normalized time, which is passed as the Play
						// offset for that layer.
						statetime=data.length;
						statename=data.statename;


						// Layer prefixes are stripped so Play gets the bare state name; states
						// saved with an empty name are played as "".
						statename=statename.Replace("Judge Layer.", null);
						statename=statename.Replace("Base Layer.", null);
						statename=statename.Replace("Circle Layer.", null);
						m_NoteButton[index].m_Anim.Play(statename,lindex,statetime);

						//Judge,JudgeMissだった場合はフラグを立てる
						if(lindex==1){
							if(statename=="Judge"){
								m_NoteButton[index].m_Anim.SetBool("Judge",true);
							}
							if(statename=="JudgeMiss"){
								m_NoteButton[index].m_Anim.SetBool("Miss",true);
							}
						}
					}
				}
			}
		}

		//SS用リストア
		if(music_data.m_Style==2){
			m_SSNoteAnim.LoadSSNoteAnim();
		}

		// The judge is restored after the note states.
		m_Judge.Recovery();
	}


	//中断回復時用に処理を更新させる
	void OnApplicationPause(bool focusStatus) 
	{
		// Unity passes true when the app goes to the background, so SpecialPause gets false then
		// and true on return.
		Debug.Log("OnApplicationPause:"+focusStatus );

		//特殊条件概視
		SpecialPause(!focusStatus);
		//セーブ
		if(focusStatus && m_NoteButton!=null){
			// Saves only on the way out and only once CommonNoteSetup has built m_NoteButton.
			NoteDataSave();
		}

		//セーブデータ取得
		CMusicParameter param_data=CMonoSingleton<CSaveDataManager>.Instance.GetData<CMusicParameter>(CSaveDataManager.eDATA_TYPE.eMUSIC_DATA);
		CMusicListParam.CMusicData music_data=CMonoSingleton<CParamManager>.Instance.m_MusicListParam.GetMusicSelectParam();
		// Both on pause and on return, motions and camera are skipped to the saved m_time; on
		// return that is the value NoteDataSave just wrote.
		if(music_data!=null){
			//手動更新
			float data=param_data.m_time;
			if(m_Charactor!=null){
				m_Charactor.GetMotion().SkipMotionTime(data);
			}
			if(m_BackGround!=null){
				m_BackGround.GetMotion().SkipMotionTime(data);
			}
			if(m_MayaCamera!=null){
				m_MayaCamera.SkipMotion(data);
			}
		}
	}

	//状態を記録する
	void NoteDataSave()
	{
		//曲のパラメータを取得
		CMusicParameter param_data=CMonoSingleton<CSaveDataManager>.Instance.GetData<CMusicParameter>(CSaveDataManager.eDATA_TYPE.eMUSIC_DATA);

		//取得値を保存
		param_data.m_time=(float)CMonoSingleton<CSoundManager>.Instance.GetTime(CSoundManager.eSoundType.eST_BGM,0) / 1000.0f;
		// The BGM time is saved at once in seconds, then saved again after the note states are
		// added.
		CMonoSingleton<CSaveDataManager>.Instance.Save(CSaveDataManager.eDATA_TYPE.eMUSIC_DATA);

		//ノートパラメータ(判定)

		//判定必要型状態名
		string[] state={
			//タップノーツ
			"Base Layer.TapIn",
			"Base Layer.TapOver",

			//ホールドノーツ
			"Base Layer.HoldIn",
			"Base Layer.HoldOver",

			//ホールドプレス
			"Base Layer.HoldPressIn",
			"Base Layer.HoldPress",

			//フリックノーツ
			"Base Layer.FlickIn",
			"Base Layer.FlickOver",

			//スライドノーツ
			"Base Layer.SlideIn",
			"Base Layer.SlidePressIn",
			"Base Layer.SlidePress",

			//判定ノーツ
			"Base Layer.Just",
			"Base Layer.Out",

			"Judge Layer.JudgeNone",
			"Judge Layer.Judge",
			"Judge Layer.JudgeMiss",

			//サークル
			"Circle Layer.CircleIn",
			"Circle Layer.CircleOut",
			"Circle Layer.CircleEnd"
		};

		// The list is created or cleared, so it ends up with exactly one entry per button in
		// m_NoteButton order.
		if(param_data.note_anim_data==null){
			param_data.note_anim_data=new List<CNoteAnimParameter>();
		} else {
			param_data.note_anim_data.Clear();
		}

		for(int index=0 ; index < m_NoteButton.Length ; index++){

			CNoteAnimParameter anim_param=new CNoteAnimParameter();

			if(anim_param.layer==null){
				anim_param.layer=new List<CNoteAnimParameter.LayerData>();
			} else {
				anim_param.layer.Clear();
			}

			anim_param.name=m_NoteButton[index].gameObject.name;

			// One LayerData per animator layer, holding the full path hash and normalized time.
			// The name is found by hashing each known state name; a hash with no match keeps "".
			for(int aindex=0 ; aindex < m_NoteButton[index].m_Anim.layerCount ; aindex++){
				CNoteAnimParameter.LayerData data=new CNoteAnimParameter.LayerData();

				AnimatorStateInfo info=m_NoteButton[index].m_Anim.GetCurrentAnimatorStateInfo(aindex);
				data.statehash=info.fullPathHash;

				//ステート名の適用
				data.statename="";
				for(int sindex=0 ; sindex < state.Length ; sindex++){
					if( Animator.StringToHash(state[sindex]) == data.statehash ){
						data.statename=state[sindex];
					}
				}

				// Normalized time is kept rather than seconds, and RecoveryNoteAnim feeds it
				// straight back to Play.
				data.length=info.normalizedTime;

				anim_param.layer.Add(data);
			}
			param_data.note_anim_data.Add(anim_param);
		}

		//SSノーツ保存
		m_SSNoteAnim.SaveSSNoteAnim();





		//保存
		CMonoSingleton<CSaveDataManager>.Instance.Save(CSaveDataManager.eDATA_TYPE.eMUSIC_DATA);
	}

	//特殊条件に合わせて処理を変更する
	void SpecialPause(bool a_start)
	{
		// During a countdown the flag goes to the countdown animation. Otherwise the pause control
		// is clicked, but only while playing and with no request pending.
		if(m_Pause.IsCountDown()==true){
			m_Pause.SetCuntDownAnim(a_start);
		} else if(m_Stat ==(int)eSTATE.ePLAY_GAME && m_Network.isRequest()==false){
			//コールバックにボタン押下処理を起こさせる
			//ネットワーク確認時は確認時間がポーズより長い可能性が高いため、処理が齟齬を起こして無限ループに陥るのを回避する処理を入れる
			m_Pause.OnClick();
		}
	}
		

	//--------------------------------------------------------------
	//変数
	//--------------------------------------------------------------
	enum eSTATE
	{
		/// <summary>
		/// Update adds one to m_Stat on most steps, so these values must stay in run order.
		/// </summary>
		eNETWORK=0,
		eLOAD_TABLE,		//テーブルのロード
		eLOAD_TABLE_WAIT,	//テーブルのロード
		eNETWORK_WAIT,		//通信待ち
		eLOAD_ALL,
		eLOAD_ALL_WAIT,
		eSOUND_DELAY,		//音のディレイ確認
		eFADE_OUT,			//フェード終了
		eFADE_OUT_WAIT,		//ゲーム開始処理
		ePLAY_GAME,			//ゲーム開始処理
		eEND_REQUEST,		//終了リクエストを送る
		eEND_GAME,			//終了
	};
	/// <summary>
	/// Length in seconds of the setting-check preview.
	/// </summary>
	const float m_SettingMaxTime=15.0f;

	enum eMST_DATA
	{
		eMUSIC_CHR_RES=0,
		eMUSIC_WIT_RES=1,
		/// <summary>
		/// eMST_MAX sizes m_Handle, which eLOAD_TABLE_WAIT walks in full.
		/// </summary>
		eMST_MAX,
	};

	// ノーツのプレハブ (CDefine.FILE_CATEGORY.kNOTE のデータID)
	enum eRHYTHM_EFFECT
	{
		eNOTE_TAP=1,
		eNOTE_FLICK,
		eNOTE_HOLD,
		eNOTE_SLIDE,
		eNOTE_SLIDEMIDDLE,
	}

	enum eNOTE_HANDLE
	{
		eOBJ_TAP=0,
		eOBJ_FLICK,
		eOBJ_HOLD,
		eOBJ_SLIDE,
		eOBJ_SLIDE_MIDDLE,
		eOBJ_PARAM,
		eOBJ_ANIM,
		eOBJ_SS_PARAM,
		eOBJ_SS_PLACE,
		/// <summary>
		/// eOBJ_MAX sizes m_NoteHandle; IsLoadNoteEnd walks every slot.
		/// </summary>
		eOBJ_MAX,
	}


	/// <summary>
	/// Starts at the first state and is changed only by Update.
	/// </summary>
	int m_Stat = (int)eSTATE.eNETWORK;
	bool m_bPause;

	/// <summary>
	/// Parent path for every actor attached in eLOAD_ALL_WAIT.
	/// </summary>
	string m_3DRootNodeName="3D/ModelRoot";

	public CCameraController m_MayaCamera;
	public CJudge	m_Judge;		//判定機能

	public Animator m_NoteAnim;
	public GameObject m_NoteList;

	public CMusicSkill m_Skill;

	public Animator m_BpmStarAnim;

	public CSSNoteAnim		m_SSNoteAnim;			//SSのノーツアニメーション

	public CMusicNetwork	m_Network;

	//キャラクター群
	private CCharacter m_Charactor;
	
	//背景群
	private CActorShape m_BackGround;	//背景のアクター
	private CActorShape m_Effect;		//エフェクトのアクター
	private GameObject m_CamEffect;		//カメラエフェクトのアクター
	private GameObject m_ModelObj;		//モデルインスタンスの根

	private CNoteData[] m_NoteDataList;
	public CPause m_Pause;
	public CMusicList	m_MusicList;
	private CNoteAnalyze m_NoteAnalyze;
	private CPlaceAnalyze m_PlaceAnalyze;
	/// <summary>
	/// Built by CommonNoteSetup; it stays null before that, which OnApplicationPause checks.
	/// </summary>
	private CNoteButton[] m_NoteButton;

	int[]		m_NoteHandle=new int[(int)eNOTE_HANDLE.eOBJ_MAX];
	int[] m_Handle=new int[(int)eMST_DATA.eMST_MAX];

	private CMstMusicCharacterResource	m_MstMusicChrRes;
	private CMusicWaitList	m_MusicWaitList;

	/// <summary>
	/// -1 until LoadAll attaches the actor; for the effect it stays -1 when no effect is made.
	/// </summary>
	int m_ChrHandle=-1;
	int m_BgHandle=-1;
	int m_EffectHandle=-1;


	//音関連
	int	m_SoundHandle=-1;
	/// <summary>
	/// Set by the Play calls in eLOAD_ALL_WAIT and used for Pause and Stop.
	/// </summary>
	int	m_VoiceHandle=-1;

	public GameObject m_SS_EndIcon;

	float m_tickTime=0.0f;
	uint delay_time=0;

	/// <summary>
	/// The score, gauge and pause objects are hidden while loading and shown in eFADE_OUT unless
	/// this is a setting check.
	/// </summary>
	[SerializeField]
	private GameObject m_ScoreObj;
	[SerializeField]
	private GameObject m_GageObj;
	[SerializeField]
	private GameObject m_PauseObj;

	/// <summary>
	/// Seconds of preview played so far, compared against m_SettingMaxTime.
	/// </summary>
	float m_SettingTime=0;

}
