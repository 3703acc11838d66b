/*
 * Drives the title scene from app start through first registration, later logins, session renewal,
 * account take-over and an error retry, all against GameServer. CTitle's private progress fields
 * are read by reflection and compared with constants copied from CTitle.eMAIN_PROGRESS, so waits
 * stop at the exact step where a button can be used. SavedPlayer writes user data and calls
 * Restart, so the next StartTitle starts from that saved install. Setting GAME_DATA_DIR around
 * Restart models another phone. Tests then check that the server's PlayerState, the client's login
 * parameters and the saved CUserParameter agree.
 */
using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class TitleLoginTests : GameTest
	{
		internal static T Field<T>(object o, string name)
		{
			// Looks the field up by exact name on the runtime type, public or not. A wrong name
			// makes GetField return null and GetValue throw, a wrong T fails the cast, and private
			// fields declared in a base class are not found.
			return (T)o.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(o);
		}

		// CTitle.eMAIN_PROGRESS
		const int kTapWait = 2, kNameInput = 6, kTerms = 7, kTakeOver = 8;

		/// <summary>
		/// m_iMainProgress is read as an int and compared with kTapWait, kNameInput, kTerms and
		/// kTakeOver; if those values stop matching the enum, the waits time out.
		/// </summary>
		static int Progress(CTitle title) { return Field<int>(title, "m_iMainProgress"); }

		/// <summary>The app started as a phone starts it, run until the title waits for a tap.</summary>
		internal static CTitle StartTitle()
		{
			Player.StartApp();
			// The title is looked up anew on each check because it may not exist yet; the wait
			// ends only once its progress is kTapWait.
			Assert.True(Player.RunUntil(() => UnityEngine.Object.FindObjectOfType<CTitle>() != null && Progress(UnityEngine.Object.FindObjectOfType<CTitle>()) == kTapWait, 600));
			return UnityEngine.Object.FindObjectOfType<CTitle>();
		}

		/// <summary>
		/// A new GameObject carrying only a name, passed to title handlers that take the pressed
		/// button's object.
		/// </summary>
		static GameObject Named(string name) { return new GameObject(name); }

		/// <summary>The player taps the title: the first tap skips the logo's intro, the second starts.</summary>
		static void TapTitle(CTitle title)
		{
			title.OnScreenClick();
			Player.RunFrames(1);
			title.OnScreenClick();
			Player.RunFrames(1);
		}

		/// <summary>Types text on the keyboard that is shown and presses done.</summary>
		static void Type(string text)
		{
			// The test fails unless a keyboard is open. Two frames on either side of setting text
			// and done let the input code see the keyboard and then read the result.
			Assert.NotNull(TouchScreenKeyboard.shown);
			Player.RunFrames(2);
			TouchScreenKeyboard.shown.text = text;
			TouchScreenKeyboard.shown.done = true;
			Player.RunFrames(2);
		}

		/// <summary>A first start up to the name confirmed: tap, terms accepted, a name entered and confirmed.</summary>
		internal static CTitle FirstStart(string name)
		{
			CTitle title = StartTitle();
			TapTitle(title);
			// The terms step must be reached and its window's animation ended, then two more
			// frames pass before Yes is pressed.
			Assert.True(Player.RunUntil(() => Progress(title) == kTerms && Field<CWindowBase>(title, "m_TermsCheckWin").IsEndAnimation(), 300));
			Player.RunFrames(2);
			title.OnTermsButton(Named("Yes"));
			CPlayerNameInput input = Field<GameObject>(title, "m_NameInputObj").GetComponent<CPlayerNameInput>();
			// The name input can be tapped only at the name step with sub-progress 2.
			Assert.True(Player.RunUntil(() => Progress(title) == kNameInput && Field<int>(title, "m_iSubProgress") == 2, 600));
			input.OnNameInputClick();
			Type(name);
			Assert.Equal(name, input.m_InputLabel.text);
			input.OnInputWinButtonClick();
			// The confirmation popup must be shown and done animating before Yes counts.
			Assert.True(Player.RunUntil(() => input.m_Popup.IsDisp() && input.m_Popup.IsEndAnimation(), 300));
			input.m_Popup.OnClickYes();
			return title;
		}

		[Fact]
		public void TheStartShowsTheVersionAndWaitsForATap()
		{
			CTitle title = StartTitle();
			Player.RunFrames(30);

			Assert.Equal("Ver. 1.0.0", Field<UILabel>(title, "m_VersionLabel").text);
			// The start leaves three .enc files in m_DataDir.
			Assert.Equal(3, Directory.GetFiles(m_DataDir, "*.enc").Length);
			Assert.Equal(kTapWait, Progress(title));
			Assert.Empty(Player.Exceptions);
		}

		[Fact]
		public void AFirstStartMakesAPlayerAndSavesItsIdAndPassword()
		{
			CTitle title = FirstStart("ひかり");
			Assert.True(Player.RunUntil(() => CSceneManager.Instance.GetSceneID() == (int)CSceneList.eSCENE.eRESOURCE_DOWNLOAD, 900));

			// The new player is found on the server as "100000001", with the entered name and a
			// session.
			GameServer.PlayerState p = GameServer.Server.Find("100000001");
			Assert.Equal("ひかり", p.m_Status.name);
			Assert.NotNull(p.m_SessionId);
			Assert.Empty(Player.Exceptions);
			// Restart followed by Load reads the user data back from storage, so the id and
			// password checks cover what was written, not only memory.
			Restart();
			CSaveDataManager.Instance.Load<CUserParameter>(CSaveDataManager.eDATA_TYPE.eUSER_DATA);
			CUserParameter user = CSaveDataManager.Instance.GetData<CUserParameter>(CSaveDataManager.eDATA_TYPE.eUSER_DATA);
			Assert.Equal("100000001", user.playerID);
			Assert.Equal(p.m_Password, user.password);
		}

		/// <summary>A player on the server whose ID and password this install saved at an earlier start.</summary>
		GameServer.PlayerState SavedPlayer(string name)
		{
			GameServer.PlayerState p = GameServer.Server.AddPlayer(name);
			CSaveDataManager.Instance.CreateData();
			CUserParameter user = CSaveDataManager.Instance.GetData<CUserParameter>(CSaveDataManager.eDATA_TYPE.eUSER_DATA);
			user.playerID = p.m_Id;
			user.password = p.m_Password;
			// firstFlag is set to 1 along with the id and password before saving.
			user.firstFlag = 1;
			CSaveDataManager.Instance.Save(CSaveDataManager.eDATA_TYPE.eUSER_DATA);
			Restart();
			return p;
		}

		static CLoginParam Login { get { return CParamManager.Instance.m_LoginParam; } }

		[Fact]
		public void ALaterStartLogsInAndAnExpiredSessionLogsInAgain()
		{
			GameServer.PlayerState p = SavedPlayer("しずく");
			CTitle title = StartTitle();
			// The ID label shows "ID:" followed by the comma-converted player id.
			Assert.Equal("ID:" + Login.GetPlayerIDToCommaConv(), Field<UILabel>(title, "m_IDLabel").text);
			TapTitle(title);
			Assert.True(Player.RunUntil(() => CSceneManager.Instance.GetSceneID() == (int)CSceneList.eSCENE.eAFTER_TITLE, 900));
			Assert.Equal(p.m_SessionId, Login.SessionCode);
			// The OS and model the client sent at login are recorded on the server player.
			Assert.Equal(new[] { "5.0", "Stand-in Phone" }, new[] { p.m_OS, p.m_Model });
			// (this install holds no downloads, so the next scene cannot load its tables: only the login is checked for exceptions)
			Assert.Empty(Player.Exceptions);

			// The server's session no longer matches the client's. The status request still ends
			// with 10000 and loads the name, and the server session is new and copied into Login,
			// so the client logged in again and resent.
			p.m_SessionId = "expired";
			CGetNowPlayerStatusAllRequest status = new CGetNowPlayerStatusAllRequest();
			CNetworkManager.Instance.Request(status);
			Assert.True(Player.RunUntil(() => status.IsRequestEnd(), 60));

			Assert.Equal(10000, status.GetStatusCode());
			Assert.Equal("しずく", CParamManager.Instance.m_PlayerParam.GetPlayerParam().name);
			Assert.NotEqual("expired", p.m_SessionId);
			Assert.Equal(p.m_SessionId, Login.SessionCode);
		}

		/// <summary>Sends a request through the network manager as a scene does and runs until it ends.</summary>
		internal static T Send<T>(T request) where T : CRequestBase
		{
			CNetworkManager.Instance.Request(request);
			Assert.True(Player.RunUntil(() => request.IsRequestEnd(), 120));
			return request;
		}

		/// <summary>On another phone, the player logs in and has a take-over password made.</summary>
		string TakeOverPassword(GameServer.PlayerState p)
		{
			// The network manager is enabled and given a frame, and the login is made directly
			// from the login parameters. Both requests must end with 10000.
			CNetworkManager.Instance.enabled = true;
			Player.RunFrames(1);
			Login.PlayerID = p.m_Id;
			Login.Password = p.m_Password;
			Assert.Equal(10000, Send(new CExistingUserLoginRequest()).GetStatusCode());
			Assert.Equal(10000, Send(new CCreateTransitionPasswordRequest()).GetStatusCode());
			string pass = Login.GetTransitionPassword().transition_password;
			// GAME_DATA_DIR points at the "other" subfolder only while Restart runs and is set
			// back afterwards, so the next start uses the test's own data directory.
			Environment.SetEnvironmentVariable("GAME_DATA_DIR", Path.Combine(m_DataDir, "other"));
			Restart();
			Environment.SetEnvironmentVariable("GAME_DATA_DIR", m_DataDir);
			return pass;
		}

		/// <summary>The take-over button on the title, the terms if they come first, then ID and password typed and OK.</summary>
		internal static void TakeOver(CTitle title, string id, string pass)
		{
			title.OnDataTakeOverClick();
			Player.RunFrames(2);
			// The terms come first only when progress is kTerms after the button, as on a fresh
			// install.
			if (Progress(title) == kTerms)
			{
				Assert.True(Player.RunUntil(() => Field<CWindowBase>(title, "m_TermsCheckWin").IsEndAnimation(), 300));
				Player.RunFrames(2);
				title.OnTermsButton(Named("Yes"));
			}
			// Input is typed only at the take-over step with sub-progress 2: the id into its field
			// first, then the password.
			Assert.True(Player.RunUntil(() => Progress(title) == kTakeOver && Field<int>(title, "m_iSubProgress") == 2, 600));
			CDataTakeOver window = Field<CDataTakeOver>(title, "m_DataTakeOver");
			window.OnIDInputClick();
			Type(id);
			window.OnPassInputClick();
			Type(pass);
			title.OnDataTakeOverButtonClick(Named("OK"));
		}

		[Fact]
		public void AFreshInstallTakesAPlayerOverWithItsTakeOverPassword()
		{
			GameServer.PlayerState p = GameServer.Server.AddPlayer("しずく");
			string pass = TakeOverPassword(p);

			CTitle title = StartTitle();
			TakeOver(title, p.m_Id, pass);
			CPopup popup = Field<CPopup>(title, "m_Popup");
			Assert.True(Player.RunUntil(() => popup.IsDisp() && popup.IsEndAnimation(), 600));
			Assert.Equal("引継ぎが完了しました！\nアプリを再起動します。", popup.m_Message.text);
			popup.OnClickOK();
			// After OK the title returns to waiting for a tap, now logged in as the taken-over
			// player.
			Assert.True(Player.RunUntil(() => Progress(title) == kTapWait, 600));

			Assert.Equal("ID:" + Login.GetPlayerIDToCommaConv(), Field<UILabel>(title, "m_IDLabel").text);
			Assert.Equal(p.m_SessionId, Login.SessionCode);
			// The server clears the take-over password once it is used, and the saved user data
			// now holds that player's id and password.
			Assert.Equal(string.Empty, p.m_TransitionPassword);
			CUserParameter user = CSaveDataManager.Instance.GetData<CUserParameter>(CSaveDataManager.eDATA_TYPE.eUSER_DATA);
			Assert.Equal(p.m_Id, user.playerID);
			Assert.Equal(p.m_Password, user.password);
			Assert.Empty(Player.Exceptions);
		}

		[Fact]
		public void AWrongTakeOverPasswordShowsTheErrorAndKeepsTheOldData()
		{
			GameServer.PlayerState other = GameServer.Server.AddPlayer("しずく");
			string pass = TakeOverPassword(other);
			GameServer.PlayerState mine = SavedPlayer("ひかり");

			CTitle title = StartTitle();
			// The other player's id with a wrong password; the error comes from
			// CNetworkErrorManager's popup, not the title's.
			TakeOver(title, other.m_Id, "wrongpas");
			CPopup error = CNetworkErrorManager.Instance.m_Popup;
			Assert.True(Player.RunUntil(() => error.IsDisp() && error.IsEndAnimation(), 600));
			Assert.Equal("IDまたはパスワードが正しくありません。", error.m_Message.text);
			error.OnClickOK();
			Assert.True(Player.RunUntil(() => Progress(title) == kTapWait, 600));

			// After OK the client still holds its own player. The other player's take-over
			// password stays set, and after Restart the saved password is still its own.
			Assert.Equal(mine.m_Id, Login.PlayerID);
			Assert.Equal("ID:" + Login.GetPlayerIDToCommaConv(), Field<UILabel>(title, "m_IDLabel").text);
			Assert.Equal(pass, other.m_TransitionPassword);
			Restart();
			CSaveDataManager.Instance.Load<CUserParameter>(CSaveDataManager.eDATA_TYPE.eUSER_DATA);
			Assert.Equal(mine.m_Password, CSaveDataManager.Instance.GetData<CUserParameter>(CSaveDataManager.eDATA_TYPE.eUSER_DATA).password);
		}

		[Fact]
		public void AnErrorCodeShowsTheErrorPopupAndARetrySendsTheRequestAgain()
		{
			GameServer.PlayerState p = SavedPlayer("しずく");
			string password = p.m_Password;
			// The saved password no longer matches the server's, so the login after the tap fails.
			p.m_Password = "changed";
			CTitle title = StartTitle();
			TapTitle(title);
			CPopup error = CNetworkErrorManager.Instance.m_Popup;
			Assert.True(Player.RunUntil(() => error.IsDisp() && error.IsEndAnimation(), 600));
			Assert.Equal("ログインできませんでした。", error.m_Message.text);
			// The error popup offers Yes; once the server password is restored, Yes resends the
			// login and the title reaches the after-title scene.
			Assert.True(error.m_YesButton.activeSelf);

			p.m_Password = password;
			error.OnClickYes();
			Assert.True(Player.RunUntil(() => CSceneManager.Instance.GetSceneID() == (int)CSceneList.eSCENE.eAFTER_TITLE, 900));
			Assert.Equal(p.m_SessionId, Login.SessionCode);
			Assert.Empty(Player.Exceptions);
		}
	}
}
