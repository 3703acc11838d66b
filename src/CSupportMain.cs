/*
 * Runs the support scene as a step machine in Update. It plays the in-animation, polls the button
 * IDs of the support window (m_Main) and the contact window, then plays the out-animation and
 * changes scene. Buttons and the common menu only set m_iSceneID or m_iStep. ProcMainScene turns a
 * pending scene ID into the end animation, and eEND passes a help page parameter when FAQ was
 * chosen. The mail option opens a draft built from fixed text plus device and player information.
 */
using UnityEngine;

public class CSupportMain : CSceneBase
{
	private const string m_cMailSubject = "【問い合わせ】スクールスタードリーム！";
	private const string m_cMailBodyPrefix = "お問い合わせ内容をご記入ください。\n詳細な情報をご記入いただけますと幸いです。\n\n【お問い合わせ内容】\nどういう状況で、発生した現象など\n\n【発生日時】\nできるだけ近しい日時をご記入ください\n\n【発生頻度】\n何回発生したか\n\n【お客様の情報】\n以下は削除しないでください。\n";
	private const string m_cMailBodySurfix = "\n\n■問い合わせ対応について\n土日祝を除く月〜金 10:00〜18:00\n※お問い合わせ内容によっては返答に数日かかる場合もございます。予めご了承ください。";

	//CSupport
	[SerializeField]
	private CSupport m_Main;

	//CSupportContact
	[SerializeField]
	private CSupportContact m_Contact;

	//CSupportPrivacy
	[SerializeField]
	private CSupportPrivacy m_Privacy;

	//Privacy webview
	[SerializeField]
	private CWebView m_PrivacyWebview;

	//FAQ flag
	private bool m_bFAQ;

	/// <summary>
	/// Steps from eSTART to eSTART_ANIM_WAIT and from eEND_ANIM to eEND advance with ++m_iStep, so
	/// the order of values matters.
	/// </summary>
	private enum eSCENE_STEP
	{
		eSTART,             //!< 開始
		eSTART_ANIM,        //!< 開始
		eSTART_ANIM_WAIT,   //!< アニメーション待ち

		eMAIN,
		eCONTACT,
		ePRIVACY,
		eEND_ANIM,          //!< 終了
		eEND_ANIM_WAIT,     //!< アニメーション待ち
		eEND                //!< 終了
	}
	private eSCENE_STEP m_iStep = eSCENE_STEP.eSTART;

	/// <summary>
	/// -1 means no scene change is pending.
	/// </summary>
	private int m_iSceneID = -1;

	/// <summary>
	/// Back does nothing in the contact step. From main it leaves for the menu. From privacy it
	/// shows the main window again, hides the web view and the privacy window, and returns to
	/// eMAIN.
	/// </summary>
	public void OnClickBack()
	{
		switch (m_iStep)
		{
		case eSCENE_STEP.eMAIN:
			m_iSceneID = (int)CSceneList.eSCENE.eMENU;
			m_iStep = eSCENE_STEP.eEND_ANIM;
			break;
		case eSCENE_STEP.ePRIVACY:
			m_Main.PlayAnimation(true);
			m_PrivacyWebview.SetVisible(false);
			m_Privacy.PlayAnimation(false);
			m_iStep = eSCENE_STEP.eMAIN;
			break;
		}
	}

	void Update()
	{
		switch (m_iStep)
		{
		case eSCENE_STEP.eSTART:
			++m_iStep;
			break;
		case eSCENE_STEP.eSTART_ANIM:
			PlaySceneAnimation(true);
			++m_iStep;
			break;
		case eSCENE_STEP.eSTART_ANIM_WAIT:
			// IsPlaySceneAnimation returns true while any part is still playing, so the step
			// advances only after all have finished.
			if (!IsPlaySceneAnimation())
			{
				++m_iStep;
			}
			break;
		case eSCENE_STEP.eMAIN:
			ProcMainScene();
			break;
		case eSCENE_STEP.eCONTACT:
			ProcContactScene();
			break;
		case eSCENE_STEP.ePRIVACY:
			ProcPrivacyScene();
			break;
		case eSCENE_STEP.eEND_ANIM:
			PlaySceneAnimation(false);
			++m_iStep;
			break;
		case eSCENE_STEP.eEND_ANIM_WAIT:
			if (!IsPlaySceneAnimation())
			{
				++m_iStep;
			}
			break;
		case eSCENE_STEP.eEND:
			// Only the help scene reached through FAQ gets a parameter that opens the question
			// page; any other target gets null.
			CSceneBase.CCreateSceneParameter param = null;
			switch (m_iSceneID)
			{
				case (int)CSceneList.eSCENE.eHELP:
					if (m_bFAQ)
					{
						param = new CHelp.CHelpCreateParam
						{
							m_defaultPage = CHelp.ePageType.eQUESTION
						};
					}
					break;
			}
			CMonoSingleton<CSceneManager>.Instance.ChangeScene(m_iSceneID, param);
			m_iSceneID = -1;
			break;
		}
	}

	private void ProcMainScene()
	{
		// The pressed ID stays set. eCONTACT stays in m_Main until ProcContactScene resets it to
		// eMAIN, so returning to main does not reopen the contact window.
		switch (m_Main.m_buttonID)
		{
		case CSupport.eBUTTON_ID.eMAIN:
			break;
		case CSupport.eBUTTON_ID.eHELP:
			m_Main.PlayAnimation(false);
			m_iSceneID = (int)CSceneList.eSCENE.eHELP;
			break;
		case CSupport.eBUTTON_ID.eFAQ:
			m_Main.PlayAnimation(false);
			m_iSceneID = (int)CSceneList.eSCENE.eHELP;
			m_bFAQ = true;
			break;
		case CSupport.eBUTTON_ID.eCONTACT:
			m_Contact.PlayAnimation(true);
			m_iStep = eSCENE_STEP.eCONTACT;
			break;
		}

		// Also picks up a target set by ChangeScene, ChangeProfileScene or ChangeIdolSelectScene,
		// so those only take effect while in eMAIN.
		if (m_iSceneID != -1)
		{
			m_iStep = eSCENE_STEP.eEND_ANIM;
		}

	}

	private void ProcContactScene()
	{
		switch (m_Contact.m_buttonID)
		{
		case CSupportContact.eBUTTON_ID.ePRIVACY:
			m_Contact.PlayAnimation(false);
			// The web view is made visible through the callback passed to the privacy window's
			// PlayAnimation.
			m_Privacy.PlayAnimation(true, () => { m_PrivacyWebview.SetVisible(true); });
			m_Main.PlayAnimation(false);
			m_iStep = eSCENE_STEP.ePRIVACY;
			break;
		case CSupportContact.eBUTTON_ID.eMAIL:
			string userInfo = GetMailUserInfo();
			// Subject and body are URL-escaped, and the body puts the user info between the fixed
			// prefix and suffix texts.
			Application.OpenURL("mailto:" + "support@mail.example" + "?subject=" + WWW.EscapeURL(m_cMailSubject) + "&body=" + WWW.EscapeURL(m_cMailBodyPrefix + userInfo + m_cMailBodySurfix));
			m_Contact.PlayAnimation(false);
			m_Main.m_buttonID = CSupport.eBUTTON_ID.eMAIN;
			m_iStep = eSCENE_STEP.eMAIN;
			break;
		case CSupportContact.eBUTTON_ID.eCANCEL:
			m_Contact.PlayAnimation(false);
			m_Main.m_buttonID = CSupport.eBUTTON_ID.eMAIN;
			m_iStep = eSCENE_STEP.eMAIN;
			break;
		}
	}

	/// <summary>
	/// Empty; the privacy step is left only through OnClickBack.
	/// </summary>
	private void ProcPrivacyScene()
	{
	}

	//! シーン内アニメーション再生
	private void PlaySceneAnimation(bool a_bIn)
	{
		// ステータスバー
		if (a_bIn)
		{
			CMonoSingleton<CIdoleStatus>.Instance.PlayAnimation(a_bIn);
			CMonoSingleton<CPlayerStatus>.Instance.PlayAnimation(a_bIn);

			// 元気表示
			CMonoSingleton<CGenki>.Instance.PlayAnimation(a_bIn);
			// 下部メニュー
			CMonoSingleton<CCommonMenu>.Instance.PlayAnimation(a_bIn);
		}

		// 戻るボタン
		CMonoSingleton<CBackButtonView>.Instance.PlayViewAnimation(a_bIn);

		// m_Main animates in both directions, and IsPlaySceneAnimation waits for it too.
		m_Main.PlayAnimation(a_bIn);
	}

	/// <summary>
	/// Joins labeled lines for model name, a fixed app version string, OS version, player name and
	/// player ID, separated by newlines.
	/// </summary>
	private string GetMailUserInfo()
	{
		string userInfo = string.Empty;
		//システム情報
		string deviceInfo = CMonoSingleton<CDeviceManager>.Instance.GetModelName();
		//アプリバージョン情報
		string appVersion = "1.0.0";
		//OSバージョン
		string osVersion = CMonoSingleton<CDeviceManager>.Instance.GetOSVersion();
		//プレイヤー名
		string playerName = CMonoSingleton<CParamManager>.Instance.m_PlayerParam.GetPlayerParam().name;
		//プレイヤーID
		string playerID = CMonoSingleton<CParamManager>.Instance.m_LoginParam.PlayerID.ToString();

		userInfo = "システム情報:" + deviceInfo + "\n" + "アプリバージョン:" + appVersion + "\n" + "OS情報:" + osVersion + "\n" + "ユーザー名:" + playerName + "\n" + "ユーザーID:" + playerID;

		return userInfo;
	}
	//! シーン内アニメーション再生が終了したかチェック
	private bool IsPlaySceneAnimation()
	{
		// Checks all six parts without stopping early and returns true if any has not finished.
		bool bIsPlaying = false;

		if (!CMonoSingleton<CIdoleStatus>.Instance.IsEndAnimation())
		{
			bIsPlaying = true;
		}

		if (!CMonoSingleton<CPlayerStatus>.Instance.IsEndAnimation())
		{
			bIsPlaying = true;
		}

		if (!CMonoSingleton<CGenki>.Instance.IsEndAnimation())
		{
			bIsPlaying = true;
		}

		if (!CMonoSingleton<CCommonMenu>.Instance.IsEndAnimation())
		{
			bIsPlaying = true;
		}

		if (!CMonoSingleton<CBackButtonView>.Instance.IsEndAnimation())
		{
			bIsPlaying = true;
		}

		if (!m_Main.IsEndAnimation())
		{
			bIsPlaying = true;
		}

		return bIsPlaying;
	}

	/// <summary>
	/// Ignored when the target is the current scene; a -1 target leaves m_iSceneID unchanged.
	/// </summary>
	public void ChangeScene(CCommonMenu a_menu)
	{
		// 指定シーンと同じ物なら処理しない
		if (CMonoSingleton<CSceneManager>.Instance.IsSameScene(a_menu.m_SceneID))
		{
			return;
		}

		Debug.Log("Change Scene:"+a_menu.m_SceneID);

		if (a_menu.m_SceneID != -1)
		{
			m_iSceneID = a_menu.m_SceneID;
		}
	}

	/// <summary>
	/// Sets the target without blocking input; ProcMainScene then starts the end animation.
	/// </summary>
	public void ChangeProfileScene(CPlayerStatus a_status)
	{
		m_iSceneID = (int)CSceneList.eSCENE.ePROFILE;
		Debug.Log("Change ProfileScene");
	}

	public void ChangeIdolSelectScene(CIdoleStatus a_status)
	{
		m_iSceneID = (int)CSceneList.eSCENE.eIDOL_SELECT;
		Debug.Log("Change IdolSelectScene");
	}
}
