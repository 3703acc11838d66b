/*
 * Exercises CSceneManager's scene changes: a change sent while another runs, reloading the same
 * scene, faded changes, moves between screens, and screens started on their own through
 * Player.Main. StartScene runs until the change flag clears, then lets the new scene start. Its
 * result comes from FindObjectOfType and may be null.
 */
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class ScreenTests : GameTest
	{
		static CSceneManager Scenes { get { return CMonoSingleton<CSceneManager>.Instance; } }

		/// <summary>Changes to a scene through the scene manager and runs until its class has started.</summary>
		static T StartScene<T>(CSceneList.eSCENE a_Scene, int a_iFrames = 120) where T : MonoBehaviour
		{
			Scenes.ChangeScene((int)a_Scene);
			// The change must finish within 10 frames; a_iFrames then gives the scene time to set
			// itself up.
			Assert.True(Player.RunUntil(() => !Scenes.GetChangeSceneFlag(), 10));
			Player.RunFrames(a_iFrames);
			return Object.FindObjectOfType<T>();
		}

		[Fact]
		public void FaqOnSupportChangesToHelpOpenOnTheQuestionPage()
		{
			CSupportMain support = StartScene<CSupportMain>(CSceneList.eSCENE.eSUPPORT);
			CCommonMenu menu = CMonoSingleton<CCommonMenu>.Instance;

			support.GetComponentInChildren<CSupport>().OnClickFAQ();
			Assert.True(Player.RunUntil(() => Object.FindObjectOfType<CHelp>() != null, 300));
			Player.RunFrames(2);

			Assert.Null(Object.FindObjectOfType<CSupportMain>());
			Assert.Null(GameObject.Find("Support"));
			// the common menu went with Support: Help holds its own
			Assert.False(menu);
			Assert.Equal("Help", CMonoSingleton<CCommonMenu>.Instance.transform.root.name);
			// The scene manager itself lives on across the change.
			Assert.Same(Scenes, Object.FindObjectOfType<CSceneManager>());
			Assert.Equal((int)CSceneList.eSCENE.eHELP, Scenes.GetSceneID());
			Assert.Equal("help/help2/help.html", Object.FindObjectOfType<CHelp>().m_WebView.m_url);
			Assert.Empty(Player.Exceptions);
		}

		[Fact]
		public void VoiceDownloadPopupTakesYesThenNo()
		{
			COptionParam option = CMonoSingleton<CParamManager>.Instance.m_OptionParam;
			foreach (CPopup.ePOPUP_BUTTON_RET button in new[] { CPopup.ePOPUP_BUTTON_RET.BUTTON_RET_OK, CPopup.ePOPUP_BUTTON_RET.BUTTON_RET_NO })
			{
				// Without this the second pass would ask for the scene already showing and nothing
				// would load.
				Scenes.SetApplySameSceneOnce(true);
				CPopup popup = StartScene<CResourceDownloadScene>(CSceneList.eSCENE.eRESOURCE_DOWNLOAD, 0).GetComponentInChildren<CPopup>();
				Assert.True(Player.RunUntil(() => popup.IsDisp() && popup.IsEndAnimation(), 300));
				Assert.StartsWith("アイドルたちの音声データを", popup.m_Message.text);

				if (button == CPopup.ePOPUP_BUTTON_RET.BUTTON_RET_OK) popup.OnClickYes(); else popup.OnClickNo();
				Assert.Equal(button, popup.GetPushButton());
				Assert.True(Player.RunUntil(() => !popup.IsDisp() && popup.IsEndAnimation(), 300));
				// Only yes turns automatic voice download on; no leaves it off.
				Assert.Equal(button == CPopup.ePOPUP_BUTTON_RET.BUTTON_RET_OK, option.AutoVoiceDownload);
			}
			Assert.Empty(Player.Exceptions);
		}

		[Fact]
		public void ASecondChangeWhileOneRunsIsIgnored()
		{
			Scenes.ChangeScene((int)CSceneList.eSCENE.eMENU);
			// Sent before the first change has run, so it is dropped.
			Scenes.ChangeScene((int)CSceneList.eSCENE.eHELP);
			Player.RunFrames(5);

			Assert.NotNull(Object.FindObjectOfType<CMenu>());
			Assert.Null(Object.FindObjectOfType<CHelp>());
			Assert.Equal((int)CSceneList.eSCENE.eMENU, Scenes.GetSceneID());
		}

		[Fact]
		public void TheSameSceneReloadsOnlyOnceAfterSetApplySameSceneOnce()
		{
			CMenu menu = StartScene<CMenu>(CSceneList.eSCENE.eMENU, 0);
			Scenes.ChangeScene((int)CSceneList.eSCENE.eMENU);
			// Asking for the scene already showing sets no change at all.
			Assert.False(Scenes.GetChangeSceneFlag());

			Scenes.SetApplySameSceneOnce(true);
			CMenu again = StartScene<CMenu>(CSceneList.eSCENE.eMENU, 0);
			Assert.NotSame(menu, again);

			// The one-time permission was used up by the reload above, so a repeat is ignored
			// again and the same menu stays.
			Scenes.ChangeScene((int)CSceneList.eSCENE.eMENU);
			Assert.False(Scenes.GetChangeSceneFlag());
			Player.RunFrames(3);
			Assert.Same(again, Object.FindObjectOfType<CMenu>());
		}

		[Fact]
		public void AFadedChangeLoadsOnlyOnceTheScreenIsCovered()
		{
			StartScene<CMenu>(CSceneList.eSCENE.eMENU, 0);
			// A faded change: twenty frames in, the screen is still fading and the old menu is
			// still there. The new scene loads only after that.
			Scenes.ChangeScene((int)CSceneList.eSCENE.eHELP, null, true, 0.5f);
			Player.RunFrames(20);

			Assert.True(CMonoSingleton<CFadeManager>.Instance.IsFade());
			Assert.NotNull(Object.FindObjectOfType<CMenu>());
			Assert.True(Player.RunUntil(() => Object.FindObjectOfType<CHelp>() != null, 30));
			Assert.False(CMonoSingleton<CFadeManager>.Instance.IsFade());
			Assert.Null(Object.FindObjectOfType<CMenu>());
		}

		[Theory]
		[InlineData("CHelp", CSceneList.eSCENE.eHELP)]
		[InlineData("CSupportMain", CSceneList.eSCENE.eSUPPORT)]
		[InlineData("CMenu", CSceneList.eSCENE.eMENU)]
		public void AScreenStartedOnItsOwnRunsAsItsScene(string a_sName, CSceneList.eSCENE a_Scene)
		{
			// Runs the named screen for 300 frames as the app's entry point; 0 is the expected
			// exit code.
			Assert.Equal(0, Player.Main(new[] { a_sName, "--frames", "300" }));
			Assert.Equal((int)a_Scene, Scenes.GetSceneID());
		}
	}
}
