/*
 * Walks through settings, data change, help, support, the tutorial and push, from a player brought
 * to Home by a real start. Ready sets up the server player and this install's saved data, then
 * restarts and taps through the title and download. Open waits for any running change before
 * asking for a new scene, because a change sent during another is dropped. Private screen state is
 * read by name through Field, and clicks are made by passing a GameObject with the button's name.
 * Server-side effects are checked on PlayerState.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using GameServer;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>Settings, data change, help and support, the tutorial and push.</summary>
	public class SettingsTests : GameTest
	{
		static CSceneManager Scenes { get { return CMonoSingleton<CSceneManager>.Instance; } }

		/// <summary>
		/// Delegates to TitleLoginTests.Field, which reads a member of o by its name.
		/// </summary>
		static T Field<T>(object o, string name) { return TitleLoginTests.Field<T>(o, name); }

		/// <summary>
		/// Passed to the click handlers in place of the clicked button; only its name is set.
		/// </summary>
		static GameObject Named(string name) { return new GameObject(name); }

		/// <summary>A player who owns idol 1 and has seen Home's tutorial, whose ID and password this install saved at an earlier start
		/// with resources one version older than the server's; the app started and the title tapped (yes/OK on the download's popups) until Home comes up.</summary>
		PlayerState Ready()
		{
			PlayerState p = Server.AddPlayer("ひかり");
			// Owning idol 1 gives the voice preview and downloads a character to play.
			CharacterService.AddCharacter(p, 1);
			p.m_Tutorials.Add(1);
			CSaveDataManager.Instance.CreateData();
			CUserParameter user = CSaveDataManager.Instance.GetData<CUserParameter>(CSaveDataManager.eDATA_TYPE.eUSER_DATA);
			user.playerID = p.m_Id;
			user.password = p.m_Password;
			user.firstFlag = 1;	// CDefine.CHOICE_TYPE.eDef_Choice_Yes: not the first start
			CSaveDataManager.Instance.Save(CSaveDataManager.eDATA_TYPE.eUSER_DATA);
			// Version 1 against the server's 2, so this start must download resources before Home.
			CSaveDataManager.Instance.GetData<CResourceParameter>(CSaveDataManager.eDATA_TYPE.eRESOURCE_DATA).version = 1;
			CSaveDataManager.Instance.Save(CSaveDataManager.eDATA_TYPE.eRESOURCE_DATA);
			Server.ResourceVersion = 2;
			// The saved files are read back at the fresh start, as on a phone opened again.
			Restart();
			StartToHome();
			return p;
		}

		/// <summary>The app started and the title tapped (yes/OK on the download's popups) until Home comes up.</summary>
		static void StartToHome()
		{
			Player.StartApp();
			Assert.True(Player.RunUntil(() =>
			{
				// Each frame taps the title if it is showing and answers every open popup. The
				// limit of 3000 frames covers the whole download.
				UnityEngine.Object.FindObjectOfType<CTitle>()?.OnScreenClick();
				foreach (CPopup popup in UnityEngine.Object.FindObjectsOfType<CPopup>())
				{
					popup.OnClickYes();
					popup.OnClickOK();
				}
				return UnityEngine.Object.FindObjectOfType<CHome>() != null;
			}, 3000));
		}

		/// <summary>Changes to a scene through the scene manager and runs until the scene's class is there.</summary>
		static T Open<T>(CSceneList.eSCENE scene) where T : MonoBehaviour
		{
			Assert.True(Player.RunUntil(() => !Scenes.GetChangeSceneFlag(), 120));
			Scenes.ChangeScene((int)scene);
			// Both the scene ID and the scene's class must be there; the class can appear a frame
			// after the ID changes.
			Assert.True(Player.RunUntil(() => Scenes.GetSceneID() == (int)scene && UnityEngine.Object.FindObjectOfType<T>() != null, 120));
			return UnityEngine.Object.FindObjectOfType<T>();
		}

		/// <summary>The playbacks on CSoundManager's channel objects (VOICE0.. under its "Sound").</summary>
		static List<CriAtomExPlayback> Playing(string channel)
		{
			// The channel objects sit under the child named Sound, so their names are matched by
			// prefix and all their playbacks are gathered.
			return CSoundManager.Instance.transform.Find("Sound").Cast<Transform>().Where(t => t.name.StartsWith(channel)).SelectMany(t => t.GetComponent<CriAtomSource>().playbacks).ToList();
		}

		static CSetting OpenSetting()
		{
			CSetting setting = Open<CSetting>(CSceneList.eSCENE.eSETTING);
			// The screen takes input only once its progress reaches eMAIN.
			Assert.True(Player.RunUntil(() => Field<object>(setting, "m_Progress").ToString() == "eMAIN", 300));
			return setting;
		}

		[Fact]
		public void SettingsAreSavedOnThePhoneAndTheServerAndHoldAfterARestart()
		{
			PlayerState p = Ready();
			CSetting setting = OpenSetting();

			setting.m_Volume.m_VoiceBar.value = 0.5f;
			// Reading the bars plays a voice sample at the new volume, so a cue from the
			// downloaded voice sheet must be playing.
			setting.m_Volume.GetNow();
			Assert.Contains(Playing("VOICE"), v => v.cueSheet.EndsWith("Sound/External/Voice/voice_chara_001") && v.cueId == 40 && v.GetStatus() == CriAtomExPlayback.Status.Playing);
			setting.m_Volume.m_MusicBar.value = 0.3f;
			setting.m_Volume.m_SeBar.value = 0.2f;
			setting.m_Volume.GetNow();
			setting.m_LivePart.OnButtonClick(Named("JudgeSE"));
			setting.m_LivePart.OnButtonClick(Named("Effect"));
			// Turning event notices off is sent to the server on leaving, which leaves the
			// player's push flag at 0.
			setting.m_Notice.OffButtonClick(Named("Event"));
			setting.TouchBackButton(null);
			Assert.True(Player.RunUntil(() => Scenes.GetSceneID() == (int)CSceneList.eSCENE.eMENU, 300));
			Assert.Equal(0, p.m_PushFlag);
			Assert.Empty(Player.Exceptions);

			Restart();
			StartToHome();
			setting = OpenSetting();
			// Bar values are compared to four decimal places, since they come back from saved
			// data.
			Assert.Equal(0.3f, setting.m_Volume.m_MusicBar.value, 4);
			Assert.Equal(0.5f, setting.m_Volume.m_VoiceBar.value, 4);
			Assert.Equal(0.2f, setting.m_Volume.m_SeBar.value, 4);
			// The off sprites show that the toggles were restored from saved data after the
			// restart.
			Assert.Equal("set_judge_se_off", setting.m_LivePart.m_JudgeSe.normalSprite);
			Assert.Equal("set_effect_off", setting.m_LivePart.m_Effect.normalSprite);
			Assert.Equal("tex_06menu_setbtn_OFF_01", setting.m_Notice.m_EventOffButton.normalSprite);
			Assert.Equal(0, p.m_PushFlag);
			Assert.Empty(Player.Exceptions);
		}

		[Fact]
		public void TheVoiceDownloadFromTheSettingsEndsWithItsMessageAndBackLeavesTheScreen()
		{
			Ready();
			CSetting setting = OpenSetting();
			setting.m_Athor.OnButtonClick(Named("VoiceDL"));
			Assert.True(Player.RunUntil(() => setting.m_Popup.IsDisp() && setting.m_Popup.IsEndAnimation(), 300));
			setting.m_Popup.OnClickYes();
			// Up to 1200 frames for the voice download to finish and its completion message to
			// show.
			Assert.True(Player.RunUntil(() => setting.m_Popup.IsDisp() && setting.m_Popup.m_Message.text == "音声データのダウンロードが完了しました。", 1200));
			setting.m_Popup.OnClickOK();
			Assert.True(Player.RunUntil(() => Field<object>(setting, "m_Progress").ToString() == "eMAIN", 300));
			setting.TouchBackButton(null);
			Assert.True(Player.RunUntil(() => Scenes.GetSceneID() == (int)CSceneList.eSCENE.eMENU, 300));
			Assert.Empty(Player.Exceptions);
		}

		/// <summary>The data change screen, its password button and yes on the question.</summary>
		static CDataChange AskForAPassword()
		{
			CDataChange screen = Open<CDataChange>(CSceneList.eSCENE.eDATA_CHANGE);
			// m_CtrlStop blocks input while it is active, so the menu is clicked only once it is
			// gone.
			Assert.True(Player.RunUntil(() => !screen.m_CtrlStop.activeSelf, 300));
			screen.OnClickMenu(Named("Pass"));
			Assert.True(Player.RunUntil(() => screen.m_Popup.IsDisp() && screen.m_Popup.IsEndAnimation(), 300));
			Assert.Equal("データ引き継ぎ用のパスワードを発行します。\nよろしいですか？", screen.m_Popup.m_Message.text);
			screen.m_Popup.OnClickYes();
			return screen;
		}

		[Fact]
		public void DataChangeShowsAndCopiesANewTakeOverPasswordWhichATakeOverRemoves()
		{
			PlayerState p = Ready();
			CDataChange screen = AskForAPassword();
			Assert.True(Player.RunUntil(() => !string.IsNullOrEmpty(screen.m_UserPass.text), 300));
			Assert.Equal(p.m_TransitionPassword, screen.m_UserPass.text);
			Assert.Equal(p.m_Id, screen.m_UserID.text);
			DateTime end = p.m_TransitionExpire;
			// The warning shows the server's expiry date as year, month and day.
			Assert.Contains(end.Year + "年" + end.Month + "月" + end.Day + "日", screen.m_PasswardWarning.text);
			screen.OnClickPasswordCopy();
			Assert.Equal("ID：" + p.m_Id + "  パスワード：" + p.m_TransitionPassword, ClipboardObject.Text);

			// A new phone takes the player over with them; the title then removes the password.
			string pass = p.m_TransitionPassword;
			// A new data directory gives the next start no saved data, as a different phone would
			// have.
			Environment.SetEnvironmentVariable("GAME_DATA_DIR", Path.Combine(m_DataDir, "new"));
			Restart();
			CTitle title = TitleLoginTests.StartTitle();
			TitleLoginTests.TakeOver(title, p.m_Id, pass);
			CPopup done = Field<CPopup>(title, "m_Popup");
			Assert.True(Player.RunUntil(() => done.IsDisp() && done.IsEndAnimation(), 600));
			done.OnClickOK();
			// The server clears the password once the take-over has used it.
			Assert.True(Player.RunUntil(() => p.m_TransitionPassword == string.Empty, 600));
			Assert.Empty(Player.Exceptions);
		}

		[Fact]
		public void APasswordRefusedInTheMonthAfterATakeOverShowsTheServersMessageAndTheMenuAgain()
		{
			PlayerState p = Ready();
			// Taken over 29 days ago, so the server refuses a new password.
			p.m_TakenOver = Server.Now.AddDays(-29);
			CDataChange screen = AskForAPassword();
			CPopup error = CNetworkErrorManager.Instance.m_Popup;
			Assert.True(Player.RunUntil(() => error.IsDisp() && error.IsEndAnimation(), 300));
			Assert.Equal("データ移行後30日間は、新たなパスワードを発行できません。", error.m_Message.text);
			error.OnClickOK();

			// After the error the screen returns to its menu, with no password panel and no
			// password issued.
			Assert.True(Player.RunUntil(() => screen.m_Main.IsDisp() && !screen.m_CtrlStop.activeSelf, 300));
			Assert.False(screen.m_Pass.IsDisp());
			Assert.True(string.IsNullOrEmpty(screen.m_UserPass.text));
			Assert.Equal(string.Empty, p.m_TransitionPassword);
			Assert.Empty(Player.Exceptions);
		}

		[Fact]
		public void HelpChangesPageByCategorySupportMailsThePlayersDataAndThePrivacyTermsAndCreditPagesLoad()
		{
			PlayerState p = Ready();
			CHelp help = Open<CHelp>(CSceneList.eSCENE.eHELP);
			// The help screen takes a click only in its main step with both animations finished.
			Func<bool> helpReady = () => Field<int>(help, "m_iMainProg") == 3 && !Field<bool>(help, "m_bMainAnimationFlag") && !Field<bool>(help, "m_bHelpAnimationFlag");	// ePROG_MAIN, still
			Assert.True(Player.RunUntil(helpReady, 300));
			string pages = "file:///" + Path.Combine(m_DataDir, "ExternalFile/Html/help/");
			WebViewObject web = help.m_WebView.GetComponent<WebViewObject>();

			help.OnClickMenu(Named("SSD"));
			Assert.True(Player.RunUntil(() => web.Visible, 120));
			Assert.Equal(pages + "help3/help.html", web.Url);
			help.TouchBackButton(null);
			// Back hides the page at once, before the menu settles again.
			Assert.False(web.Visible);
			Assert.True(Player.RunUntil(helpReady, 300));
			help.OnClickMenu(Named("Tutorial"));
			Assert.True(Player.RunUntil(() => web.Visible, 120));
			Assert.Equal(pages + "help4/help.html", web.Url);
			// The page URL points at a file the download really saved.
			Assert.True(File.Exists(web.Url.Substring("file:///".Length)));

			CSupportMain support = Open<CSupportMain>(CSceneList.eSCENE.eSUPPORT);
			Player.RunFrames(60);
			Field<CSupport>(support, "m_Main").OnClickContact();
			Player.RunFrames(30);
			Field<CSupportContact>(support, "m_Contact").OnClickMail();
			Player.RunFrames(1);
			// The mailto link is URL-encoded with + for spaces, so both are undone before the body
			// is read.
			string mail = Uri.UnescapeDataString(Application.OpenedURLs.Single().Replace("+", " "));
			Assert.StartsWith("mailto:", mail);
			Assert.Contains("ユーザー名:ひかり\nユーザーID:" + p.m_Id, mail);
			Assert.Contains("システム情報:" + SystemInfo.deviceModel, mail);

			Field<CSupport>(support, "m_Main").OnClickContact();
			Player.RunFrames(30);
			Field<CSupportContact>(support, "m_Contact").OnClickPrivacy();
			WebViewObject privacy = Field<CWebView>(support, "m_PrivacyWebview").GetComponent<WebViewObject>();
			Assert.True(Player.RunUntil(() => privacy.Visible, 300));
			Assert.Equal(CAppSetting.CommonServerUrl + "html/privacy.html", privacy.Url);

			CMenu menu = Open<CMenu>(CSceneList.eSCENE.eMENU);
			Assert.True(Player.RunUntil(() => Field<int>(menu, "m_iMainProg") == 3, 300));	// ePROG_MAIN
			menu.OnItemClick(Named("Agreement"));
			WebViewObject terms = menu.m_AgreementWebview.GetComponent<WebViewObject>();
			Assert.True(Player.RunUntil(() => terms.Visible, 300));
			Assert.Equal(CAppSetting.CommonServerUrl + "html/agreement.html", terms.Url);
			// Back is tapped each frame until the menu reports its main view, since a tap during
			// an animation may be lost.
			Assert.True(Player.RunUntil(() => { menu.TouchBackButton(null); return Field<bool>(menu, "m_bMain"); }, 300));
			Assert.True(Player.RunUntil(() => Field<int>(menu, "m_iMainProg") == 3, 300));
			menu.OnItemClick(Named("Credit"));
			WebViewObject credit = menu.m_CreditWebview.GetComponent<WebViewObject>();
			Assert.True(Player.RunUntil(() => credit.Visible, 300));
			Assert.Equal(CAppSetting.CommonServerUrl + "html/credit.html", credit.Url);
			Assert.Empty(Player.Exceptions);
		}

		[Fact]
		public void ANewPlayersFirstVisitToManageRunsItsTutorialOnceAndTheServerRecordsIt()
		{
			PlayerState p = Ready();
			// Tutorial 4 is not yet recorded, so Manage must show it.
			Assert.DoesNotContain(4, p.m_Tutorials);
			Open<CManageMain>(CSceneList.eSCENE.eMANAGE);
			CTutorialMain tutorial = CTutorialMain.Instance;
			UILabel page = Field<UILabel>(tutorial, "m_NowPage");
			Assert.True(Player.RunUntil(() => page.text == "1", 300));
			Assert.Equal("アイテム", Field<UILabel>(tutorial, "m_Title").text);
			Assert.Equal("2", Field<UILabel>(tutorial, "m_MaxPage").text);
			Assert.Equal("tutorial_manage_01", Field<UISprite>(tutorial, "m_MainTexture").spriteName);
			Assert.True(Player.RunUntil(() => Field<object>(tutorial, "m_State").ToString() == "eACTIVE", 300));

			tutorial.OnNextClick();
			Assert.Equal("2", page.text);
			Assert.Equal("tutorial_manage_02", Field<UISprite>(tutorial, "m_MainTexture").spriteName);
			tutorial.OnCancelClick();
			Assert.True(Player.RunUntil(() => tutorial.IsEnd(), 300));
			// Cancelling on the last page still records the tutorial on the server.
			Assert.Contains(4, p.m_Tutorials);

			Scenes.SetApplySameSceneOnce(true);
			CManageMain again = Open<CManageMain>(CSceneList.eSCENE.eMANAGE);
			Assert.True(Player.RunUntil(() => Field<int>(again, "m_State") == 5, 300));	// eMAIN
			// On the second visit the page label keeps its old value, so the tutorial was not
			// shown again.
			Assert.Equal("2", page.text);
			Assert.Empty(Player.Exceptions);
		}

		[Fact]
		public void AScreenWithoutATutorialStepGoesOnAtOnceAndAOnePageStepHidesItsPageButtons()
		{
			PlayerState p = Ready();
			Open<CHelp>(CSceneList.eSCENE.eHELP);
			CTutorialMain tutorial = CTutorialMain.Instance;
			int asked = p.m_Sequence;

			// A scene with no tutorial step ends at once. It makes no server call, so the sequence
			// is unchanged, and it leaves the control mask off.
			tutorial.TutorialStart((int)CSceneList.eSCENE.eCOSTUME);	// as CCostume starts it
			Assert.True(Player.RunUntil(() => tutorial.IsEnd(), 60));
			Assert.Equal(asked, p.m_Sequence);
			Assert.False(CMonoSingleton<CControlMask>.Instance.GetActive());

			tutorial.TutorialStart((int)CSceneList.eSCENE.eMUSIC_SELECT);
			Assert.True(Player.RunUntil(() => Field<object>(tutorial, "m_State").ToString() == "eACTIVE", 300));
			Assert.Equal("楽曲選択", Field<UILabel>(tutorial, "m_Title").text);
			// With only one page, both page buttons are hidden.
			Assert.False(Field<GameObject>(tutorial, "m_PrevButton").activeSelf);
			Assert.False(Field<GameObject>(tutorial, "m_NextButton").activeSelf);
			Assert.Empty(Player.Exceptions);
		}

		[Fact]
		public void TheStartRegistersForPushAndSendsTheIdOnce()
		{
			PlayerState p = Ready();	// the after-title scene registered and went on to Home
			Player.RunFrames(120);

			Assert.Equal(Prime31.GoogleCloudMessaging.RegistrationId, p.m_RemotePushId);
			// The ID is sent exactly once, even with 120 more frames run after Home.
			Assert.Equal(1, p.m_RemotePushIdSent);
		}
	}
}
