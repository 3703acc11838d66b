/*
 * Runs the song-select scene. Update first loads an effect actor, the character table and the
 * player's character data, starts the class music, fills the song list, fades, and then starts the
 * CMusicSelect panel and a tutorial. After that it waits in a main loop for a pending scene
 * change. Buttons move between the song-select and costume panels through coroutines; m_Mode marks
 * the active panel or a running transition, and m_isButtonDown with m_BoxCollider holds off
 * further taps until a transition ends. Setting m_iSceneID requests leaving the scene, and the
 * main loop makes the change only once no network request is in flight.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
public class CMusicSelectMain : CSceneBase
{
	public class CMusicSelectMainCreateParam : CSceneBase.CCreateSceneParameter
	{
		public bool m_bEvent;
		public CMusicSelectMainCreateParam()
		{
			this.m_bEvent = false;
		}
	}
	private enum eSTEP
	{
		eSTART,
		eNETWORK,
		eNETWORK_END,
		eLIST_LOAD_END,
		eSETUP,
		eFADE_OUT,
		eFADE_OUT_WAIT,
		eTUTORIAL,
		eTUTORIAL_WAIT,
		eMAIN_LOOP,
		eMAX_POPUP_WAIT,
		eEND
	}
	private enum eMODE
	{
		eMUSIC_SELECT,
		eCOSTUME_SET,
		eANIMATION
	}
	[SerializeField]
	private CMusicSelect m_MusicSelect;
	[SerializeField]
	private CMusicCostumeSet m_CostumeSet;
	[SerializeField]
	private CMusicList m_MusicList;
	[SerializeField]
	private Animator m_ToMusicFadeAnim;
	[SerializeField]
	private CGenkiCheckDialog m_GenkiCheckDialog;
	[SerializeField]
	private CMusicSelectNetwork m_Network;
	[SerializeField]
	private CPopup m_Popup;
	[SerializeField]
	public GameObject m_BoxCollider;
	/// <summary>
	/// Index into eSTEP; step 11 (eEND) has no case, so the scene idles after changing away.
	/// </summary>
	private int m_Step;
	/// <summary>
	/// Target scene, -1 while no change is pending; set by TouchBackButton or EmuCostumeSetToMusic
	/// and acted on in step 9.
	/// </summary>
	private int m_iSceneID = -1;
	private CMusicSelectMain.eMODE m_Mode;
	private int m_EffectHandle;
	/// <summary>
	/// Set by the button handlers before they act and cleared when their transition ends, so a
	/// second tap is ignored in the meantime.
	/// </summary>
	private bool m_isButtonDown;
	private int m_iJsonHandle;
	/// <summary>
	/// Voice data for the selected character, or null if no table entry matched; the selection
	/// voice plays only when it is present.
	/// </summary>
	private CCharaResource.CDataList m_ChrResource;
	/// <summary>
	/// Turns the shared background object off for this scene.
	/// </summary>
	private void Start()
	{
		CMonoSingleton<CBackGroundObject>.Instance.SetObjectActive(false);
	}
	private void Update()
	{
		switch (this.m_Step)
		{
		case 0:
		{
			// Makes an instant fade-in call, then starts loading the effect actor and the
			// character table JSON; step 2 waits on both.
			CMonoSingleton<CFadeManager>.Instance.FadeIn(0f, 0);
			CActorShape cActorShape = CMonoSingleton<CActorManager>.Instance.CreateActorComponent<CActorShape>();
			CActorShape.CSetupParameter cSetupParameter = new CActorShape.CSetupParameter();
			cSetupParameter.Create();
			cSetupParameter.m_iModelIDList[0] = 31;
			cSetupParameter.m_iMotionID = 131;
			cSetupParameter.m_iCategory = 4;
			cSetupParameter.m_sAttachNodeName = "EffectRoot";
			this.m_EffectHandle = CMonoSingleton<CActorManager>.Instance.Attach(cActorShape, cSetupParameter);
			this.m_iJsonHandle = CMonoSingleton<CResourceManager>.Instance.Load((int)CDefine.FILE_CATEGORY.kJSON, 1, 1f);
			this.m_Step++;
			return;
		}
		case 1:
			// The character request is sent only once the network component is idle.
			if (!this.m_Network.isRequest())
			{
				this.m_Network.Request((int)CMusicSelectNetwork.eREQUEST_TYPE.eREQUEST_MY_CHRACTER);
				this.m_Step++;
				return;
			}
			break;
		case 2:
		{
			// Step 2 proceeds only when the effect actor, the character request and the JSON table
			// are all finished.
			bool isReady = true;
			if (!CMonoSingleton<CActorManager>.Instance.IsLoadEnd(this.m_EffectHandle))
			{
				isReady = false;
			}
			if (this.m_Network.isRequest())
			{
				isReady = false;
			}
			if (!CMonoSingleton<CResourceManager>.Instance.IsLoadEnd(this.m_iJsonHandle, 0f))
			{
				isReady = false;
			}
			if (isReady)
			{
				CActorShape cActorShape = (CActorShape)CMonoSingleton<CActorManager>.Instance.GetActor(this.m_EffectHandle);
				cActorShape.SetActive(true);
				cActorShape.GetMotion().PlayMotion();
				CAsGetMyCharacter selectIdolParam = CMonoSingleton<CParamManager>.Instance.m_IdolParam.GetSelectIdolParam();
				string tableData = CMonoSingleton<CResourceManager>.Instance.GetTableData(this.m_iJsonHandle);
				CCharaResource[] charaTable = JsonFx.Json.JsonReader.Deserialize<CCharaResource[]>(tableData);
				CCharaResource[] charaResources = charaTable;
				// The first table whose data list matches the selected character and class is
				// used; later tables are not searched.
				for (int i = 0; i < charaResources.Length; i++)
				{
					CCharaResource cCharaResource = charaResources[i];
					this.m_ChrResource = cCharaResource.GetDataList(selectIdolParam.mst_character_id, selectIdolParam.mst_class_id);
					if (this.m_ChrResource != null)
					{
						break;
					}
				}
				CMonoSingleton<CIdoleStatus>.Instance.SetNow();
				CMonoSingleton<CPlayerStatus>.Instance.SetNow();
				// Class music starts only when no BGM is playing, so music already playing is not
				// restarted. The class ID is 1-based, hence the minus one.
				if (!CMonoSingleton<CSoundManager>.Instance.IsPlaying(CSoundManager.eSoundType.eST_BGM, 0))
				{
					int classIndex = selectIdolParam.mst_class_id - 1;
					CMonoSingleton<CSoundManager>.Instance.Play(CSoundManager.eSoundType.eST_BGM, 5, CDefine.ClassBGMList[classIndex], true, 0, false, 0);
				}
				this.m_Step++;
				return;
			}
			break;
		}
		case 3:
			if (this.m_MusicList.IsLoadEnd())
			{
				this.m_Step++;
				return;
			}
			break;
		case 4:
			this.m_MusicList.SetMusicList();
			this.m_Step++;
			return;
		case 5:
			// Starts the fade-out; step 6 waits for it to finish before running the menu
			// animations and the panel's FuncStart.
			CMonoSingleton<CFadeManager>.Instance.FadeOut(1f, 0);
			this.m_Step++;
			return;
		case 6:
			if (!CMonoSingleton<CFadeManager>.Instance.IsFade())
			{
				CMonoSingleton<CAthorMenu>.Instance.PlayAnimation(true, false, false);
				CMonoSingleton<CBackButtonView>.Instance.PlayViewAnimation(true);
				this.m_MusicSelect.FuncStart();
				this.m_Step++;
				return;
			}
			break;
		case 7:
			CMonoSingleton<CTutorialMain>.Instance.TutorialStart(21);
			this.m_Step++;
			return;
		case 8:
			if (CMonoSingleton<CTutorialMain>.Instance.IsEnd())
			{
				this.m_Step++;
				return;
			}
			break;
		case 9:
			// A scene change runs only after a target is set and no network request remains, so
			// the wear-set request sent by EmuCostumeSetToMusic completes before leaving. Each
			// target builds its own create parameters, then the effect actor is detached and the
			// step jumps to 11.
			if (this.m_iSceneID != -1 && !this.m_Network.isRequest())
			{
				if (this.m_iSceneID == 6)
				{
					CMonoSingleton<CFadeManager>.Instance.SetColor(0, 0, 0);
					CMusicListParam.CMusicData musicSelectParam = CMonoSingleton<CParamManager>.Instance.m_MusicListParam.GetMusicSelectParam();
					CMusicMain.CMusicMainCreateParam cMusicMainCreateParam = new CMusicMain.CMusicMainCreateParam();
					CMonoSingleton<CSceneManager>.Instance.ChangeScene(this.m_iSceneID, cMusicMainCreateParam, false, 0.2f, 0, null);
				}
				else if (this.m_iSceneID == 19)
				{
					CActivityMain.CActivityMainCreateParam cActivityMainCreateParam = new CActivityMain.CActivityMainCreateParam();
					cActivityMainCreateParam.m_bFade = true;
					CMonoSingleton<CFadeManager>.Instance.SetColor(0, 0, 0);
					CMonoSingleton<CSceneManager>.Instance.ChangeScene(this.m_iSceneID, cActivityMainCreateParam, true, 0.2f, 0, null);
				}
				else if (this.m_iSceneID == 33)
				{
					CSceneBase.CCreateSceneParameter para = new CSceneBase.CCreateSceneParameter();
					CMonoSingleton<CFadeManager>.Instance.SetColor(0, 0, 0);
					CMonoSingleton<CSceneManager>.Instance.ChangeScene(this.m_iSceneID, para, true, 0.2f, 0, null);
				}
				CMonoSingleton<CActorManager>.Instance.Detach(this.m_EffectHandle);
				this.m_Step = 11;
				return;
			}
			break;
		case 10:
		{
			// Step 10 holds the shortage popup; pressing OK closes it and returns to the main
			// loop.
			if (!this.m_Popup.IsEndAnimation())
			{
				return;
			}
			CPopup.ePOPUP_BUTTON_RET pushButton = this.m_Popup.GetPushButton();
			if (pushButton == CPopup.ePOPUP_BUTTON_RET.BUTTON_RET_OK)
			{
				this.m_Popup.PlayViewAnimation(false);
				this.m_Step = 9;
				return;
			}
			break;
		}
		default:
			return;
		}
	}
	/// <summary>
	/// Accepted only when no other tap is being handled and the song panel's animation has
	/// finished.
	/// </summary>
	public void MusicSelectToCostumeSet()
	{
		if (this.m_isButtonDown)
		{
			return;
		}
		if (!this.m_MusicSelect.IsPlayAnimEnd())
		{
			return;
		}
		this.m_isButtonDown = true;
		this.m_BoxCollider.SetActive(true);
		if (this.m_Mode != CMusicSelectMain.eMODE.eANIMATION)
		{
			base.StartCoroutine(this.EmuMusicSelectToCostumeSet());
		}
	}
	/// <summary>
	/// Example with a cost of 5: stamina of 5 or more proceeds to the song. Stamina 3 with a
	/// maximum of 10 opens the genki check dialog. Stamina 3 with a maximum of 4 shows a message
	/// popup and moves Update to step 10.
	/// </summary>
	public void CostumeSetToMusic()
	{
		// Ignores the tap while a request is in flight.
		if (this.m_GenkiCheckDialog.IsNetworkRequest())
		{
			return;
		}
		CAsGetMyCharacter selectIdolParam = CMonoSingleton<CParamManager>.Instance.m_IdolParam.GetSelectIdolParam();
		CMusicListParam.CMusicData musicSelectParam = CMonoSingleton<CParamManager>.Instance.m_MusicListParam.GetMusicSelectParam();
		if (selectIdolParam.stamina >= musicSelectParam.m_UseGenki)
		{
			// The double-tap guard sits on this branch only, the one that starts the scene-change
			// coroutine.
			if (this.m_isButtonDown)
			{
				return;
			}
			this.m_isButtonDown = true;
			this.m_BoxCollider.SetActive(true);
			base.StartCoroutine(this.EmuCostumeSetToMusic());
			if (this.m_ChrResource != null)
			{
				CMonoSingleton<CSoundManager>.Instance.Play(CSoundManager.eSoundType.eST_VOICE, this.m_ChrResource.MusicSelectVoicePackID, this.m_ChrResource.MusicSelectVoiceCueID, false, 0, false, 0);
			}
			return;
		}
		else
		{
			if (selectIdolParam.max_stamina >= musicSelectParam.m_UseGenki)
			{
				this.m_GenkiCheckDialog.gameObject.SetActive(true);
				this.m_GenkiCheckDialog.StartDialogAnim(true);
				return;
			}
			this.m_Popup.Create("ゲンキ！が不足しています。\n\nゲンキ！はレベルアップする事で最大値がアップすることがあります。\nレベルアップしてから再度チャレンジしてみましょう！", CPopup.ePOPUP_TYPE.ePOPUP_TYPE_OK);
			this.m_Popup.PlayViewAnimation(true);
			this.m_Step = 10;
			return;
		}
	}
	/// <summary>
	/// On the song panel this only chooses the target scene, based on whether an event is selected,
	/// and step 9 of Update makes the change. On the costume panel it runs the coroutine that
	/// returns to the song panel.
	/// </summary>
	public void TouchBackButton()
	{
		if (this.m_isButtonDown)
		{
			return;
		}
		this.m_isButtonDown = true;
		this.m_BoxCollider.SetActive(true);
		switch (this.m_Mode)
		{
		case CMusicSelectMain.eMODE.eMUSIC_SELECT:
			if (CMonoSingleton<CParamManager>.Instance.m_EventParam.m_SelectMstEventID != 0u)
			{
				this.m_iSceneID = 33;
			}
			else
			{
				this.m_iSceneID = 19;
			}
			break;
		case CMusicSelectMain.eMODE.eCOSTUME_SET:
			if (this.m_Mode != CMusicSelectMain.eMODE.eANIMATION)
			{
				base.StartCoroutine(this.EmuCostumeSetToMusicSelect());
			}
			break;
		case CMusicSelectMain.eMODE.eANIMATION:
			break;
		default:
			return;
		}
	}
	/// <summary>
	/// Saves the chosen costume set and sends the wear-set request. It then waits for the fade
	/// animation, fades in instantly and sets the target scene to 6. A wear set of -1 is logged but
	/// still sent.
	/// </summary>
	private IEnumerator EmuCostumeSetToMusic()
	{
		int iWearSetNum = this.m_CostumeSet.ChangeCostumeSet();
		if (iWearSetNum == -1)
		{
			Debug.LogError("WearSet Num Error");
		}
		CAsGetMyCharacter IdolParam = CMonoSingleton<CParamManager>.Instance.m_IdolParam.GetSelectIdolParam();
		this.m_Network.SetMainWearSet(IdolParam.usr_character_id, iWearSetNum);
		this.m_Network.Request((int)CMusicSelectNetwork.eREQUEST_TYPE.eREQUEST_WEAR_SET);
		this.m_ToMusicFadeAnim.Play("FadeIn");
		yield return 0;
		while (!this.IsPlayFadeAnim())
		{
			yield return 0;
		}
		CMonoSingleton<CFadeManager>.Instance.FadeIn(0f, 0);
		yield return 0;
		this.m_iSceneID = 6;
		this.m_isButtonDown = false;
		yield break;
	}
	/// <summary>
	/// True once the fade animator's layer 0 state has played through at least once.
	/// </summary>
	public bool IsPlayFadeAnim()
	{
		bool result = false;
		AnimatorStateInfo currentAnimatorStateInfo = this.m_ToMusicFadeAnim.GetCurrentAnimatorStateInfo(0);
		if (currentAnimatorStateInfo.normalizedTime >= 1f)
		{
			result = true;
		}
		return result;
	}
	/// <summary>
	/// m_Mode is set to eANIMATION first so the button handlers start no second transition. The
	/// one-frame yield after PlayOutAnim lets the animator switch states before IsPlayAnimEnd is
	/// checked. The selection is stored through GetSetlectMusicParam after the panel has left and
	/// before the costume panel is set up.
	/// </summary>
	private IEnumerator EmuMusicSelectToCostumeSet()
	{
		this.m_Mode = CMusicSelectMain.eMODE.eANIMATION;
		this.m_MusicSelect.PlayOutAnim();
		yield return 0;
		while (!this.m_MusicSelect.IsPlayAnimEnd())
		{
			yield return 0;
		}
		this.m_MusicSelect.GetSetlectMusicParam();
		this.m_CostumeSet.gameObject.SetActive(true);
		this.m_CostumeSet.CostumeIconSetup();
		if (CMonoSingleton<CParamManager>.Instance.m_EventParam.m_SelectMstEventID != 0u)
		{
			this.m_CostumeSet.EventSetup();
		}
		this.m_CostumeSet.PlayInAnim();
		while (!this.m_CostumeSet.IsPlayAnim())
		{
			yield return 0;
		}
		this.m_Mode = CMusicSelectMain.eMODE.eCOSTUME_SET;
		this.m_isButtonDown = false;
		this.m_BoxCollider.SetActive(false);
	}
	/// <summary>
	/// Reverse transition: the costume panel plays out, then the song panel is re-enabled and plays
	/// in. Mode returns to eMUSIC_SELECT, and input is unblocked only after both animations end.
	/// </summary>
	private IEnumerator EmuCostumeSetToMusicSelect()
	{
		this.m_Mode = CMusicSelectMain.eMODE.eANIMATION;
		this.m_CostumeSet.PlayOutAnim();
		yield return 0;
		while (!this.m_CostumeSet.IsPlayAnim())
		{
			yield return 0;
		}
		this.m_MusicSelect.gameObject.SetActive(true);
		this.m_MusicSelect.PlayInAnim();
		yield return 0;
		while (!this.m_MusicSelect.IsPlayAnimEnd())
		{
			yield return 0;
		}
		this.m_Mode = CMusicSelectMain.eMODE.eMUSIC_SELECT;
		this.m_isButtonDown = false;
		this.m_BoxCollider.SetActive(false);
		yield break;
	}
	/// <summary>
	/// Menu handler: scene IDs 15 and 8 get create parameters with back scene 21 and both fades on,
	/// and any other ID changes nothing. The tap guard is released before returning, whatever ID
	/// was given.
	/// </summary>
	public void ChangeAthorScene(CAthorMenu a_menu)
	{
		if (this.m_isButtonDown)
		{
			return;
		}
		this.m_isButtonDown = true;
		this.m_BoxCollider.SetActive(true);
		if (a_menu.m_SceneID == 15)
		{
			CProfile.CProfileCreateParam cProfileCreateParam = new CProfile.CProfileCreateParam();
			cProfileCreateParam.m_iBackSceneID = 21;
			cProfileCreateParam.m_bOutFade = true;
			cProfileCreateParam.m_bInFade = true;
			CMonoSingleton<CSceneManager>.Instance.ChangeScene(a_menu.m_SceneID, cProfileCreateParam, true, 0.5f, 0, null);
		}
		else if (a_menu.m_SceneID == 8)
		{
			CIdolSelect.CIdolSelectCreateParam cIdolSelectCreateParam = new CIdolSelect.CIdolSelectCreateParam();
			cIdolSelectCreateParam.m_iBackSceneID = 21;
			cIdolSelectCreateParam.m_bOutFade = true;
			cIdolSelectCreateParam.m_bInFade = true;
			CMonoSingleton<CSceneManager>.Instance.ChangeScene(a_menu.m_SceneID, cIdolSelectCreateParam, true, 0.5f, 0, null);
		}
		this.m_isButtonDown = false;
		this.m_BoxCollider.SetActive(false);
	}
}
