/*
 * Runs the profile scene as a state machine in Update, which freezes whenever the sibling
 * CProfileNetwork component has a request pending. On entry it fetches the player status, builds
 * two nickname lists and fills the name, comment and nickname labels. It then plays the shared
 * animations in and lowers the m_CtrlStop input blocker. From the idle state, button handlers
 * switch into name input, comment input or nickname saving; each is a three-step sub-procedure on
 * m_iSubProgress that sends one request and then refreshes labels from the player parameters.
 * Leaving the scene sets m_iNextSceneID, which Update turns into a scene change; a back-button
 * exit also applies the creation parameter's fade and back-scene settings.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// プロフィールシーン
/// </summary>
public class CProfile : CSceneBase
{
	/// <summary>
	/// Creation parameter for this scene. The constructor defaults to back scene 2, no fades, and a
	/// backup ID of -1, which selects the first branch when leaving for scene 8.
	/// </summary>
	public class CProfileCreateParam : CSceneBase.CCreateSceneParameter
	{
		public int m_iBackSceneID;
		public int m_iBackupSceneID;
		public bool m_bInFade;
		public bool m_bOutFade;
		
		public CProfileCreateParam()
		{
			m_iBackSceneID = 2;
			m_bInFade				= false;
			m_bOutFade				= false;
			m_iBackupSceneID 		= -1;
		}
	}

	/// <summary>
	/// One nickname picker. m_HaveList and m_ListItem run in parallel by index, and each list item
	/// is named with its index so click handlers can parse it back. Both lists are hidden from the
	/// inspector and filled at runtime.
	/// </summary>
	[Serializable]
	public class CNickNameParam
	{
		public UILabel m_DecideName = null;
		public UILabel m_SelectName = null;
		public GameObject m_Cusror;
		public UIGrid m_ListGrid;
		public GameObject m_ListBase;

		[HideInInspector]
		public List<CAsNickname> m_HaveList = new List<CAsNickname>();
		[HideInInspector]
		public List<GameObject> m_ListItem = new List<GameObject>();
	}

	/// <summary>
	/// Update advances eSTART and eSTART_WAIT with ++, so eSTART, eSTART_WAIT, eUPDATE and
	/// eCHANGE_SCENE must keep this order.
	/// </summary>
	enum ePROG{
		eINIT,
		eSTART_NETWORK,
		eSTART,
		eSTART_WAIT,
		eUPDATE,
		eCHANGE_SCENE,
		eUSERNAME,
		eUSERCOMMENT,
		eNICKNAME,
		eMAX,
	};

	/// <summary>
	/// プロパティ
	/// </summary>
	public CWindowBaseExtension m_Main;
	public CWindowBaseExtension m_Street;
	public GameObject			m_CtrlStop;
	public UILabel				m_UserName;
	public UILabel				m_UserComment;

	public CNickNameParam		m_NickNameFirst;
	public CNickNameParam		m_NickNameSecond;

	/// <summary>
	/// -1 means no pending scene change, and eUPDATE waits for any other value.
	/// </summary>
	private int m_iNextSceneID = -1;

	/// <summary>
	/// Indexes into the two m_HaveList lists for the entries currently picked; FuncNickNameDecide
	/// sends these.
	/// </summary>
	private int					m_iSelectFirst;
	private int					m_iSelectSecond;
	


	/// <summary>
	/// 進行状況
	/// </summary>
	private ePROG m_Progress;
	private int m_iSubProgress;
	
	/// <summary>
	/// m_bMain is false while the nickname window replaces the main window. m_bBackFlag marks that
	/// the pending change came from the back button.
	/// </summary>
	private bool m_bMain = true;
	private bool m_bBackFlag;

	private void Start()
	{
		m_iSelectFirst = 0;
		m_iSelectSecond = 0;

		m_bMain = true;
		m_Progress = ePROG.eINIT;
		m_iSubProgress = 0;
		m_iNextSceneID = -1;

		// A missing or differently typed parameter is replaced with defaults, so the later casts
		// to CProfileCreateParam in this class find one.
		if(m_CreateParam as CProfileCreateParam == null)
		{
			m_CreateParam = new CProfileCreateParam();
		}

		// Input stays blocked until the in animation ends in eSTART_WAIT.
		SetCtrlStop(true);
	}
	
	private void Update()
	{
		// While a request is pending no state advances, so any step after a Request call runs only
		// once the request is no longer pending.
		if(GetComponent<CProfileNetwork>().isRequest())
		{
			return;
		}

		switch(m_Progress)
		{
		case ePROG.eINIT:
			m_Progress = ePROG.eSTART_NETWORK;
			break;
		case ePROG.eSTART_NETWORK:
			if(FuncStartNetwork())
			{
				CProfileCreateParam pparam = m_CreateParam as CProfileCreateParam;
				// m_bOutFade asks for a fade out once the data is loaded, and eSTART waits for it
				// to finish before animating in.
				if(pparam.m_bOutFade == true)
				{
					CMonoSingleton<CFadeManager>.Instance.FadeOut(0.2f, 0);
				}
				
				m_Progress = ePROG.eSTART;
			}
			break;
		case ePROG.eSTART:
			// FadeOut待ち
			if(CMonoSingleton<CFadeManager>.Instance.IsFade())
			{
				break;
			}

			PlaySceneAnim(true);
			m_Progress++;
			break;
		case ePROG.eSTART_WAIT:
			if(IsPlaySceneAnim() == true)
			{
				SetCtrlStop(false);
				m_Progress++;
			}
			break;
		case ePROG.eUPDATE:
			if(m_iNextSceneID != -1)
			{
				CProfileCreateParam pPam = m_CreateParam as CProfileCreateParam;
				// 外部FadeにSceneを任せる
				bool bFlag = pPam.m_bInFade;
				// Only a back-button exit without m_bInFade plays the out animation here. An exit
				// with m_bInFade, or an exit through ChangeScene, animates nothing in this state.
				if(m_bBackFlag == true && bFlag == false)
				{
					PlaySceneAnim(false);
					m_Street.PlayAnimation(false);
				}
				m_Progress++;
			}
			break;
		case ePROG.eCHANGE_SCENE:
			if(IsPlaySceneAnim() == true)
			{
				CSceneBase.CCreateSceneParameter pPram = null;
				switch(m_iNextSceneID)
				{
				case 8:
					pPram = new CIdolSelect.CIdolSelectCreateParam();
					// Example: opened from the menu with back ID 2 and backup -1, idol select gets
					// back ID 15 and backup 2. If a backup is already set, idol select is sent
					// back to that ID directly.
					if((m_CreateParam as CProfileCreateParam).m_iBackupSceneID == -1)
					{
						(pPram as CIdolSelect.CIdolSelectCreateParam).m_iBackSceneID = 15;
						(pPram as CIdolSelect.CIdolSelectCreateParam).m_iBackupSceneID = (m_CreateParam as CProfileCreateParam).m_iBackSceneID;
					}
					else
					{
						(pPram as CIdolSelect.CIdolSelectCreateParam).m_iBackSceneID = (m_CreateParam as CProfileCreateParam).m_iBackupSceneID;
					}
					break;
				}
				
				CProfileCreateParam pPam = m_CreateParam as CProfileCreateParam;
				// The in-fade flag is forwarded only for back-button exits; other exits change
				// scene without it.
				bool bInFade = false;
				if(m_bBackFlag == true)
				{
					bInFade = pPam.m_bInFade;
				}
				CMonoSingleton<CSceneManager>.Instance.ChangeScene(m_iNextSceneID, pPram, bInFade, 0.5f, 0, null);
				// Clearing the ID and returning to eUPDATE stops this state from issuing the
				// change twice.
				m_iNextSceneID = -1;
				m_Progress = ePROG.eUPDATE;
			}
			break;
		case ePROG.eNICKNAME:
			if(FuncNickNameDecide() == true)
			{
				m_Progress = ePROG.eUPDATE;
			}
			break;
		case ePROG.eUSERNAME:
			if(FuncUserNameInput() == true)
			{
				m_Progress = ePROG.eUPDATE;
			}
			break;
		case ePROG.eUSERCOMMENT:
			if(FuncUserCommentInput() == true)
			{
				m_Progress = ePROG.eUPDATE;
			}
			break;
		}
	}

	/// <summary>
	/// Step 0 sends the start request. Step 1 runs once that request is no longer pending; it
	/// builds both lists before the labels, since SetNickName selects items from m_ListItem. Step 2
	/// resets the sub-step and reports done, so loading takes at least three frames.
	/// </summary>
	private bool FuncStartNetwork()
	{
		switch(m_iSubProgress)
		{
		case 0:
			GetComponent<CProfileNetwork>().Request((int) CProfileNetwork.eREQUEST_TYPE.eREQUEST_START);
			m_iSubProgress++;
			break;
		case 1:
			CreateNickNameList();
			CreateList(m_NickNameFirst);
			CreateList(m_NickNameSecond);
			SetUserName();
			SetUserComment();
			SetNickName();
			m_iSubProgress++;
			break;
		case 2:
			m_iSubProgress = 0;
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// NickName一覧の生成
	/// </summary>
	private void CreateNickNameList()
	{
		// Copies both held nickname arrays from the cached player parameters, clearing each list
		// first.
		CAsGetNowPlayerStatusAll playerStatus = CMonoSingleton<CParamManager>.Instance.m_PlayerParam.GetPlayerParam();
		// 保持している二つ名（一つめ）の作成
		m_NickNameFirst.m_HaveList.Clear();
		var itemFirst = playerStatus.nickname_first_list;
		foreach (var item in itemFirst)
		{
			m_NickNameFirst.m_HaveList.Add(item);
		}
		
		// 保持している二つ名（二つ目）の作成
		m_NickNameSecond.m_HaveList.Clear();
		var itemSecond = playerStatus.nickname_last_list;
		foreach (var item in itemSecond)
		{
			m_NickNameSecond.m_HaveList.Add(item);
		}
	}
	
	/// <summary>
	/// リストを作成する
	/// </summary>
	private void CreateList(CNickNameParam a_Param)
	{
		int i;
		
		// 前回の表示を削除する
		if(a_Param.m_ListItem.Count > 0)
		{
			// Earlier items are detached, disabled and destroyed before rebuilding, so Reposition
			// lays out only the new ones.
			for(i = 0; i < a_Param.m_ListItem.Count; i++)
			{
				a_Param.m_ListItem[i].transform.parent = null;
				a_Param.m_ListItem[i].SetActive(false);
				DestroyImmediate(a_Param.m_ListItem[i]);
			}
			a_Param.m_ListItem.Clear();
		}
		
		// リストの総数分生成
		int iCnt = a_Param.m_HaveList.Count;
		// Makes one clone of m_ListBase per held nickname, parented to the grid at unit scale and
		// named with its index. StreatNameFirstClick and StreatNameSecondClick rely on that name
		// to map a click back to m_HaveList.
		for(i = 0; i < iCnt; i++)
		{
			GameObject pObj = Instantiate(a_Param.m_ListBase) as GameObject;
			pObj.SetActive(true);
			pObj.transform.parent = a_Param.m_ListGrid.gameObject.transform;
			pObj.transform.localScale = new Vector3(1, 1, 1);
			pObj.name = i.ToString();
			UILabel nameLabel = pObj.FindDeep("Name", true).GetComponent<UILabel>();
			nameLabel.text = a_Param.m_HaveList[i].nickname;
			a_Param.m_ListItem.Add(pObj);
		}
		
		// 座標を整えて初めて見えるようにする
		a_Param.m_ListGrid.Reposition();
	}
	
	/// <summary>
	/// ユーザーネームの入力を行う
	/// </summary>
	/// <returns><c>true</c>, if user name input was funced, <c>false</c> otherwise.</returns>
	private bool FuncUserNameInput()
	{
		// Step 0 opens the keyboard, prefilled with the current name. Step 1 waits for the
		// keyboard to finish, stores the text in the network component and sends the rename
		// request. Step 2 runs once that request is no longer pending: it unblocks input,
		// redisplays the name from the player parameters and calls SetNow on the player status.
		switch(m_iSubProgress)
		{
		case 0:
			// モバイルキーボードの生成
			GetComponent<CMobileKeyboard>().Create(18, CMonoSingleton<CParamManager>.Instance.m_PlayerParam.GetPlayerParam().name, false, TouchScreenKeyboardType.Default);
			
			m_iSubProgress++;
			break;
		case 1:
			// 変更したNameを保存する
			if(GetComponent<CMobileKeyboard>().isEnd())
			{
				string Str = GetComponent<CMobileKeyboard>().m_InputStr;
				GetComponent<CProfileNetwork>().SetUserName(Str);
				GetComponent<CProfileNetwork>().Request((int) CProfileNetwork.eREQUEST_TYPE.eREQUEST_CHANGE_NAME);
				m_iSubProgress++;
			}
			break;
		case 2:
			// 操作解放
			SetCtrlStop(false);
			SetUserName();
			CMonoSingleton<CPlayerStatus>.Instance.SetNow();
			
			m_iSubProgress = 0;
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// ユーザーコメントの入力を行う
	/// </summary>
	/// <returns><c>true</c>, if user comment input was funced, <c>false</c> otherwise.</returns>
	private bool FuncUserCommentInput()
	{
		// Same three steps as FuncUserNameInput, applied to the comment and the set-comment
		// request.
		switch(m_iSubProgress)
		{
		case 0:
			// モバイルキーボードの生成
			GetComponent<CMobileKeyboard>().Create(60, CMonoSingleton<CParamManager>.Instance.m_PlayerParam.GetPlayerParam().comment, false, TouchScreenKeyboardType.Default);
			
			m_iSubProgress++;
			break;
		case 1:
			// 変更したCommentを保存する
			if(GetComponent<CMobileKeyboard>().isEnd())
			{
				string Str = GetComponent<CMobileKeyboard>().m_InputStr;
				GetComponent<CProfileNetwork>().SetComment(Str);
				GetComponent<CProfileNetwork>().Request((int) CProfileNetwork.eREQUEST_TYPE.eREQUEST_SET_COMMENT);
				m_iSubProgress++;
			}
			break;
		case 2:
			// 操作解放
			SetCtrlStop(false);
			SetUserComment();
			CMonoSingleton<CPlayerStatus>.Instance.SetNow();
			
			m_iSubProgress = 0;
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// ニックネームの決定を行う
	/// </summary>
	/// <returns><c>true</c>, if nick name decide was funced, <c>false</c> otherwise.</returns>
	private bool FuncNickNameDecide()
	{
		// Step 0 closes the nickname window. Step 1 follows on the next frame without waiting for
		// that animation, sending the IDs of the entries at m_iSelectFirst and m_iSelectSecond.
		// Step 2 refreshes the picks and labels from the player parameters and reopens the main
		// window.
		switch(m_iSubProgress)
		{
		case 0:
			// Windowのアニメーション
			m_Street.PlayAnimation(false);
			
			m_iSubProgress++;
			break;
		case 1:
			// 決定したNickNameを保存する
			GetComponent<CProfileNetwork>().SetNicknameIdFirst(m_NickNameFirst.m_HaveList[m_iSelectFirst].usr_nickname_id);
			GetComponent<CProfileNetwork>().SetNicknameIdSecond(m_NickNameSecond.m_HaveList[m_iSelectSecond].usr_nickname_id);
			GetComponent<CProfileNetwork>().Request((int) CProfileNetwork.eREQUEST_TYPE.eREQUEST_SET_NICKNAME);
			m_iSubProgress++;
			break;
		case 2:
			// 操作解放
			SetCtrlStop(false);
			SetNickName();
			CMonoSingleton<CPlayerStatus>.Instance.SetNow();
			m_Main.PlayAnimation(true);
			m_bMain = true;
			
			m_iSubProgress = 0;
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// シーンのアニメーションを再生する
	/// </summary>
	private void PlaySceneAnim(bool a_bIn)
	{
		// The shared singletons are animated only on the way in; the back button view and main
		// window are animated in both directions.
		if(a_bIn)
		{
			CMonoSingleton<CCommonMenu>.Instance.PlayAnimation(a_bIn);
			CMonoSingleton<CGenki>.Instance.PlayAnimation(a_bIn);
			CMonoSingleton<CIdoleStatus>.Instance.PlayAnimation(a_bIn);
			CMonoSingleton<CPlayerStatus>.Instance.PlayAnimation(a_bIn);
		}
		CMonoSingleton<CBackButtonView>.Instance.PlayViewAnimation(a_bIn);
		m_Main.PlayAnimation(a_bIn);
	}

	/// <summary>
	/// シーンのアニメーションが終了しているかを返す
	/// </summary>
	private bool IsPlaySceneAnim()
	{
		if(CMonoSingleton<CCommonMenu>.Instance.IsEndAnimation() == false)
		{
			return false;
		}
		if(CMonoSingleton<CGenki>.Instance.IsEndAnimation() == false)
		{
			return false;
		}
		if(CMonoSingleton<CIdoleStatus>.Instance.IsEndAnimation() == false)
		{
			return false;
		}
		if(CMonoSingleton<CPlayerStatus>.Instance.IsEndAnimation() == false)
		{
			return false;
		}
		if(CMonoSingleton<CBackButtonView>.Instance.IsEndAnimation() == false)
		{
			return false;
		}
		if(m_Main.IsEndAnimation() == false)
		{
			return false;
		}
		// The nickname window is included, so an exit also waits for the close animation that
		// TouchBackButton or eUPDATE starts on it.
		if(m_Street.IsEndAnimation() == false)
		{
			return false;
		}
		return true;
	}
	
	/// <summary>
	/// 二つ名ボタンが押された
	/// </summary>
	public void StreetNameButtonClick()
	{
		// 現在二つ名の反映
		SetNickName();
		
		// SetNickName first moves both cursors back to the saved nicknames, discarding picks not
		// yet decided. Setting m_bMain false makes the back button close this window instead of
		// leaving the scene.
		m_Main.PlayAnimation(false);
		m_Street.PlayAnimation(true);
		m_bMain = false;
	}
	
	/// <summary>
	/// 名前が押された
	/// </summary>
	public void UserNameButtonClick()
	{
		// Input is blocked before switching state; FuncUserNameInput lifts the block at its last
		// step.
		SetCtrlStop(true);
		m_Progress = ePROG.eUSERNAME;
	}
	
	/// <summary>
	/// コメントが押された
	/// </summary>
	public void UserCommentButtonClick()
	{
		SetCtrlStop(true);
		m_Progress = ePROG.eUSERCOMMENT;
	}
	
	/// <summary>
	/// 一つめの二つ名がクリックされた
	/// </summary>
	public void StreatNameFirstClick(GameObject a_Obj)
	{
		// The item name is its index from CreateList. The cursor is reparented under the clicked
		// item and centred on it in x and y, keeping its own z.
		m_iSelectFirst = int.Parse(a_Obj.name);
		m_NickNameFirst.m_SelectName.text = m_NickNameFirst.m_HaveList[m_iSelectFirst].nickname;
		m_NickNameFirst.m_Cusror.SetActive(true);
		m_NickNameFirst.m_Cusror.transform.parent = a_Obj.transform;
		Vector3 vPos = m_NickNameFirst.m_Cusror.transform.localPosition;
		vPos.x = 0;
		vPos.y = 0;
		m_NickNameFirst.m_Cusror.transform.localPosition = vPos;
	}
	
	/// <summary>
	/// 二つめの二つ名がクリックされた
	/// </summary>
	public void StreatNameSecondClick(GameObject a_Obj)
	{
		// Mirrors StreatNameFirstClick for the second list.
		m_iSelectSecond = int.Parse(a_Obj.name);
		m_NickNameSecond.m_SelectName.text = m_NickNameSecond.m_HaveList[m_iSelectSecond].nickname;
		m_NickNameSecond.m_Cusror.SetActive(true);
		m_NickNameSecond.m_Cusror.transform.parent = a_Obj.transform;
		Vector3 vPos = m_NickNameSecond.m_Cusror.transform.localPosition;
		vPos.x = 0;
		vPos.y = 0;
		m_NickNameSecond.m_Cusror.transform.localPosition = vPos;
	}
	
	/// <summary>
	/// 二つ名決定ボタンが押された
	/// </summary>
	public void DesicionButtonClick()
	{
		SetCtrlStop(true);
		m_Progress = ePROG.eNICKNAME;
	}
	
	/// <summary>
	/// ユーザーネームの反映
	/// </summary>
	private void SetUserName()
	{
		CAsGetNowPlayerStatusAll playerStatus = CMonoSingleton<CParamManager>.Instance.m_PlayerParam.GetPlayerParam();
		m_UserName.text = playerStatus.name;
	}
	
	/// <summary>
	/// ユーザーコメントの反映
	/// </summary>
	private void SetUserComment()
	{
		CAsGetNowPlayerStatusAll playerStatus = CMonoSingleton<CParamManager>.Instance.m_PlayerParam.GetPlayerParam();
		m_UserComment.text = playerStatus.comment;
	}
	
	/// <summary>
	/// 二つ名の反映
	/// </summary>
	private void SetNickName()
	{
		CAsGetNowPlayerStatusAll playerStatus = CMonoSingleton<CParamManager>.Instance.m_PlayerParam.GetPlayerParam();
		
		// In each list, selects the held entry whose ID matches the player's saved first or last
		// nickname ID and shows it as decided. If nothing matches, the selection and the decided
		// label keep their previous values. This indexes both m_HaveList and m_ListItem with i, so
		// the item list must have been built from the same m_HaveList.
		for(int i = 0; i < m_NickNameFirst.m_HaveList.Count; i++)
		{
			if(m_NickNameFirst.m_HaveList[i].usr_nickname_id == playerStatus.usr_nickname_id_first)
			{
				StreatNameFirstClick(m_NickNameFirst.m_ListItem[i]);
				m_NickNameFirst.m_DecideName.text = m_NickNameFirst.m_HaveList[i].nickname;
				break;
			}
		}
		
		for(int i = 0; i < m_NickNameSecond.m_HaveList.Count; i++)
		{
			if(m_NickNameSecond.m_HaveList[i].usr_nickname_id == playerStatus.usr_nickname_id_last)
			{
				StreatNameSecondClick(m_NickNameSecond.m_ListItem[i]);
				m_NickNameSecond.m_DecideName.text = m_NickNameSecond.m_HaveList[i].nickname;
				break;
			}
		}
	}

	/// <summary>
	/// 操作解放フラグ用関数
	/// </summary>
	/// <param name="a_bStop">true操作不能,false操作可能</param>
	private void SetCtrlStop(bool a_bStop)
	{
		m_CtrlStop.SetActive(a_bStop);
	}
	
	public void TouchBackButton(CBackButtonView a_Back)
	{
		// On the main window, blocks input and queues the back scene from the creation parameter
		// with m_bBackFlag set. On the nickname window, just swaps back to the main window without
		// saving.
		if(m_bMain == true)
		{
			SetCtrlStop(true);
			m_bBackFlag = true;
			
			m_iNextSceneID = (m_CreateParam as CProfileCreateParam).m_iBackSceneID;
		}
		else
		{
			m_Main.PlayAnimation(true);
			m_Street.PlayAnimation(false);
			m_bMain = true;
		}
	}
	
	public void ChangeScene(CCommonMenu a_menu)
	{
		// Queues the chosen menu scene without m_bBackFlag, so eUPDATE plays no out animation and
		// the change uses no in-fade.
		SetCtrlStop(true);
		m_iNextSceneID = a_menu.m_SceneID;
		Debug.Log("Change Scene:" + a_menu.m_SceneID);
	}
	
	public void ChangeProfileScene(CPlayerStatus a_status)
	{
		// Only logs; this scene queues no change for this call.
		Debug.Log("Change ProfileScene");
	}
	
	public void ChangeIdolSelectScene(CIdoleStatus a_status)
	{
		SetCtrlStop(true);
		// Scene 8 goes through the back-ID rules in eCHANGE_SCENE.
		m_iNextSceneID = 8;
		Debug.Log("Change IdolSelectScene");
	}
	
}
