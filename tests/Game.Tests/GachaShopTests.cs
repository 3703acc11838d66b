using System;
using System.Linq;
using GameServer;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>The gacha (list, wait, draw, production), the shop's items, closets and stamina, and star crystals through the billing stand-in.</summary>
	public class GachaShopTests : GameTest
	{
		PlayerState m_Player;

		/// <summary>What the title and home leave: a player logged in with idol 1 (her first wears), the downloads done, the resident tables,
		/// the player's status, idols and wears from the server.</summary>
		void LoggedIn(int stones, int freeStones = 0)
		{
			m_Player = Server.AddPlayer("テスト");
			m_Player.m_SessionId = "session";
			m_Player.m_Status.stone_num = stones;
			m_Player.m_Status.free_stone_num = freeStones;
			CharacterService.AddCharacter(m_Player, 1);
			CParamManager.Instance.m_LoginParam.PlayerID = m_Player.m_Id;
			CParamManager.Instance.m_LoginParam.SessionCode = "session";
			// 各シーンが持つメインカメラ (背景の回転オブジェクトが付く)
			GameObject camera = new GameObject("Main Camera");
			camera.tag = "MainCamera";
			camera.AddComponent<Camera>();
			UnityEngine.Object.DontDestroyOnLoad(camera);
			CDownloadManager.Instance.DownloadResourceListAndResource(CDownloadManager.eDownload_Mode.eDM_NORMAL);
			Player.RunFrames(2);
			Assert.True(Player.RunUntil(() => CDownloadManager.Instance.IsEnd(), 3000));
			CSoundManager.Instance.enabled = true;
			CTableManager tables = CTableManager.Instance;
			Player.RunFrames(1);
			tables.LoadRequestResident();
			Assert.True(Player.RunUntil(() => !CTableManager.Instance.isLoad(), 300));
			Send(new CGetNowPlayerStatusAllRequest(), new CAsGetMyCharacterRequest(), new CAsGetWearListRequest());
		}

		static void Send(params CRequestBase[] requests)
		{
			foreach (CRequestBase r in requests) CNetworkManager.Instance.Request(r);
			Player.RunFrames(10);
		}

		static T Field<T>(object owner, string name) { return TitleLoginTests.Field<T>(owner, name); }

		static T Scene<T>(int sceneId, CSceneBase.CCreateSceneParameter param = null) where T : UnityEngine.Object
		{
			CSceneManager.Instance.ChangeScene(sceneId, param);
			Assert.True(Player.RunUntil(() => UnityEngine.Object.FindObjectOfType<T>() != null, 120));
			return UnityEngine.Object.FindObjectOfType<T>();
		}

		/// <summary>A finger lifted from the screen for one frame.</summary>
		static void Tap()
		{
			Input.SetTouches(new Touch { phase = TouchPhase.Ended });
			Player.RunFrames(1);
			Input.SetTouches();
		}

		static CGachaList[] Banners(CGachaMain main) { return Field<GameObject>(main, "m_Grid").GetComponentsInChildren<CGachaList>(); }

		/// <summary>The gacha scene up to the draw screen of its first gacha, idle.</summary>
		CGachaWait OpenFirstGacha()
		{
			CGachaMain list = Scene<CGachaMain>((int)CSceneList.eSCENE.eGACHA);
			Assert.True(Player.RunUntil(() => Banners(list).Length > 0, 300));
			Banners(list)[0].OnBannerClick(new GameObject("Start"));
			CGachaWait wait = null;
			Assert.True(Player.RunUntil(() => (wait = UnityEngine.Object.FindObjectOfType<CGachaWait>()) != null && wait.m_iState == CGachaWait.eSTATE.eSCRIPT, 600));
			return wait;
		}

		/// <summary>The draw screen tapped: its confirmation popup, open.</summary>
		static CPopup Confirm(CGachaWait wait)
		{
			wait.OnClickScreenCollision();
			CPopup popup = Field<CPopup>(wait, "m_Popup");
			Assert.True(Player.RunUntil(() => popup.IsDisp() && popup.IsPlayingAnimation(), 60));
			return popup;
		}

		[Fact]
		public void TheGachaListShowsTheRunningGachasAndADrawSpendsStonesAndGivesTheWear()
		{
			LoggedIn(12);
			CGachaWait wait = OpenFirstGacha();
			Assert.Equal(new[] { 1, 2 }, CParamManager.Instance.m_GachaParam.m_GachaListArray.Select(g => g.mst_gacha_id));
			Assert.Equal("12", Field<UILabel>(wait, "m_StarNumLabel").text);

			CPopup popup = Confirm(wait);
			Assert.Equal("スタークリスタルを5個消費して\nガチャを1回まわします。\nよろしいですか？\n\n所持スタークリスタル：12個", popup.m_Message.text);
			popup.OnClickYes();
			Assert.True(Player.RunUntil(() => UnityEngine.Object.FindObjectOfType<CGachaProduction>() != null, 600));
			CGachaProduction production = UnityEngine.Object.FindObjectOfType<CGachaProduction>();
			// 当たりを見せたら、1回目のタップでサムネイル、2回目で終わって引いたガチャの画面に戻る
			Assert.True(Player.RunUntil(() => Field<int>(production, "m_iActState") == 103, 3000));
			Tap();
			Assert.True(Player.RunUntil(() => Field<int>(production, "m_iActState") == 104, 10));
			Tap();
			Assert.True(Player.RunUntil(() => (wait = UnityEngine.Object.FindObjectOfType<CGachaWait>()) != null && wait.m_iState == CGachaWait.eSTATE.eSCRIPT, 600));

			CAsWear drawn = m_Player.m_Wears.Last();
			Assert.Equal(7, m_Player.m_Status.stone_num);
			Assert.Equal("0", drawn.usr_character_id);
			Assert.Equal(drawn.mst_wear_id, CParamManager.Instance.m_GachaParam.m_EjectWear.mst_wear_id);
			Assert.Equal(drawn.mst_wear_id, CParamManager.Instance.m_CostumeParam.GetCostumeParameter(drawn.usr_wear_id).mst_wear_id);
			Assert.Equal("7", Field<UILabel>(wait, "m_StarNumLabel").text);
			Assert.Equal(1, Field<int>(wait, "m_GachaMstID"));
			Assert.Empty(Player.Exceptions);
		}
	}
}
