/*
 * Scene controller for the idol status screen, driven by a progress state machine in Update. It
 * sends the scene-start network request and waits for it, loads two skill tables, opens the status
 * window and previews, fills both windows, then idles in ePROG_MAIN. A menu, other-menu or back
 * touch moves it to ePROG_END_ANIM, which plays the out animation, releases the preview, waits for
 * the status window animation and changes scene. Inside the scene, CostumeViewChangeWait swaps
 * between the status and skill change windows, tracked in m_SceneID. CControlMask blocks input
 * during each transition.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CCostumeIdolStatusMain : CSceneBase
{
	public enum eCOS_SCENE_ID
	{
		eCOS_IDOL = 0,
		eCOS_SKILL_CHANGE,
	}

	public CCostumeIdolStatus m_IdolStatus;
	public CSkillChange m_SkillChange;
	public CCharacterPreview m_IdolPreview;
	public CCharacterPreviewAll m_IdolPreviewAll;
	
	public eCOS_SCENE_ID m_SceneID;

	private enum eLOAD_TARGET
	{
		eMST_SKILL_JSON = 0,
		eMST_SKILL_DETAIL_JSON,
		eMAX
	}

	private enum ePROG_UPDATE
	{
		ePROG_NET_START = 0,
		ePROG_JSON,
		ePROG_START,
		ePROG_SETUP,
		ePROG_MAIN,
		
		ePROG_END_ANIM,
		ePROG_END,
		
		ePROG_MAX
	}
	/// <summary>
	/// Holds an ePROG_UPDATE value. m_iSubProgress is the step within the current phase and is
	/// reset to 0 whenever a phase hands off.
	/// </summary>
	int m_iMainProgress;
	int m_iSubProgress;
	
	/// <summary>
	/// Handles returned by CResourceManager.Load, one per eLOAD_TARGET, polled with IsLoadEnd.
	/// </summary>
	int[] m_iLoadTarget;
	/// <summary>
	/// Target scene for the final ChangeScene; -1 until a touch handler sets it.
	/// </summary>
	int m_iMoveSceneID = -1;
	
	// Use this for initialization
	void Awake()
	{
	}

	// Use this for initialization
	void Start ()
	{
		// Allocated here because LoadJson writes into it on its first step.
		m_iLoadTarget = new int[(int)eLOAD_TARGET.eMAX];
		
		CMonoSingleton<CCommonMenu>.Instance.PlayAnimation(true);
		CMonoSingleton<CControlMask>.Instance.SetActive(true);
	}
	
	// Update is called once per frame
	void Update ()
	{
		switch (m_iMainProgress)
		{
		case (int)ePROG_UPDATE.ePROG_NET_START:
			NetworkSceneStart();
			break;
			
		case (int)ePROG_UPDATE.ePROG_JSON:
			
			LoadJson();
			break;
			
		case (int)ePROG_UPDATE.ePROG_START:
			
			m_IdolStatus.PlayAnimation(true, true);
			
			CMonoSingleton<CBackButtonView>.Instance.PlayViewAnimation(true);
			
			m_IdolPreview.m_LookCursor.SetNow();
			
			m_IdolPreview.Setup(null, CCharacterBase.eACCESSORY_DATA.eMAX);
			m_IdolPreview.LoadRequest(false);
			
			m_IdolPreviewAll.Setup(null, CCharacterBase.eACCESSORY_DATA.eMAX);
			
			m_iMainProgress = (int)ePROG_UPDATE.ePROG_SETUP;
			break;
			
		case (int)ePROG_UPDATE.ePROG_SETUP:
			
			SetupIdolStatus();
			SetupSkillList();

			// Input is unblocked only after both windows are filled; the mask was raised in Start.
			CMonoSingleton<CControlMask>.Instance.SetActive(false);
				
			m_iMainProgress = (int)ePROG_UPDATE.ePROG_MAIN;
			break;
			
		//イベント関連経由
		case (int)ePROG_UPDATE.ePROG_END_ANIM:
		
			EndAnimation();
			
			Release();
			
			m_iMainProgress = (int)ePROG_UPDATE.ePROG_END;
			
			break;
			
		case (int)ePROG_UPDATE.ePROG_END:
		
			if (m_IdolStatus.IsEndAnimation())
			{
				CSceneBase.CCreateSceneParameter CreateParam = null;
				// Only scene IDs 15 and 8 get creation parameters, both with back scene 23; any
				// other ID passes null.
				switch (m_iMoveSceneID)
				{
				
				case 15:
					CreateParam = new CProfile.CProfileCreateParam();
					((CProfile.CProfileCreateParam)CreateParam).m_iBackSceneID = 23;
					break;
				
				case 8:
					CreateParam = new CIdolSelect.CIdolSelectCreateParam();
					((CIdolSelect.CIdolSelectCreateParam)CreateParam).m_iBackSceneID = 23;
					break;
				}
				
				CMonoSingleton<CSceneManager>.Instance.ChangeScene(m_iMoveSceneID,CreateParam,false,0.2f,0,null);
				// ePROG_MAX matches no case, so Update does nothing more after the scene change is
				// requested.
				m_iMainProgress = (int)ePROG_UPDATE.ePROG_MAX;
			}
			break;
		}
	}
	
	void EndAnimation()
	{
		switch (m_SceneID)
		{
		case eCOS_SCENE_ID.eCOS_IDOL:
			m_IdolStatus.PlayAnimation(false,true);
			break;
		
		case eCOS_SCENE_ID.eCOS_SKILL_CHANGE:
			m_SkillChange.PlayAnimation(false,true);
			break;
		}

		// The back-button view animates out only when leaving for scene 7, the target
		// TouchBackButton sets.
		if (m_iMoveSceneID == 7)
		{
			CMonoSingleton<CBackButtonView>.Instance.PlayViewAnimation(false);
		}
	}
	
	void LoadJson()
	{
		switch (m_iSubProgress)
		{
		case 0:
			// Both table loads start in the same frame, and the next step polls each handle until
			// all report finished.
			m_iLoadTarget[(int)eLOAD_TARGET.eMST_SKILL_JSON] = CMonoSingleton<CResourceManager>.Instance.Load((int)CDefine.FILE_CATEGORY.kTABLE,(int)GameDefine.CLIENT_TABLE_ID.MST_SKILL);
			m_iLoadTarget[(int)eLOAD_TARGET.eMST_SKILL_DETAIL_JSON] = CMonoSingleton<CResourceManager>.Instance.Load((int)CDefine.FILE_CATEGORY.kTABLE,(int)GameDefine.CLIENT_TABLE_ID.MST_SKILL_DETAIL);
			
			m_iSubProgress++;
			break;
		
		case 1:
		
			for (int i = 0; i < (int)eLOAD_TARGET.eMAX; i++)
			{
				// Returns on the first unfinished load and retries next frame without resetting
				// the step.
				if (!CMonoSingleton<CResourceManager>.Instance.IsLoadEnd(m_iLoadTarget[i]))
				{
					return;
				}
			}
			
			m_iMainProgress = (int)ePROG_UPDATE.ePROG_START;
			m_iSubProgress = 0;
			break;
		}
	}
	
	void NetworkSceneStart()
	{
		switch (m_iSubProgress)
		{
		case 0:
			// Step 0 waits until no earlier request is in flight before the scene-start request is
			// sent.
			if (!GetComponent<CCostumeIdolStatusNetwork>().isRequest())
			{
				m_iSubProgress++;
			}
			break;
			
		case 1:
			GetComponent<CCostumeIdolStatusNetwork>().Request((int)CCostumeIdolStatusNetwork.eREQUEST_TYPE.eREQUEST_SCENESTART);
			m_iSubProgress++;
			break;
			
		case 2:
			if (GetComponent<CCostumeIdolStatusNetwork>().isRequest())
			{
				break;	// リクエスト終わるまできたない
			}
			else
			{
				List<int> StatusCode = GetComponent<CCostumeIdolStatusNetwork>().GetStatusCodes();
				
				// Status code 20003 is let through. Any other code sends the phase back to step 0,
				// which re-sends the request once the component is idle.
				if (StatusCode.Count > 0)
				{
					foreach (int iCode in StatusCode)
					{
						if (iCode == 20003)
						{
							continue;
						}
						else
						{
							m_iSubProgress = 0;
							return;
						}
					}
				}
				m_iMainProgress = (int)ePROG_UPDATE.ePROG_JSON;
				m_iSubProgress = 0;
				break;
			}
		}
	}
	
	void Release()
	{
		m_IdolPreview.Release();
	}
	
	public void SetupSkillList()
	{
		m_SkillChange.SetNow();
	}
	
	public void SetupIdolStatus()
	{
		m_IdolStatus.SetNow();
	}
	
	/// <summary>
	/// Refills the skill list before the swap so it shows the selected idol's current skills.
	/// </summary>
	public void IdolstatusToSkillChange()
	{
		SetupSkillList();
		
		StartCoroutine(CostumeViewChangeWait(eCOS_SCENE_ID.eCOS_IDOL,eCOS_SCENE_ID.eCOS_SKILL_CHANGE ));
	}
	
	// --------Touch--------
	
	public void ChangeScene(CCommonMenu a_menu)
	{
		// Common-menu touch: further clicks on that menu are disabled, input is blocked, and the
		// exit sequence toward the menu's scene is queued.
		a_menu.SetClickActive(false);
		CMonoSingleton<CControlMask>.Instance.SetActive(true);
		
		m_iMainProgress = (int)ePROG_UPDATE.ePROG_END_ANIM;
		
		m_iMoveSceneID = a_menu.m_SceneID;
	}
	
	public void ChangeAthorScene(CAthorMenu a_menu)
	{
		// Same exit path for the other menu, without disabling its clicks.
		CMonoSingleton<CControlMask>.Instance.SetActive(true);
		
		m_iMainProgress = (int)ePROG_UPDATE.ePROG_END_ANIM;
		
		m_iMoveSceneID = a_menu.m_SceneID;
	}
	

	public void TouchBackButton()
	{
		// From the status window, back leaves the scene for ID 7; from the skill change window it
		// only swaps back to the status window.
		switch (m_SceneID)
		{
		
		case eCOS_SCENE_ID.eCOS_IDOL:
		
			CMonoSingleton<CControlMask>.Instance.SetActive(true);
			
			m_iMainProgress = (int)ePROG_UPDATE.ePROG_END_ANIM;
			
			m_iMoveSceneID = 7;
			break;
		
		case eCOS_SCENE_ID.eCOS_SKILL_CHANGE:
			StartCoroutine(CostumeViewChangeWait(eCOS_SCENE_ID.eCOS_SKILL_CHANGE,eCOS_SCENE_ID.eCOS_IDOL));
			break;
		}
	}
	
	/// <summary>
	/// Plays the current window out and waits one frame so the animation has begun before polling
	/// IsEndAnimation, then plays the next window in. m_SceneID changes only at the end, so a back
	/// touch during the swap still sees the old window.
	/// </summary>
	IEnumerator CostumeViewChangeWait(eCOS_SCENE_ID a_NowSceneID, eCOS_SCENE_ID a_NextSceneID)
	{
		CMonoSingleton<CControlMask>.Instance.SetActive(true);

		
		switch (a_NowSceneID)
		{
		
		case eCOS_SCENE_ID.eCOS_IDOL:
		
			m_IdolStatus.PlayAnimation(false,false);
				
			yield return 0;
			
			while (!m_IdolStatus.IsEndAnimation())
			{
				yield return 0;
			}
			
			break;
		
		case eCOS_SCENE_ID.eCOS_SKILL_CHANGE:
			
			m_SkillChange.PlayAnimation(false,false);
			
			yield return 0;
			
			while (!m_SkillChange.IsEndAnimation())
			{
				yield return 0;
			}
			
			break;
		}
		
		switch (a_NextSceneID)
		{
		
		case eCOS_SCENE_ID.eCOS_IDOL:
			m_IdolStatus.PlayAnimation(true,false);
			break;
		
		case eCOS_SCENE_ID.eCOS_SKILL_CHANGE:
			m_SkillChange.PlayAnimation(true,false);
			break;
		}
		
		CMonoSingleton<CControlMask>.Instance.SetActive(false);

		m_SceneID = a_NextSceneID;
	}
}
