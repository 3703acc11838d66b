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
			Assert.True(Player.RunUntil(() => Object.FindObjectOfType<T>() != null, 10));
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
			Assert.Same(menu, CMonoSingleton<CCommonMenu>.Instance);
			Assert.Same(Scenes, Object.FindObjectOfType<CSceneManager>());
			Assert.Equal((int)CSceneList.eSCENE.eHELP, Scenes.GetSceneID());
			Assert.Equal("help/help2/help.html", Object.FindObjectOfType<CHelp>().m_WebView.m_url);
			Assert.Empty(Player.Exceptions);
		}
	}
}
