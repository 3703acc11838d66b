/*
 * Runs the in-live skill system as a step machine that Update advances once per frame. StartSetup
 * moves it from idle into loading master tables and the voice list, then the selected character's
 * 2D atlas and one skill image per matched skill detail. Once every load ends, Setup applies the
 * character sprite, the random seed and the judge, and the machine waits in ePLAY_WAIT until
 * StartSkill. During play, each skill is checked every frame for start, effect and end; started
 * skills queue for a cut-in shown one at a time. EndSkill releases the tables.
 */
using UnityEngine;
using System.Collections.Generic;
using JsonFx.Json;

public class CMusicSkill : MonoBehaviour 
{
	/// <summary>
	/// Skill id and level pair that SetSkillList uses to find the matching skill detail row.
	/// </summary>
	public struct stSkillSearchData
	{
		public int skill_id;
		public int level;
	}

	/// <summary>
	/// Loading steps advance with m_Step++; eSTART, ePLAY_WAIT and ePLAY are left only when
	/// StartSetup, StartSkill or EndSkill set the step.
	/// </summary>
	private enum eSTEP
	{
		eSTART = 0,
		eMST_LOAD,
		eMST_LOAD_WAIT,
		eRESOURCE_LOAD,
		eRESOURCE_LOAD_WAIT,
		ePLAY_WAIT,
		ePLAY,
		eEND
	}

	[SerializeField]
	private Animator m_SkillAnim = null;

	[SerializeField]
	private UISprite m_ChrSpr = null;

	[SerializeField]
	private UISprite m_SkillNameSpr = null;

	[SerializeField]
	private UISprite m_SkillLvSpr = null;

	public CJudge m_Judge = null;

	/// <summary>
	/// Held as an int so Update can advance it with ++; after eEND it moves past the last value,
	/// which no case handles, so the table release runs once.
	/// </summary>
	private int m_Step = (int)eSTEP.eSTART;

	private bool m_bPause = false;

	/// <summary>
	/// Load handle for the selected character's 2D atlas prefab, read in Setup.
	/// </summary>
	private int m_Handle = 0;

	private int m_VoiceResHandle = 0;

	/// <summary>
	/// Kept index-aligned with m_SkillDetailList: both are appended together in SetSkillList, and
	/// SkillInvocation reads the same index from each.
	/// </summary>
	private List<int> m_SkillHandle = new List<int>();

	/// <summary>
	/// FIFO of m_SkillDetailList indices whose start check fired and whose cut-in has not been
	/// shown yet.
	/// </summary>
	private List<int> m_DrawSkillIndexList = new List<int>();

	private List<CMstSkillDetail.CMstSkillDetailData> m_SkillDetailList = new List<CMstSkillDetail.CMstSkillDetailData>();

	private CSkillCheck m_SkillChecker = new CSkillCheck();

	/// <summary>
	/// True until the first unpaused ePLAY frame finishes, and passed to every checker call on that
	/// frame.
	/// </summary>
	private bool m_bFirstCheck = true;

	private CSkillEffect m_SkillEffecter = new CSkillEffect();

	/// <summary>
	/// Holds -1 until a cut-in voice has played; Pause and IsSkillCutInEnd skip the sound manager
	/// while it is -1.
	/// </summary>
	private int m_VoiceHandle = -1;

	/// <summary>
	/// Stays null when no voice resource entry matches the selected character and class; cut-ins
	/// then play without a voice.
	/// </summary>
	private CVoiceResource.CDataList m_VoiceData = null;

	/// <summary>
	/// Requested on setup and released at eEND; SetSkillList relies on the skill detail and wear
	/// tables from this list being loaded.
	/// </summary>
	private CTableManager.eTABLE_TYPE[] m_MstLoadIdList = new CTableManager.eTABLE_TYPE[]{
		CTableManager.eTABLE_TYPE.eMST_SKILL,
		CTableManager.eTABLE_TYPE.eMST_SKILL_CONDITION,
		CTableManager.eTABLE_TYPE.eMST_SKILL_DETAIL,
		CTableManager.eTABLE_TYPE.eMST_SKILL_EFFECT,
		CTableManager.eTABLE_TYPE.eMST_MUSIC_NOTE,
		CTableManager.eTABLE_TYPE.eMST_INPUT_KIND,
		CTableManager.eTABLE_TYPE.eMST_RHYTHM_MARKER_TYPE,
		CTableManager.eTABLE_TYPE.eMST_JUDGE,
		CTableManager.eTABLE_TYPE.eMST_GENRE_CONFLICT,
		CTableManager.eTABLE_TYPE.eMST_WEAR,
	};

	/// <summary>
	/// Shared with m_SkillEffecter, which receives it on every apply and end call.
	/// </summary>
	private List<bool> m_bEffectAppliedList = new List<bool>();

	private void Update()
	{
		switch( m_Step ){

		case (int)eSTEP.eSTART:
			break;

		case (int)eSTEP.eMST_LOAD:
			for( int i=0 ; i<m_MstLoadIdList.Length ; i++ ){
				CMonoSingleton<CTableManager>.Instance.LoadRequest( m_MstLoadIdList[i] );
			}
			m_VoiceResHandle = CMonoSingleton<CResourceManager>.Instance.Load( (int)CDefine.FILE_CATEGORY.kJSON , (int)CResourcePathManager.FILE_APACK_JSON.voice_resource );
			m_Step++;
			break;

		case (int)eSTEP.eMST_LOAD_WAIT:
		{
			bool l_bSuccess = true;
			// isLoad returning true is treated as still loading, so the step advances only when no
			// table load is pending and the voice JSON has finished.
			if( CMonoSingleton<CTableManager>.Instance.isLoad() == true ){
				l_bSuccess = false;
			}
			if( CMonoSingleton<CResourceManager>.Instance.IsLoadEnd( m_VoiceResHandle ) == false ){
				l_bSuccess = false;
			}
			if( l_bSuccess == true ){
				m_Step++;
			}
			break;
		}

		case (int)eSTEP.eRESOURCE_LOAD:
		{
			// 現在選択中のキャラクター
			CAsGetMyCharacter l_CharParam = CMonoSingleton<CParamManager>.Instance.m_IdolParam.GetSelectIdolParam();

			// 2Dプレハブロード
			m_Handle = CMonoSingleton<CResourceManager>.Instance.Load( (int)CDefine.FILE_CATEGORY.k2D , l_CharParam.mst_2d_assetbundle_id );

			// voiceキューロード
			CAsGetMyCharacter l_IdolData = CMonoSingleton<CParamManager>.Instance.m_IdolParam.GetSelectIdolParam();
			// The JSON is an array of voice resources; the loop keeps the first one whose
			// GetDataList returns non-null for the character id and class id.
			string l_json = CMonoSingleton<CResourceManager>.Instance.GetTableData( m_VoiceResHandle );
			CVoiceResource[] voiceQueueData = JsonReader.Deserialize<CVoiceResource[]>(l_json);

			for( int i=0 ; i<voiceQueueData.Length ; i++ ){
				m_VoiceData = voiceQueueData[i].GetDataList( l_IdolData.mst_character_id , l_IdolData.mst_class_id );
				if( m_VoiceData != null ){
					break;
				}
			}

			// Runs here because it reads the skill detail and wear tables loaded in the earlier
			// steps, and it queues its own image loads for the next wait step.
			SetSkillList();
			Debug.Log("skill num:"+m_SkillDetailList.Count);

			m_Step++;
			break;
		}

		case (int)eSTEP.eRESOURCE_LOAD_WAIT:
		{
			bool l_bAllLoadOk = true;

			// ロードできてる？
			if( CMonoSingleton<CResourceManager>.Instance.IsLoadEnd( m_Handle ) == false ){
				l_bAllLoadOk = false;
			}

			// skill画像
			for( int i=0 ; i<m_SkillHandle.Count ; i++ ){
				if( CMonoSingleton<CResourceManager>.Instance.IsLoadEnd( m_SkillHandle[i]) == false ){
					l_bAllLoadOk = false;
					break;
				}
			}

			if( l_bAllLoadOk == true ){
				// Must follow all loads, because it reads the atlas from the loaded character
				// prefab.
				Setup();
				m_Step++;
			}
			break;
		}

		case (int)eSTEP.ePLAY_WAIT:
			break;

		case (int)eSTEP.ePLAY:

			// スキルチェック
			if( m_bPause == true ){ return; }
			if( m_SkillDetailList.Count > 0 ){
				for( int i=0 ; i<m_SkillDetailList.Count ; i++ ){
					// The three checks are independent, so one skill can start, apply and end on
					// the same frame; a start only queues a cut-in, while effect and end act at
					// once.
					if( m_SkillChecker.CheckStartSkill( m_SkillDetailList[i] , m_bFirstCheck ) == true ){
						m_DrawSkillIndexList.Add( i );
						CMonoSingleton<CMusicSkillDebug>.Instance.LogSkill( m_SkillDetailList[i].mst_skill_id , (int)CMusicSkillDebug.SKILL_LOG_TYPE.SKILL_LOG_START );
					}
					if( m_SkillChecker.CheckEffectSkill( m_SkillDetailList[i] , m_bFirstCheck ) == true ){
						List<CMstSkillEffect.CMstSkillEffectData> l_EffList = CMonoSingleton<CTableManager>.Instance.m_MstSkillEffect.GetSkillEffectData( m_SkillDetailList[i].skill_effect_id );
						m_SkillEffecter.EffectApplied( l_EffList , m_bEffectAppliedList );
						CMonoSingleton<CMusicSkillDebug>.Instance.LogSkill( m_SkillDetailList[i].mst_skill_id , (int)CMusicSkillDebug.SKILL_LOG_TYPE.SKILL_LOG_EFFECT );
					}
					if( m_SkillChecker.CheckEndSkill( m_SkillDetailList[i] , m_bFirstCheck ) == true ){
						List<CMstSkillEffect.CMstSkillEffectData> l_EffList = CMonoSingleton<CTableManager>.Instance.m_MstSkillEffect.GetSkillEffectData( m_SkillDetailList[i].skill_effect_id );
						m_SkillEffecter.EffectEnd( l_EffList , m_bEffectAppliedList );
						CMonoSingleton<CMusicSkillDebug>.Instance.LogSkill( m_SkillDetailList[i].mst_skill_id , (int)CMusicSkillDebug.SKILL_LOG_TYPE.SKILL_LOG_END );
					}
				}

				// ジャッジ初期化
				CMusicParameter l_MusicParam = CMonoSingleton<CSaveDataManager>.Instance.GetData<CMusicParameter>( CSaveDataManager.eDATA_TYPE.eMUSIC_DATA );
				// On every frame with at least one skill, the first m_PrevNum entries of the
				// previous judge, marker type and input type arrays are reset to -1.
				for( int i=0 ; i<l_MusicParam.m_PrevNum ; i++ ){
					l_MusicParam.m_PrevJudge[i] = -1;
					l_MusicParam.m_PrevMarkerType[i] = -1;
					l_MusicParam.m_PrevInputType[i] = -1;
				}

				// 描画できるスキルがあるかチェック
				if( IsSkillCutInEnd() == true ){
					int l_DrawIndex = GetDrawSkillIndex();
					if( l_DrawIndex != -1 ){
						SkillInvocation( l_DrawIndex );
					}
				}
			}

			m_bFirstCheck = false;
			break;

		case (int)eSTEP.eEND:
			// テーブル解放
			for( int i=0 ; i<m_MstLoadIdList.Length ; i++ ){
				CMonoSingleton<CTableManager>.Instance.ReleaseTable( m_MstLoadIdList[i] );
			} 
			m_Step++;
			break;
		}
	}

	/// <summary>
	/// Pops the oldest queued skill index, or returns -1 when the queue is empty.
	/// </summary>
	private int GetDrawSkillIndex()
	{
		int l_DrawIndex = -1;
		if( m_DrawSkillIndexList.Count > 0 ){
			l_DrawIndex = m_DrawSkillIndexList[0];
			m_DrawSkillIndexList.RemoveAt( 0 );
		}
		return l_DrawIndex;
	}

	private void SetSkillList()
	{
		List<stSkillSearchData> l_SkillList = new List<stSkillSearchData>();

		CAsGetMyCharacter l_CharParam = CMonoSingleton<CParamManager>.Instance.m_IdolParam.GetSelectIdolParam();
		// Only the first skill_list entry whose user skill id matches the character's set skill is
		// used, at the character's skill_level.
		for( int i=0 ; i<l_CharParam.skill_list.Length ; i++ ){
			if( l_CharParam.skill_list[i].usr_character_skill_id.Equals( l_CharParam.usr_character_skill_id ) == true ){

				stSkillSearchData l_SearchData = new stSkillSearchData();
				l_SearchData.level = l_CharParam.skill_level;
				l_SearchData.skill_id = l_CharParam.skill_list[i].mst_skill_id;
				l_SkillList.Add( l_SearchData );
				break;
			}
		}

		// 装備スキルを走査する
		CCharacterBase.CSetupParameter.eResourceType[] l_Check = new CCharacterBase.CSetupParameter.eResourceType[]{
			CCharacterBase.CSetupParameter.eResourceType.eRT_BODY,
			CCharacterBase.CSetupParameter.eResourceType.eRT_HIP,
			CCharacterBase.CSetupParameter.eResourceType.eRT_ACC_1,
			CCharacterBase.CSetupParameter.eResourceType.eRT_ACC_2
		};
		// Each of the four costume slots that has a wear adds that wear's skill at the wear's own
		// skill level; empty slots are skipped.
		for( int i=0 ; i<l_Check.Length ; i++ ){
			CAsWear l_CostumeParam = CMonoSingleton<CParamManager>.Instance.m_IdolParam.GetSelectIdolCostume( l_Check[i] );
			if( l_CostumeParam == null ){
				continue;
			}
			CMstWear.CMstWearData l_CostumeData = CMonoSingleton<CTableManager>.Instance.m_MstWear.GetMstWearData( l_CostumeParam.mst_wear_id );
			
			stSkillSearchData l_SearchData = new stSkillSearchData();
			l_SearchData.level = l_CostumeParam.skill_level;
			l_SearchData.skill_id = l_CostumeData.mst_skill_id;
			l_SkillList.Add( l_SearchData );
		}

		// 検索
		for( int i=0 ; i<l_SkillList.Count ; i++ ){
			stSkillSearchData l_SearchData = l_SkillList[i];
			for( int j=0 ; j<CMonoSingleton<CTableManager>.Instance.m_MstSkillDetail.mst_skill_detail.Length ; j++ ){
				CMstSkillDetail.CMstSkillDetailData l_DetailData = CMonoSingleton<CTableManager>.Instance.m_MstSkillDetail.mst_skill_detail[j];
				bool l_bSet = false;
				if( l_DetailData.mst_skill_id == l_SearchData.skill_id && l_DetailData.level == l_SearchData.level ){
					l_bSet = true;
				}

				if( l_bSet == true ){
					// スキルのリソースキュー
					int l_Handle = CMonoSingleton<CResourceManager>.Instance.Load( (int)CDefine.FILE_CATEGORY.k2D , l_DetailData.resource_id );
					m_SkillHandle.Add( l_Handle );
					m_SkillDetailList.Add( l_DetailData );

					// スキルセットアップ
					m_SkillChecker.SetupSkill( l_DetailData );

					break;
				}
			}
		}
	}

	public void StartSkill()
	{
		m_Step = (int)eSTEP.ePLAY;
	}

	public void EndSkill()
	{
		m_Step = (int)eSTEP.eEND;
	}

	public void StartSetup()
	{
		m_Step = (int)eSTEP.eMST_LOAD;
	}

	/// <summary>
	/// True at ePLAY_WAIT and at every later step, including during play and after EndSkill.
	/// </summary>
	public bool IsSetupEnd()
	{
		if( m_Step >= (int)eSTEP.ePLAY_WAIT )
		{
			return true;
		}
		return false;
	}

	private void Setup()
	{
		// 現在選択中のキャラクター
		CAsGetMyCharacter l_CharParam = CMonoSingleton<CParamManager>.Instance.m_IdolParam.GetSelectIdolParam();

		GameObject l_Obj = CMonoSingleton<CResourceManager>.Instance.GetData( m_Handle ) as GameObject;
		m_ChrSpr.atlas = l_Obj.GetComponent<UIAtlas>();
		List<UISpriteData> l_SpriteList = m_ChrSpr.atlas.spriteList;
		// The sprite is picked by position in the atlas: entry 8 plus the class id, so class 2
		// selects index 10.
		m_ChrSpr.spriteName = l_SpriteList[8 + l_CharParam.mst_class_id ].name;

		CAsStartLive l_LiveParam = CMonoSingleton<CParamManager>.Instance.m_MusicParam.m_StartLive;
		// Without a start-live response in the parameter manager, the seed is taken from the saved
		// music data instead.
		if( l_LiveParam == null ){
			CMusicParameter l_MusicParam = CMonoSingleton<CSaveDataManager>.Instance.GetData<CMusicParameter>( CSaveDataManager.eDATA_TYPE.eMUSIC_DATA );
			m_SkillChecker.SetSeed( l_MusicParam.m_Seed );
		}
		else
		{
			m_SkillChecker.SetSeed( l_LiveParam.seed );
		}

		m_SkillEffecter.Setup( m_Judge );
	}

	private void SkillInvocation( int a_DetailIndex )
	{
		// スキルの情報を取得
		CMstSkillDetail.CMstSkillDetailData l_Skill = m_SkillDetailList[a_DetailIndex];

		// スキル名の描画
		GameObject l_Obj = CMonoSingleton<CResourceManager>.Instance.GetData( m_SkillHandle[a_DetailIndex] ) as GameObject;
		m_SkillNameSpr.atlas = l_Obj.GetComponent<UIAtlas>();
		m_SkillNameSpr.spriteName = l_Skill.sprite_name;
		m_SkillNameSpr.MakePixelPerfect();
		
		// スキルLvの描画
		List<UISpriteData> l_SpriteList = m_SkillLvSpr.atlas.spriteList;
		// Level sprites start at index 3 for level 1, so level 3 maps to index 5.
		m_SkillLvSpr.spriteName = l_SpriteList[3 + (l_Skill.level -1) ].name;
		m_SkillLvSpr.MakePixelPerfect();

		// スキル演出再生
		CUserParameter l_UserParam = CMonoSingleton<CSaveDataManager>.Instance.GetData<CUserParameter>( CSaveDataManager.eDATA_TYPE.eUSER_DATA );
		// With cut-ins off in the user data, only the name and level sprites change; no animation
		// or voice plays.
		if( l_UserParam.cutinPlay ){
		
			m_SkillAnim.Play( "SkillCutIn" );

			// ボイス再生
			if( m_VoiceData != null ){
				// Random.Range with int bounds excludes the upper bound, so any VoicePackID index
				// can be picked; VoiceCueID is read at the same index.
				int l_id = Random.Range( 0 , m_VoiceData.VoicePackID.Length );
				m_VoiceHandle = CMonoSingleton<CSoundManager>.Instance.Play( CSoundManager.eSoundType.eST_VOICE , m_VoiceData.VoicePackID[l_id] , m_VoiceData.VoiceCueID[l_id] , false );
				if( m_bPause == true ){
					CMonoSingleton<CSoundManager>.Instance.Pause( CSoundManager.eSoundType.eST_VOICE , m_VoiceHandle , true );
				}
			}
		}
	}

	public void Pause( bool a_bPause )
	{
		// The flag is always stored, which halts the ePLAY checks; the animator and voice are
		// touched only when cut-ins are on and the animator is active and enabled.
		m_bPause = a_bPause;

		// ポーズしてたらエフェクトも
		CUserParameter l_UserParam = CMonoSingleton<CSaveDataManager>.Instance.GetData<CUserParameter>( CSaveDataManager.eDATA_TYPE.eUSER_DATA );
		if( l_UserParam.cutinPlay == true ){ 
			if( m_SkillAnim.isActiveAndEnabled == true ){
				if( a_bPause == true ){
					m_SkillAnim.speed = 0f;
					if( m_VoiceHandle != -1 ){
						CMonoSingleton<CSoundManager>.Instance.Pause( CSoundManager.eSoundType.eST_VOICE , m_VoiceHandle , true );
					}
				}
				else
				{
					m_SkillAnim.speed = 1f;
					if( m_VoiceHandle != -1 ){
						CMonoSingleton<CSoundManager>.Instance.Pause( CSoundManager.eSoundType.eST_VOICE , m_VoiceHandle , false );
					}
				}
			}
		}
	}

	private bool IsSkillCutInEnd()
	{
		bool l_bEnd = false;
		CUserParameter l_UserParam = CMonoSingleton<CSaveDataManager>.Instance.GetData<CUserParameter>( CSaveDataManager.eDATA_TYPE.eUSER_DATA );
		if( l_UserParam.cutinPlay == true ){
			bool l_bEndCheck = true;
			// A normalized time below 1 on layer 0 means the cut-in animation has not reached its
			// end yet.
			if( m_SkillAnim.GetCurrentAnimatorStateInfo(0).normalizedTime < 1f ){
				l_bEndCheck = false;
			}
			if( m_VoiceHandle != -1 ){
				if( CMonoSingleton<CSoundManager>.Instance.IsPlayEnd( CSoundManager.eSoundType.eST_VOICE , m_VoiceHandle ) == false ){
					l_bEndCheck = false;
				}
			}
			l_bEnd = l_bEndCheck;
		}
		else
		{
			// With cut-ins off, the queue drains one skill per frame without waiting.
			l_bEnd = true;
		}

		return l_bEnd;
	}
}
