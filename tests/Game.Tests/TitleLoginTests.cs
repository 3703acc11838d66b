using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class TitleLoginTests : GameTest
	{
		static T Field<T>(object o, string name)
		{
			return (T)o.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(o);
		}

		static int Progress(CTitle title) { return Field<int>(title, "m_iMainProgress"); }

		/// <summary>The app started as a phone starts it, run until the title waits for a tap.</summary>
		static CTitle StartTitle()
		{
			Player.StartApp();
			Assert.True(Player.RunUntil(() => Object.FindObjectOfType<CTitle>() != null && Progress(Object.FindObjectOfType<CTitle>()) == 2, 600));
			return Object.FindObjectOfType<CTitle>();
		}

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
			Assert.NotNull(TouchScreenKeyboard.shown);
			Player.RunFrames(2);
			TouchScreenKeyboard.shown.text = text;
			TouchScreenKeyboard.shown.done = true;
			Player.RunFrames(2);
		}

		/// <summary>A first start up to the next scene: tap, terms accepted, a name entered and confirmed.</summary>
		static CTitle FirstStart(string name)
		{
			CTitle title = StartTitle();
			TapTitle(title);
			Assert.True(Player.RunUntil(() => Progress(title) == 7 && Field<CWindowBase>(title, "m_TermsCheckWin").IsPlayingAnimation(), 300));
			Player.RunFrames(2);
			title.OnTermsButton(Named("Yes"));
			CPlayerNameInput input = Field<GameObject>(title, "m_NameInputObj").GetComponent<CPlayerNameInput>();
			Assert.True(Player.RunUntil(() => Progress(title) == 6 && Field<int>(title, "m_iSubProgress") == 2, 600));
			input.OnNameInputClick();
			Type(name);
			Assert.Equal(name, input.m_InputLabel.text);
			input.OnInputWinButtonClick();
			Assert.True(Player.RunUntil(() => input.m_Popup.IsDisp() && input.m_Popup.IsPlayingAnimation(), 300));
			input.m_Popup.OnClickYes();
			return title;
		}

		[Fact]
		public void TheStartShowsTheVersionAndWaitsForATap()
		{
			CTitle title = StartTitle();
			Player.RunFrames(30);

			Assert.Equal("Ver. 1.0.0", Field<UILabel>(title, "m_VersionLabel").text);
			Assert.Equal(3, Directory.GetFiles(m_DataDir, "*.enc").Length);
			Assert.Equal(2, Progress(title));
			Assert.Empty(Player.Exceptions);
		}
	
		[Fact]
		public void AFirstStartMakesAPlayerAndSavesItsIdAndPassword()
		{
			CTitle title = FirstStart("ひかり");
			Assert.True(Player.RunUntil(() => CSceneManager.Instance.GetSceneID() == (int)CSceneList.eSCENE.eRESOURCE_DOWNLOAD, 900));

			GameServer.PlayerState p = GameServer.Server.Find("100000001");
			Assert.Equal("ひかり", p.m_Status.name);
			Assert.NotNull(p.m_SessionId);
			Restart();
			CSaveDataManager.Instance.Load<CUserParameter>(CSaveDataManager.eDATA_TYPE.eUSER_DATA);
			CUserParameter user = CSaveDataManager.Instance.GetData<CUserParameter>(CSaveDataManager.eDATA_TYPE.eUSER_DATA);
			Assert.Equal("100000001", user.playerID);
			Assert.Equal(p.m_Password, user.password);
		}
	}
}
