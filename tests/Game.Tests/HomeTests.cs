using System;
using GameServer;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

namespace Game.Tests
{
	public class HomeTests : GameTest
	{
		static readonly DateTime kDay1 = new DateTime(2016, 4, 1, 9, 0, 0);

		static CParamManager Param { get { return CMonoSingleton<CParamManager>.Instance; } }

		static T Field<T>(object o, string name) { return TitleLoginTests.Field<T>(o, name); }

		/// <summary>A player on the server who owns idol 1 and has seen the Home tutorial; the device holds her ID and password
		/// from an earlier start, and resources one version older than the server's.</summary>
		internal static PlayerState ReturningPlayer(string name = "ひかりP", System.DateTime? now = null)
		{
			Server.Now = now ?? kDay1;
			PlayerState p = Server.AddPlayer(name);
			CharacterService.AddCharacter(p, 1);
			p.m_Tutorials.Add(1);
			CSaveDataManager save = CMonoSingleton<CSaveDataManager>.Instance;
			save.Load<CUserParameter>(CSaveDataManager.eDATA_TYPE.eUSER_DATA);
			CUserParameter user = save.GetData<CUserParameter>(CSaveDataManager.eDATA_TYPE.eUSER_DATA);
			user.playerID = p.m_Id;
			user.password = p.m_Password;
			user.firstFlag = 1;
			save.Save(CSaveDataManager.eDATA_TYPE.eUSER_DATA);
			save.Load<CResourceParameter>(CSaveDataManager.eDATA_TYPE.eRESOURCE_DATA);
			save.GetData<CResourceParameter>(CSaveDataManager.eDATA_TYPE.eRESOURCE_DATA).version = 1;
			save.Save(CSaveDataManager.eDATA_TYPE.eRESOURCE_DATA);
			Server.ResourceVersion = 2;
			Player.Reset();
			return p;
		}

		/// <summary>Starts the app and taps the title (a tap skips the logo, the next starts) and OK on the download notice until Home
		/// comes up.</summary>
		internal static CHome StartToHome()
		{
			Player.StartApp();
			Assert.True(Player.RunUntil(() =>
			{
				Object.FindObjectOfType<CTitle>()?.OnScreenClick();
				foreach (CPopup popup in Object.FindObjectsOfType<CPopup>()) popup.OnClickOK();
				return Object.FindObjectOfType<CHome>() != null;
			}, 3000));
			return Object.FindObjectOfType<CHome>();
		}

		/// <summary>The first Home of a start shows the information window: it is closed.</summary>
		internal static void CloseInfo(CHome home)
		{
			Assert.True(Player.RunUntil(() => home.m_InfoWindow.m_bVisible, 600));
			home.m_InfoWindow.OnClickClose();
		}

		/// <summary>The login bonus panel made for this login (a copy of the scene's), or null.</summary>
		internal static CLoginBonusPanel BonusPanel()
		{
			return Array.Find(Object.FindObjectsOfType<CLoginBonusPanel>(), p => p.name.EndsWith("(Clone)"));
		}

		/// <summary>Home reaches its main loop (the first-visit flag is set there).</summary>
		internal static void RunToMain()
		{
			Assert.True(Player.RunUntil(() => Param.m_LocalParam.InfoWinFirst, 1200));
		}

		/// <summary>Closes the information window and the login bonus's dialog, and runs Home to its main loop.</summary>
		static void ThroughBonus(CHome home)
		{
			CloseInfo(home);
			Assert.True(Player.RunUntil(() => BonusPanel() != null && BonusPanel().m_Dialog.m_LabelName.text != "", 600));
			BonusPanel().m_Dialog.Button();
			RunToMain();
		}

		/// <summary>The common menu's button until the scene of T is up (the menu takes a tap once the scene's opening has played).</summary>
		static T TapUntil<T>(string button) where T : MonoBehaviour { return TapUntil<T>(() => Tap(button)); }

		static T TapUntil<T>(Action tap) where T : MonoBehaviour
		{
			TapUntil(tap, () => Object.FindObjectOfType<T>() != null);
			return Object.FindObjectOfType<T>();
		}

		/// <summary>Taps a frame at a time until it has done what it leads to.</summary>
		static void TapUntil(Action tap, Func<bool> done)
		{
			Assert.True(Player.RunUntil(() =>
			{
				if (done()) return true;
				tap();
				return false;
			}, 600));
		}

		/// <summary>The back button the scene holds (it takes a tap once the scene has shown it).</summary>
		static void Back() { CMonoSingleton<CBackButtonView>.Instance.OnClick(); }

		/// <summary>A button (Home, Activity, Manage, Gacha, Shop, Menu) of the common menu that the scene holds.</summary>
		internal static void Tap(string button)
		{
			CCommonMenu menu = CMonoSingleton<CCommonMenu>.Instance;
			menu.OnClick(menu.transform.Find(button).gameObject);
		}

		[Fact]
		public void AfterLoginHomeShowsTheMainIdolHerStatusAndTheInformation()
		{
			ReturningPlayer();
			CHome home = StartToHome();
			CloseInfo(home);

			Assert.Equal((int)CSceneList.eSCENE.eHOME, CMonoSingleton<CSceneManager>.Instance.GetSceneID());
			CCharacter idol = CMonoSingleton<CActorManager>.Instance.GetMainCharacter<CCharacter>();
			Assert.True(idol.m_bCreate && idol.gameObject.activeInHierarchy);
			Assert.Equal(1, Param.m_IdolParam.GetSelectIdolParam().mst_character_id);
			Assert.Equal("ひかりP", CMonoSingleton<CPlayerStatus>.Instance.m_NameLabel.text);
			Assert.Equal("01", CMonoSingleton<CIdoleStatus>.Instance.m_LvLabel.text);
			Assert.Equal("tex_07common_00_01", CMonoSingleton<CIdoleStatus>.Instance.m_ChrName.spriteName);
			Assert.Equal("020", CMonoSingleton<CGenki>.Instance.m_NowNum.text);
			Assert.Equal("020", CMonoSingleton<CGenki>.Instance.m_MaxNum.text);
			// the running information (not the ended one), the newest unread notice and the next target
			Assert.Equal(2, Param.m_NoticeParam.GetInformationMax());
			Assert.Equal("banner_music_002", home.m_Information.m_Banner.spriteName);
			Assert.Equal("利用規約を更新しました\nメニューから確認してね", home.m_NotiTextLabel.text);
			Assert.Equal("2", home.m_NotiNewNumLabel.text);
			Assert.Equal("ライブで\nファンを増やそう", home.NextGoalText.text);
		}

		[Fact]
		public void TheFirstLoginOfADayShowsThatDaysStampAndPresentAndASecondShowsNone()
		{
			PlayerState p = ReturningPlayer();
			CHome home = StartToHome();
			CloseInfo(home);
			Assert.True(Player.RunUntil(() => BonusPanel() != null && BonusPanel().m_Dialog.m_LabelName.text != "", 600));

			CLoginBonusPanel panel = BonusPanel();
			Assert.Equal("ログインボーナス！\nコイン×1000を取得しました。", panel.m_Dialog.m_LabelName.text);
			CLoginBonusStamp today = panel.m_IconRoot[0].GetComponentInChildren<CLoginBonusStamp>();
			Assert.True(today.GetComponentInChildren<Animator>().GetCurrentAnimatorStateInfo(0).IsName("LoginBonusStamp"));
			Assert.Equal(1, p.m_LoginBonusDays[1]);
			Assert.Equal(1000, Assert.Single(p.m_Presents).num);
			panel.m_Dialog.Button();
			RunToMain();

			// later the same day
			Server.Now = kDay1.AddHours(10);
			Restart();
			home = StartToHome();
			CloseInfo(home);
			RunToMain();
			Assert.Null(BonusPanel());
			Assert.Equal(0, Param.m_LoginParam.GetLoginBonusDataMax());
			Assert.Single(p.m_Presents);
		}

		[Fact]
		public void TheMenuButtonOnHomeChangesToTheMenuAndHomeReturns()
		{
			ReturningPlayer();
			CHome home = StartToHome();
			ThroughBonus(home);

			Tap("Menu");
			Assert.True(Player.RunUntil(() => Object.FindObjectOfType<CMenu>() != null, 600));
			Assert.Equal((int)CSceneList.eSCENE.eMENU, CMonoSingleton<CSceneManager>.Instance.GetSceneID());

			home = TapUntil<CHome>("Home");
			Assert.Equal((int)CSceneList.eSCENE.eHOME, CMonoSingleton<CSceneManager>.Instance.GetSceneID());
			// the box now holds the login bonus, so that is the next target
			Assert.True(Player.RunUntil(() => home.NextGoalText.text == "プレゼントを\n受け取ろう", 600));
		}

		[Fact]
		public void TheIdolStatusBarAndTheCommonMenuWorkAgainInEachSceneThatHoldsThem()
		{
			ReturningPlayer().m_Tutorials.UnionWith(new[] { 3, 4 });	// the costume list's and Manage's tutorials seen
			ThroughBonus(StartToHome());

			for (int i = 0; i < 2; i++)
			{
				Assert.True(Player.RunUntil(() => { CMonoSingleton<CIdoleStatus>.Instance.OnIdoleSelectClick(); return Object.FindObjectOfType<CIdolSelect>() != null; }, 600));
				TapUntil<CHome>("Home");
			}
			// Manage turns its menu off as it leaves; the costume list's own menu goes on
			CManageMain manage = TapUntil<CManageMain>("Manage");
			manage.ItemClick(manage.transform.Find("CostumeList").gameObject);
			Assert.True(Player.RunUntil(() => Object.FindObjectOfType<CCostumeListMain>() != null, 600));
			TapUntil<CHome>("Home");
			Assert.Empty(Player.Exceptions);
		}

		[Fact]
		public void TheBannerThePlayerStatusBarAndTheBackButtonLeadOnAndBackInTheScenesThatHoldThem()
		{
			ReturningPlayer().m_Tutorials.Add(2);	// the music select's tutorial seen
			CHome home = StartToHome();
			ThroughBonus(home);

			// the banner's song select; back from the wear set to the song list, then to Activity
			CMusicSelectMain select = TapUntil<CMusicSelectMain>(home.m_Information.OnClickBanner);
			Assert.True(Player.RunUntil(() => Field<int>(select, "m_Step") == 9, 900));
			TapUntil(select.MusicSelectToCostumeSet, () => Field<object>(select, "m_Mode").ToString() == "eCOSTUME_SET");
			TapUntil(Back, () => Field<object>(select, "m_Mode").ToString() == "eMUSIC_SELECT");
			CActivityMain activity = TapUntil<CActivityMain>(Back);

			// the live fes page closes on the back key; an event's top goes back to Activity
			Assert.True(Player.RunUntil(() => Field<int>(activity, "step") == 4, 600));
			activity.MainToLiveFes();
			Player.RunFrames(1);
			Input.SetKey(KeyCode.Escape, true);
			Player.RunFrames(1);
			Input.SetKey(KeyCode.Escape, false);
			Assert.Equal("eMAIN", Field<object>(activity, "mode").ToString());
			activity.MainToLiveFes();
			Player.RunFrames(1);
			// one icon an event, however often the page is opened
			Assert.Equal(CParamManager.Instance.m_EventParam.m_EventList.Count, Object.FindObjectsOfType<CEventIcon>().Length);
			activity.LiveFesToEvent(Object.FindObjectsOfType<CEventIcon>()[0]);
			Assert.True(Player.RunUntil(() => Object.FindObjectOfType<CEventMain>() != null, 600));
			activity = TapUntil<CActivityMain>(Back);

			// the player status bar's Profile, and back to the scene it came from
			Assert.True(Player.RunUntil(() => Field<int>(activity, "step") == 4, 600));
			TapUntil<CProfile>(CMonoSingleton<CPlayerStatus>.Instance.OnProfileClick);
			TapUntil<CActivityMain>(Back);

			// Menu's credit page, back to its main page
			CMenu menu = TapUntil<CMenu>("Menu");
			Assert.True(Player.RunUntil(() => Field<int>(menu, "m_iMainProg") == 3, 300));
			menu.OnItemClick(new GameObject("Credit"));
			Assert.True(Player.RunUntil(() => Field<bool>(menu, "m_bCredit"), 300));
			TapUntil(Back, () => Field<bool>(menu, "m_bMain"));
			Assert.Empty(Player.Exceptions);
		}

		[Fact]
		public void TappingTheNoticeMarksItReadAndGoesToItsScene()
		{
			PlayerState p = ReturningPlayer();
			CHome home = StartToHome();
			ThroughBonus(home);

			home.ButtonClick(new GameObject("Notification"));
			Assert.True(Player.RunUntil(() => Object.FindObjectOfType<CMenu>() != null, 600));
			Assert.Equal(2, p.m_ReadAnnouncementId);

			home = TapUntil<CHome>("Home");
			Assert.True(Player.RunUntil(() => home.m_NotiTextLabel.text == "通知なし", 600));
			Assert.False(home.m_NotiNewNumLabel.enabled);
		}

		[Fact]
		public void TheBonusDayMovesOnOnceADayAndAfterTheSeventhStartsAgain()
		{
			PlayerState p = Server.AddPlayer("ひかりP");
			Player.StartScene("launch");
			CNetworkManager network = CMonoSingleton<CNetworkManager>.Instance;
			Player.RunFrames(1);
			Param.m_LoginParam.PlayerID = p.m_Id;
			Param.m_LoginParam.Password = p.m_Password;
			CExistingUserLoginRequest login = new CExistingUserLoginRequest();
			network.Request(login);
			Assert.True(Player.RunUntil(login.IsRequestEnd, 120));
			CLoginBonusNetwork net = new GameObject("LoginBonus").AddComponent<CLoginBonusNetwork>();

			// a second login on day 1, a day without one between days 2 and 3
			int[] hours = { 0, 10, 24, 72, 96, 120, 144, 168, 192 };
			int[] days = new int[hours.Length];
			for (int i = 0; i < hours.Length; i++)
			{
				Server.Now = kDay1.AddHours(hours[i]);
				net.Request(0);
				Assert.True(Player.RunUntil(() => !net.isRequest(), 120));
				days[i] = Param.m_LoginParam.GetLoginBonusDataMax() == 0 ? 0 : Param.m_LoginParam.GetLoginBonusData(0).login_day;
			}
			Assert.Equal(new[] { 1, 0, 2, 3, 4, 5, 6, 7, 1 }, days);
			// eight days' items and, on the seventh, the complete item
			Assert.Equal(9, p.m_Presents.Count);
			Assert.Equal("ほしぞらイヤリング", p.m_Presents[7].name);
			Assert.Equal("コイン×1000", p.m_Presents[8].name);
		}

		[Fact]
		public void IdolTwoOnHomeGreetsWithHerVoiceAndHerLipsMove()
		{
			PlayerState p = ReturningPlayer();
			p.m_Status.usr_character_id_main = CharacterService.AddCharacter(p, 2).usr_character_id;
			ThroughBonus(StartToHome());
			Assert.Equal(2, Param.m_IdolParam.GetSelectIdolParam().mst_character_id);

			// the greeting as Home opens: her voice 102's cue 4 with her lip pack 2's track 4 (O, A, I, E)
			CCharacter idol = CMonoSingleton<CActorManager>.Instance.GetMainCharacter<CCharacter>();
			SkinnedMeshRenderer face = idol.GetTransform("FACE").GetComponent<SkinnedMeshRenderer>();
			float o = 0f;
			for (int i = 0; i < 20; i++)
			{
				Player.RunFrames(1);
				Assert.True(idol.IsPlayingVoice());
				o = Mathf.Max(o, CharacterTests.Weight(face, CharacterTests.kF_O));
			}
			Assert.Equal(100f, o);
		}

		[Fact]
		public void HomeWithAClassTwoIdolInTheColourTwoDressReachesItsMainLoopAndSheGreets()
		{
			PlayerState p = ReturningPlayer();
			CAsGetMyCharacter chosen = Assert.Single(p.m_Characters);
			chosen.mst_class_id = chosen.open_mst_class_id = 2;	// her second class opened and chosen
			CAsWear dress = WearService.AddWear(p, 103, 2, chosen.usr_character_id);	// challenge 3's dress, worn as tops and bottoms
			p.FindWearSet(1).usr_wear_id_list[1] = p.FindWearSet(1).usr_wear_id_list[2] = dress.usr_wear_id;
			ThroughBonus(StartToHome());

			CCharacter idol = CMonoSingleton<CActorManager>.Instance.GetMainCharacter<CCharacter>();
			Assert.True(idol.GetAnimator().GetCurrentAnimatorStateInfo(0).IsName("HomeGreet"));
			Assert.Empty(Player.Exceptions);
		}

		[Fact]
		public void GoingToTheBackgroundSchedulesTheStaminaFullNoticesAndComingBackCancelsThem()
		{
			PlayerState p = ReturningPlayer();
			CharacterService.AddCharacter(p, 2);
			foreach (CAsGetMyCharacter idol in p.m_Characters) idol.stamina = 10;
			StartToHome();

			Player.ApplicationPause(true);
			Assert.Collection(Prime31.EtceteraAndroid.Scheduled.Values,
				n => Assert.Equal("星乃ひかりはゲンキ！いっぱいです！", n.tickerText),
				n => Assert.Equal("みんなゲンキ！いっぱいです！", n.tickerText));
			Player.ApplicationPause(false);
			Assert.Empty(Prime31.EtceteraAndroid.Scheduled);
		}

		[Fact]
		public void ArrivingHomeTheIdolGreetsAndATapOnHerHeadPlaysTheHeadTapReaction()
		{
			ReturningPlayer();
			CHome home = StartToHome();
			ThroughBonus(home);
			CCharacter idol = CMonoSingleton<CActorManager>.Instance.GetMainCharacter<CCharacter>();
			// the greeting (eSTART): motion 11 with voice 4
			Assert.True(idol.GetAnimator().GetCurrentAnimatorStateInfo(0).IsName("HomeGreet"));
			Assert.Equal(4, idol.GetLip().GetLipID());

			// a finger lifted on her face (the touch is the mouse position on a phone) once the greeting is over: Smile with voice 1
			Transform face = home.m_CollisionModel.transform.Find("core/FACE");
			Input.mousePosition = home.CharaCamera.GetComponent<Camera>().WorldToScreenPoint(face.GetComponent<Collider>().bounds.center);
			Assert.True(Player.RunUntil(() => { GachaShopTests.Tap(); return idol.GetLip().GetLipID() == 1; }, 600));
			Assert.True(idol.GetAnimator().GetCurrentAnimatorStateInfo(0).IsName("Smile"));
			Assert.Empty(Player.Exceptions);
		}
	}
}
