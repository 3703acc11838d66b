/*
 * Tests the gacha and the shop through their real scenes, and also by sending single requests
 * straight to the server. Every test starts with LoggedIn, which creates the server player in
 * m_Player and loads her status, idols and wears into the client. Later checks compare m_Player
 * with CParamManager. The UI tests poll with Player.RunUntil and helpers such as Dialog, Idle and
 * Answer. These helpers rely on the shop's progress value and its m_CtrlStop blocker, so a tap
 * only counts once the shop is idle. The request tests set CGachaParam's selection fields by hand,
 * send one request, and then check the status code and what changed on the server.
 */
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
		/// <summary>
		/// The server player for the current test, set by LoggedIn; the tests change its fields
		/// directly to set up each case.
		/// </summary>
		PlayerState m_Player;

		/// <summary>What the title and home leave: a player logged in with idol 1 (her first wears), the downloads done, the resident tables,
		/// the player's status, idols and wears from the server.</summary>
		void LoggedIn(int stones)
		{
			// The session ID is fixed so that the client's requests match this player.
			m_Player = Server.AddPlayer("テスト");
			m_Player.m_SessionId = "session";
			m_Player.m_Status.stone_num = stones;
			CharacterService.AddCharacter(m_Player, 1);
			LiveTests.SessionDownloadsAndTables(m_Player);
			// Loads the status, the idols and the wears into the client, because the scenes read
			// them from CParamManager rather than asking the server.
			Send(new CGetNowPlayerStatusAllRequest(), new CAsGetMyCharacterRequest(), new CAsGetWearListRequest());
		}

		static void Send(params CRequestBase[] requests) { LiveTests.Send(requests); }

		static T Field<T>(object owner, string name) { return TitleLoginTests.Field<T>(owner, name); }

		/// <summary>
		/// Switches scenes and gives the new one 120 frames to create its main object.
		/// </summary>
		static T Scene<T>(int sceneId, CSceneBase.CCreateSceneParameter param = null) where T : UnityEngine.Object
		{
			CSceneManager.Instance.ChangeScene(sceneId, param);
			Assert.True(Player.RunUntil(() => UnityEngine.Object.FindObjectOfType<T>() != null, 120));
			return UnityEngine.Object.FindObjectOfType<T>();
		}

		/// <summary>A finger lifted from the screen for one frame.</summary>
		internal static void Tap()
		{
			// The touch lasts exactly one frame and is then cleared, so no later frame sees the
			// finger lifted again.
			Input.SetTouches(new Touch { phase = TouchPhase.Ended });
			Player.RunFrames(1);
			Input.SetTouches();
		}

		/// <summary>The draw's production: once it shows the wear drawn, a first tap shows its thumbnail and a second ends it; the draw screen is back.</summary>
		internal static CGachaWait PlayProduction()
		{
			// Act state 103 is waited for up to 3000 frames, because the production plays before
			// it accepts a tap. After the first tap it must reach 104 within 10 frames.
			Assert.True(Player.RunUntil(() => UnityEngine.Object.FindObjectOfType<CGachaProduction>() != null, 600));
			CGachaProduction production = UnityEngine.Object.FindObjectOfType<CGachaProduction>();
			Assert.True(Player.RunUntil(() => Field<int>(production, "m_iActState") == 103, 3000));
			Tap();
			Assert.True(Player.RunUntil(() => Field<int>(production, "m_iActState") == 104, 10));
			Tap();
			CGachaWait wait = null;
			// The wait object is stored inside the condition, so the instance that met eSCRIPT is
			// the one returned.
			Assert.True(Player.RunUntil(() => (wait = UnityEngine.Object.FindObjectOfType<CGachaWait>()) != null && wait.m_iState == CGachaWait.eSTATE.eSCRIPT, 600));
			return wait;
		}

		/// <summary>
		/// The banners come in the grid's child order, so index 0 is the first gacha listed.
		/// </summary>
		internal static CGachaList[] Banners(CGachaMain main) { return Field<GameObject>(main, "m_Grid").GetComponentsInChildren<CGachaList>(); }

		/// <summary>The gacha scene with its banners made.</summary>
		static CGachaMain OpenGacha()
		{
			CGachaMain list = Scene<CGachaMain>((int)CSceneList.eSCENE.eGACHA);
			Assert.True(Player.RunUntil(() => Banners(list).Length > 0, 300));
			return list;
		}

		/// <summary>The first banner tapped: its draw screen, idle.</summary>
		internal static CGachaWait OpenFirstGacha(CGachaMain list)
		{
			// A new GameObject named Start is passed as the object the banner was clicked from.
			Banners(list)[0].OnBannerClick(new GameObject("Start"));
			CGachaWait wait = null;
			Assert.True(Player.RunUntil(() => (wait = UnityEngine.Object.FindObjectOfType<CGachaWait>()) != null && wait.m_iState == CGachaWait.eSTATE.eSCRIPT, 600));
			return wait;
		}

		/// <summary>The draw screen tapped: its confirmation popup, open.</summary>
		internal static CPopup Confirm(CGachaWait wait)
		{
			wait.OnClickScreenCollision();
			CPopup popup = Field<CPopup>(wait, "m_Popup");
			// The popup's buttons are pressed only after it is shown and its animation has ended.
			Assert.True(Player.RunUntil(() => popup.IsDisp() && popup.IsEndAnimation(), 60));
			return popup;
		}

		[Fact]
		public void TheGachaListShowsTheRunningGachasAndADrawSpendsStonesAndGivesTheWear()
		{
			// Twelve crystals and a five-crystal draw: the label shows 12 before the draw and 7
			// after it, on both the server and the screen.
			LoggedIn(12);
			CGachaMain list = OpenGacha();
			Assert.Equal(new[] { 1, 2 }, Banners(list).Select(b => b.m_MstGachaId));
			Assert.Equal(new[] { "tex_24gbanner_01", "tex_24gbanner_02" }, Banners(list).Select(b => b.GetComponent<UISprite>().spriteName));
			Assert.Equal("衣装ガチャ", CParamManager.Instance.m_GachaParam.GetGachaInfo(1).name);
			CGachaWait wait = OpenFirstGacha(list);
			Assert.Equal("12", Field<UILabel>(wait, "m_StarNumLabel").text);

			CPopup popup = Confirm(wait);
			Assert.Equal("スタークリスタルを5個消費して\nガチャを1回まわします。\nよろしいですか？\n\n所持スタークリスタル：12個", popup.m_Message.text);
			popup.OnClickYes();
			// 当たりを見せたら、1回目のタップでサムネイル、2回目で終わって引いたガチャの画面に戻る
			wait = PlayProduction();

			// A drawn wear goes to the shared closet, which holds usr_character_id "0", and the
			// client's costume list gets the same wear ID.
			CAsWear drawn = m_Player.m_Wears.Last();
			Assert.Equal(7, m_Player.m_Status.stone_num);
			Assert.Equal("0", drawn.usr_character_id);
			Assert.Equal(drawn.mst_wear_id, CParamManager.Instance.m_GachaParam.m_EjectWear.mst_wear_id);
			Assert.Equal(drawn.mst_wear_id, CParamManager.Instance.m_CostumeParam.GetCostumeParameter(drawn.usr_wear_id).mst_wear_id);
			Assert.Equal("7", Field<UILabel>(wait, "m_StarNumLabel").text);
			Assert.Equal(1, Field<int>(wait, "m_GachaMstID"));
			Assert.Empty(Player.Exceptions);
		}

		[Fact]
		public void TheAccessoryGachaDrawsAndPlaysItsProductionBackToItsDrawScreen()
		{
			// Three crystals are enough for the second gacha, and the draw leaves 0.
			LoggedIn(3);
			Banners(OpenGacha())[1].OnBannerClick(new GameObject("Start"));
			CGachaWait wait = null;
			Assert.True(Player.RunUntil(() => (wait = UnityEngine.Object.FindObjectOfType<CGachaWait>()) != null && wait.m_iState == CGachaWait.eSTATE.eSCRIPT, 600));
			Confirm(wait).OnClickYes();
			wait = PlayProduction();
			Assert.Equal(2, Field<int>(wait, "m_GachaMstID"));
			Assert.Equal(0, m_Player.m_Status.stone_num);
			Assert.Empty(Player.Exceptions);
		}

		/// <summary>
		/// m_Progress is a boxed enum, so Convert.ToInt32 turns it into its number for comparison
		/// with the constants below.
		/// </summary>
		static int ShopProgress(CShop shop) { return Convert.ToInt32(Field<object>(shop, "m_Progress")); }

		// CShop.ePROG
		const int kShopMain = 4, kShopPopup = 6;

		CShop OpenShop()
		{
			CShop shop = Scene<CShop>((int)CSceneList.eSCENE.eSHOP);
			// Idle means the main progress step with the input blocker m_CtrlStop turned off;
			// before that, taps would be ignored.
			Assert.True(Player.RunUntil(() => ShopProgress(shop) == kShopMain && !shop.m_CtrlStop.activeSelf, 600));
			return shop;
		}

		/// <summary>Waits for the shop's dialog and gives its text.</summary>
		static string Dialog(CShop shop)
		{
			// A dialog is read only once the shop is in its popup step, the window's animation has
			// ended and the blocker is off.
			Assert.True(Player.RunUntil(() => ShopProgress(shop) == kShopPopup && shop.m_PopupWindow.IsEndAnimation() && !shop.m_CtrlStop.activeSelf, 300));
			return shop.m_PopupWindow.m_Message.text;
		}

		/// <summary>Presses Yes or No on the shop's dialog.</summary>
		static void Answer(CShop shop, bool yes)
		{
			if (yes) shop.m_PopupWindow.OnClickYes();
			else shop.m_PopupWindow.OnClickNo();
			// One frame lets the shop act on the answer before the next Dialog or Idle check.
			Player.RunFrames(1);
		}

		[Fact]
		public void ShopItemsClosetsAndStaminaChangeThePlayer()
		{
			LoggedIn(10);
			// One drink and three stamina are set on the server and then sent again, so the client
			// starts from these values.
			m_Player.m_Status.drink_num = 1;
			m_Player.m_Characters[0].stamina = 3;
			Send(new CGetNowPlayerStatusAllRequest(), new CAsGetMyCharacterRequest());
			CShop shop = OpenShop();
			// This status object is kept from before the purchases; the later checks expect this
			// same object to show the new drink count and closet size.
			CAsGetNowPlayerStatusAll status = CParamManager.Instance.m_PlayerParam.GetPlayerParam();

			// スタミナドリンクの店で1本買う
			shop.MainToExtraBuy(new GameObject("0"));
			Assert.True(Player.RunUntil(() => ShopProgress(shop) == kShopMain && !shop.m_CtrlStop.activeSelf, 300));
			shop.ExtraBuySelect(new GameObject("0"));
			Assert.StartsWith("スタークリスタルを5個消費して\nスタミナドリンク×1\nを購入します。", Dialog(shop));
			Answer(shop, true);
			Assert.Equal("スタミナドリンク×1の購入が完了しました！", Dialog(shop));
			shop.m_PopupWindow.OnClickOK();
			// Ten crystals minus five for the drink leaves 5, and the drink count goes from 1 to
			// 2.
			Assert.Equal(2, m_Player.m_Status.drink_num);
			Assert.Equal(5, m_Player.m_Status.stone_num);
			Assert.Equal(2, status.drink_num);
			Assert.Equal(5, CParamManager.Instance.m_PlayerParam.GetAllStarStoneNum());
			Assert.True(Player.RunUntil(() => ShopProgress(shop) == kShopMain && !shop.m_CtrlStop.activeSelf, 300));
			shop.TouchBackButton(CBackButtonView.Instance);
			// After the back button, 30 frames let the page close before the next shop action.
			Player.RunFrames(30);

			// 共用衣装棚を5枠
			shop.CommonShelfIn();
			Assert.StartsWith("スタークリスタルを1個消費して\n共用衣装棚を5枠拡張します。", Dialog(shop));
			Answer(shop, true);
			Assert.Equal("共用衣装棚の拡張が完了しました！", Dialog(shop));
			shop.m_PopupWindow.OnClickOK();
			// The shared closet goes from 5 to 10 slots for one crystal, so the crystals drop to
			// 4.
			Assert.Equal(10, m_Player.m_Status.max_common_closet);
			Assert.Equal(10, status.max_common_closet);

			// アイドルの衣装棚を10枠
			Assert.True(Player.RunUntil(() => ShopProgress(shop) == kShopMain && !shop.m_CtrlStop.activeSelf, 300));
			shop.IdleShelfIn();
			Assert.StartsWith("スタークリスタルを1個消費して\nアイドル用衣装棚(星乃ひかり)を10枠拡張します。", Dialog(shop));
			Answer(shop, true);
			Assert.Equal("アイドル用衣装棚(星乃ひかり)の拡張が\n完了しました！", Dialog(shop));
			shop.m_PopupWindow.OnClickOK();
			Assert.Equal(15, m_Player.m_Characters[0].max_closet);
			Assert.Equal(15, CParamManager.Instance.m_IdolParam.GetSelectIdolParam().max_closet);

			// ドリンクでゲンキ！を全回復
			Assert.True(Player.RunUntil(() => ShopProgress(shop) == kShopMain && !shop.m_CtrlStop.activeSelf, 300));
			shop.GenkiDrinkUseIn();
			// The drink option uses a drink, not crystals: stamina goes back to its maximum,
			// drinks go from 2 to 1, and the crystals stay at 3.
			shop.GetnkiDrinkUseDrink();
			Assert.StartsWith("モアエナジー！を1個消費して\n星乃ひかりのゲンキ！を全回復します。", Dialog(shop));
			Answer(shop, true);
			Assert.Equal("ゲンキ！いっぱいです！", Dialog(shop));
			CAsGetMyCharacter idol = m_Player.m_Characters[0];
			Assert.Equal(idol.max_stamina, idol.stamina);
			Assert.Equal(1, m_Player.m_Status.drink_num);
			Assert.Equal(idol.max_stamina, CParamManager.Instance.m_IdolParam.GetSelectIdolParam().stamina);
			Assert.Equal(1, CParamManager.Instance.m_PlayerParam.GetPlayerParam().drink_num);
			Assert.Equal(3, m_Player.m_Status.stone_num);
			Assert.Empty(Player.Exceptions);
		}

		[Fact]
		public void ADrawWithTooFewStonesShowsTheShortageOffersTheShopAndSpendsNothing()
		{
			// Three crystals are fewer than the five a draw costs, so the confirmation becomes a
			// shortage prompt whose Yes opens the shop.
			LoggedIn(3);
			CGachaWait wait = OpenFirstGacha(OpenGacha());
			CPopup popup = Confirm(wait);
			Assert.Equal("スタークリスタルが足りません。\n購入しますか？", popup.m_Message.text);
			popup.OnClickYes();
			Assert.True(Player.RunUntil(() => UnityEngine.Object.FindObjectOfType<CShop>() != null, 300));

			// サーバーも足りない石では引かせない
			CGachaParam gacha = CParamManager.Instance.m_GachaParam;
			// Selecting gacha 1 paid with crystals, as the UI would, lets the server check the
			// shortage on its own.
			gacha.m_SelectGachaId = 1;
			gacha.m_SelectUseType = 1;
			CGacharuRequest draw = new CGacharuRequest();
			Send(draw);
			Assert.Equal(StatusCodes.kStatusGemShortage, draw.GetStatusCode());
			Assert.Equal(3, m_Player.m_Status.stone_num);
			// A refused draw spends nothing and puts no wear in the shared closet.
			Assert.DoesNotContain(m_Player.m_Wears, w => w.usr_character_id == PlayerState.kCommonCloset);
		}

		[Fact]
		public void ATicketDrawSpendsTheGachasTicketNotStonesAndTooFewTicketsAreRefused()
		{
			LoggedIn(10);
			m_Player.m_Status.wear_ticket_num = 1;
			Send(new CGetGachaListRequest());
			// The gacha list tells the client the wear ticket count: one ticket with ID 4.
			CAsGachaTicket ticket = CParamManager.Instance.m_GachaParam.GetGachaInfo(1).gacha_ticket_list.Single();
			Assert.Equal(4, ticket.usr_ticket_id);
			Assert.Equal("衣装チケット", ticket.name);
			Assert.Equal(1, ticket.ticket_num);

			CGachaParam gacha = CParamManager.Instance.m_GachaParam;
			gacha.m_SelectGachaId = 1;
			// Use type 0 pays with the selected ticket, so the crystals stay at 10 while the
			// ticket count drops to 0 on the server and in the client's gacha info.
			gacha.m_SelectUseType = 0;
			gacha.m_SelectUseTicketID = 4;
			CGacharuRequest draw = new CGacharuRequest();
			Send(draw);
			Assert.Equal(10000, draw.GetStatusCode());
			Assert.Equal(0, m_Player.m_Status.wear_ticket_num);
			Assert.Equal(10, m_Player.m_Status.stone_num);
			Assert.Equal(0, gacha.GetGachaTicketInfo(1, 4).ticket_num);
			Assert.Single(m_Player.m_Wears, w => w.usr_character_id == PlayerState.kCommonCloset);

			// The same request sent again with no tickets left is refused, and the shared closet
			// still holds one wear.
			Send(draw);
			Assert.Equal(StatusCodes.kStatusMaterialErrorCode, draw.GetStatusCode());
			Assert.Single(m_Player.m_Wears, w => w.usr_character_id == PlayerState.kCommonCloset);

			// ほかのガチャのチケットでは引けない
			gacha.m_SelectGachaId = 2;
			m_Player.m_Status.wear_ticket_num = 1;
			Send(draw);
			Assert.Equal(StatusCodes.kStatusConsistencyError, draw.GetStatusCode());
			Assert.Equal(1, m_Player.m_Status.wear_ticket_num);
		}

		[Fact]
		public void DrawsFollowTheLineupsRatesAndAFullClosetSendsTheWearToThePresentBox()
		{
			const int kDraws = 1000;
			// Five crystals for each of 1000 draws, so the crystals run out exactly on the last
			// draw, as checked after the loop.
			LoggedIn(5 * kDraws);
			Send(new CGetGachaListRequest());
			CGachaParam gacha = CParamManager.Instance.m_GachaParam;
			gacha.m_SelectGachaId = 1;
			gacha.m_SelectUseType = 1;
			CGacharuRequest draw = new CGacharuRequest();
			var drawn = new System.Collections.Generic.List<CAsGachaEject>();
			for (int i = 0; i < kDraws; i++)
			{
				// Each draw waits up to 30 frames for its reply before the drawn wear is recorded.
				CNetworkManager.Instance.Request(draw);
				Assert.True(Player.RunUntil(() => draw.IsRequestEnd(), 30));
				drawn.Add(gacha.m_EjectWear);
			}

			// 衣装ガチャ: 101 と 102 が 40、104 が 15、103 が 5
			Func<int, double> share = id => drawn.Count(d => d.mst_wear_id == id) / (double)kDraws;
			// The ranges allow for chance around the rates in the comment above: 40% is checked as
			// 35–45%, 15% as 11–19% and 5% as 2–8%.
			Assert.InRange(share(101), 0.35, 0.45);
			Assert.InRange(share(102), 0.35, 0.45);
			Assert.InRange(share(104), 0.11, 0.19);
			Assert.InRange(share(103), 0.02, 0.08);
			Assert.Equal(0, m_Player.m_Status.stone_num + m_Player.m_Status.free_stone_num);
			// 共用衣装棚 (5枠) が埋まったら残りはプレゼントボックスへ
			Assert.Equal(PlayerState.kCommonClosetMax, m_Player.ClosetCount(PlayerState.kCommonCloset));
			Assert.Equal(kDraws - PlayerState.kCommonClosetMax, m_Player.m_Presents.Count);
			Assert.All(drawn.Skip(PlayerState.kCommonClosetMax), d => Assert.Equal(1, d.place));
			Assert.Equal(kDraws - PlayerState.kCommonClosetMax, gacha.m_GachaItem.now_present_num);
		}

		/// <summary>Waits for the shop to be idle on its current page.</summary>
		static void Idle(CShop shop) { Assert.True(Player.RunUntil(() => ShopProgress(shop) == kShopMain && !shop.m_CtrlStop.activeSelf, 300)); }

		[Fact]
		public void WithoutStonesOrDrinksEachShopActionRefusesWithItsMessageAndChangesNothing()
		{
			LoggedIn(0);
			// With no crystals and no drinks, the three stamina must still be 3 after every
			// refusal.
			m_Player.m_Characters[0].stamina = 3;
			CShop shop = OpenShop();
			string[] refusals =
			{
				"スタミナドリンク×1の購入に必要なスタークリスタルを\n所持していません。\n\nスタークリスタルを購入しますか？",
				"共有衣装棚の拡張に必要な\nスタークリスタルが不足しています。\n\n共有衣装棚を拡張するには\nスタークリスタルが1個必要です。\n\nスタークリスタルを購入しますか？",
				"アイドル用衣装棚の拡張に必要な\nスタークリスタルが不足しています。\n\nアイドル用衣装棚を拡張するには\nスタークリスタルが1個必要です。\n\nスタークリスタルを購入しますか？",
				"ゲンキ！の回復に必要なモアエナジー！を\n所持していません。",
				"ゲンキ！の回復に必要なスタークリスタルを\n所持していません。\n\nスタークリスタルを購入しますか？",
			};
			// Each tap sequence matches the refusal text at the same index; the drink purchase
			// goes through its list page, so it waits for the shop to be idle before selecting.
			Action[] taps =
			{
				() => { shop.MainToExtraBuy(new GameObject("0")); Idle(shop); shop.ExtraBuySelect(new GameObject("0")); },
				shop.CommonShelfIn,
				shop.IdleShelfIn,
				() => { shop.GenkiDrinkUseIn(); shop.GetnkiDrinkUseDrink(); },
				() => { shop.GenkiDrinkUseIn(); shop.GetnkiDrinkUseStone(); },
			};
			for (int i = 0; i < taps.Length; i++)
			{
				taps[i]();
				Assert.Equal(refusals[i], Dialog(shop));
				// 「いいえ」か、ボタンがひとつなら「OK」
				shop.m_PopupWindow.OnClickNo();
				shop.m_PopupWindow.OnClickOK();
				Idle(shop);
			}
			// Every refusal leaves the drinks, both closet sizes and the stamina at their starting
			// values.
			Assert.Equal(0, m_Player.m_Status.drink_num);
			Assert.Equal(PlayerState.kCommonClosetMax, m_Player.m_Status.max_common_closet);
			Assert.Equal(CharacterService.kClosetMax, m_Player.m_Characters[0].max_closet);
			Assert.Equal(3, m_Player.m_Characters[0].stamina);
			Assert.Empty(Player.Exceptions);
		}

		[Fact]
		public void HealingAnIdolAtFullStaminaIsRefusedAndSpendsNothing()
		{
			// One crystal and one drink, with the idol at the full stamina she was added with, so
			// healing has nothing to restore.
			LoggedIn(1);
			m_Player.m_Status.drink_num = 1;
			CAsHealStaminaRequest heal = new CAsHealStaminaRequest();
			heal.SetCharacterID(m_Player.m_Characters[0].usr_character_id);
			// The request is sent once with SetUseStone(0) and once with SetUseStone(1); both are
			// refused with kStatusStaminaMax.
			foreach (int stone in new[] { 0, 1 })
			{
				heal.SetUseStone(stone);
				Send(heal);
				Assert.Equal(StatusCodes.kStatusStaminaMax, heal.GetStatusCode());
			}
			Assert.Equal(new[] { 1, 1 }, new[] { m_Player.m_Status.drink_num, m_Player.m_Status.stone_num });
		}

		[Fact]
		public void AnItemWithABuyLimitSellsThatManyTimesAndThenRefuses()
		{
			LoggedIn(20);
			CShop shop = OpenShop();
			// 衣装チケット×5 (3回まで、石3個) はメニューから直接買う店
			for (int i = 1; i <= 3; i++)
			{
				shop.MainToExtraBuy(new GameObject("1"));
				Assert.EndsWith("※このアイテムの購入は3回までです。\n　あと" + (4 - i) + "回購入できます。", Dialog(shop));
				Answer(shop, true);
				Assert.Equal("衣装チケット×5の購入が完了しました！", Dialog(shop));
				shop.m_PopupWindow.OnClickOK();
				Idle(shop);
				Assert.Equal(5 * i, m_Player.m_Status.wear_ticket_num);
				Assert.Equal(5 * i, CParamManager.Instance.m_PlayerParam.GetPlayerParam().wear_ticket_num);
				// The menu entry "1" is store item "2", whose buy count the client tracks.
				Assert.Equal(i, CParamManager.Instance.m_ShopParam.GetItemStoreListData("2").item_buy_list[0].buy_num);
			}
			shop.MainToExtraBuy(new GameObject("1"));
			Assert.Equal("衣装チケット×5の購入は3回までです。", Dialog(shop));
			shop.m_PopupWindow.OnClickOK();
			Idle(shop);

			// サーバーも4回目は売らない
			CAsBuyItemRequest buy = new CAsBuyItemRequest();
			buy.SetMstItemStoreID("2");
			Send(buy);
			Assert.Equal(StatusCodes.kStatusLimitedItemBuyed, buy.GetStatusCode());
			Assert.Equal(15, m_Player.m_Status.wear_ticket_num);
			Assert.Equal(11, m_Player.m_Status.stone_num);
			// 上限のない品はいくらでも
			buy.SetMstItemStoreID("1");
			Send(buy);
			Send(buy);
			Assert.Equal(10000, buy.GetStatusCode());
			Assert.Equal(2, m_Player.m_Status.drink_num);
			Assert.Empty(Player.Exceptions);
		}

		/// <summary>A star crystal purchase of this month (or another) in the server's store.</summary>
		void Bought(int price, DateTime date)
		{
			// Every purchase is recorded against store item 1 with the given price and date; only
			// purchases in the month of Server.Now count toward the monthly amount.
			m_Player.m_StonePurchases.Add(new PlayerState.StonePurchase { m_Date = date, m_MstStoneStoreId = 1, m_Price = price });
		}

		/// <summary>The crystal menu opened and an age group chosen (YearType1: under 16, 2: 16-19, 3: 20 and over).</summary>
		static void ChooseAge(CShop shop, string ageGroup)
		{
			shop.MainToStartCrystalBuy();
			// The age popup is answered once it is shown and its animation has ended; the
			// GameObject's name gives the age group.
			Assert.True(Player.RunUntil(() => shop.m_YearCheck.IsDisp() && shop.m_YearCheck.IsEndAnimation(), 60));
			shop.YearCheckSelect(new GameObject(ageGroup));
		}

		/// <summary>
		/// The dialog the crystal menu shows when the device's billing offers nothing to buy, as in
		/// the next test, which never calls StoreSells.
		/// </summary>
		const string kBillingNone = "スタークリスタルの購入を\nご利用いただけません。\n\nデバイスの設定をご確認のうえ\n再度お試しください。";

		[Fact]
		public void TheCrystalMenuAsksTheAgeChecksTheMonthsAmountAndEndsUnpaidThroughTheBilling()
		{
			LoggedIn(10);
			// With one 120-yen purchase this month, the client receives an amount of 120. The menu
			// still ends without a sale, so the crystals and the purchase list stay the same.
			Server.Now = new DateTime(2026, 5, 20, 12, 0, 0);
			Bought(120, new DateTime(2026, 5, 2));
			CShop shop = OpenShop();
			ChooseAge(shop, "YearType2");
			Assert.Equal("16歳～19歳の方は月20,000円までご購入いただけます。", shop.m_YearCheckText2.text);
			Assert.Equal(kBillingNone, Dialog(shop));
			Assert.Equal(120, CParamManager.Instance.m_ShopParam.GetAmoutThisMonthData().amount);
			shop.m_PopupWindow.OnClickOK();
			Idle(shop);
			Assert.Equal(10, m_Player.m_Status.stone_num);
			Assert.Equal(10, CParamManager.Instance.m_PlayerParam.GetAllStarStoneNum());
			Assert.Single(m_Player.m_StonePurchases);
			Assert.Empty(Player.Exceptions);
		}

		/// <summary>A device whose store sells the two packs of mst_stone_store.</summary>
		static void StoreSells()
		{
			// The device's store reports billing as supported and lists two packs: 10 crystals for
			// ¥120 and 50 for ¥480.
			GoogleIAB.TestSetsBillingSupported(true,
				new GoogleSkuInfo { productId = "stone_010", title = "スタークリスタル10個", price = "¥120" },
				new GoogleSkuInfo { productId = "stone_050", title = "スタークリスタル50個", price = "¥480" });
		}

		/// <summary>From the crystal page back to the shop's main page.</summary>
		static void Back(CShop shop)
		{
			// The 30 frames let the crystal page close before the shop is checked for idle.
			shop.TouchBackButton(CBackButtonView.Instance);
			Player.RunFrames(30);
			Idle(shop);
		}

		[Fact]
		public void EachAgeGroupMayBuyUpToItsMonthlyAmount()
		{
			LoggedIn(10);
			Server.Now = new DateTime(2026, 5, 20, 12, 0, 0);
			// Only the 4600-yen purchase is in this month; the 9000-yen one is in the previous
			// month and is not counted.
			Bought(4600, new DateTime(2026, 5, 3));
			Bought(9000, new DateTime(2026, 4, 28));
			StoreSells();
			CShop shop = OpenShop();

			// 16歳未満 (月5,000円): 4,600円 + 120円 は買えるが、+ 480円 は超える
			ChooseAge(shop, "YearType1");
			Idle(shop);
			Assert.Equal(4600, CParamManager.Instance.m_ShopParam.GetAmoutThisMonthData().amount);
			shop.CrystalBuySelect(new GameObject("1"));
			// 4600 + 480 = 5080 is above the 5000 limit, so the pack is refused and the remaining
			// 5000 - 4600 = 400 yen is shown. The 120-yen pack still fits.
			Assert.Equal("スタークリスタルを購入可能な金額を\n超えてしまう為、\nこの商品は購入する事ができません。\n\n今月中にスタークリスタルを購入可能な\n金額は\n　400円です。\n\n※スタークリスタルを購入可能な金額は\n　毎月1日の0時にクリアされます。", Dialog(shop));
			shop.m_PopupWindow.OnClickOK();
			Idle(shop);
			shop.CrystalBuySelect(new GameObject("0"));
			Assert.Equal("スタークリスタルを購入します。\nよろしいですか？\n\nスタークリスタル10個　¥120", Dialog(shop));
			Answer(shop, false);
			Idle(shop);
			Back(shop);

			// 16～19歳 (月20,000円): 480円も買える
			ChooseAge(shop, "YearType2");
			Idle(shop);
			shop.CrystalBuySelect(new GameObject("1"));
			Assert.Equal("スタークリスタルを購入します。\nよろしいですか？\n\nスタークリスタル50個　¥480", Dialog(shop));
			Answer(shop, false);
			Idle(shop);
			Back(shop);

			// 16歳未満で上限に達していたら、クリスタルの一覧も出ない
			Bought(400, new DateTime(2026, 5, 19));
			ChooseAge(shop, "YearType1");
			Assert.Equal("スタークリスタルを購入可能な\n金額の上限に達しています。\n\n※スタークリスタルを購入可能な金額は\n　毎月1日の0時にクリアされます。", Dialog(shop));
			shop.m_PopupWindow.OnClickOK();
			Idle(shop);

			// 20歳以上は上限なし: 今月の金額は問い合わせない
			CParamManager.Instance.m_ShopParam.SetAmoutThisMonthData(new CAsGetAmountThisMonth());
			ChooseAge(shop, "YearType3");
			Idle(shop);
			shop.CrystalBuySelect(new GameObject("1"));
			Assert.StartsWith("スタークリスタルを購入します。", Dialog(shop));
			Assert.Equal(0, CParamManager.Instance.m_ShopParam.GetAmoutThisMonthData().amount);
			Answer(shop, false);
			Assert.Empty(Player.Exceptions);
		}

		[Fact]
		public void AStorePurchaseTheServerCannotVerifyAddsNoStones()
		{
			LoggedIn(10);
			StoreSells();
			CShop shop = OpenShop();
			// The 20-and-over group skips the monthly check, so the first pack, stone_010, goes
			// straight to the store.
			ChooseAge(shop, "YearType3");
			Idle(shop);
			shop.CrystalBuySelect(new GameObject("0"));
			Dialog(shop);
			Answer(shop, true);
			// ストアでは買えたが、サーバーはレシートを確かめられない: 通信エラーとして再送かタイトルへ
			CPopup error = CNetworkErrorManager.Instance.m_Popup;
			Assert.True(Player.RunUntil(() => error.IsDisp() && error.IsEndAnimation(), 300));
			Assert.Equal("購入を確認できませんでした。\nスタークリスタルは付与されていません。", error.m_Message.text);
			// The server rejects the receipt: no crystals are added, no purchase is recorded, and
			// the client still shows 10.
			Assert.Equal(10, m_Player.m_Status.stone_num);
			Assert.Empty(m_Player.m_StonePurchases);
			Assert.Equal(10, CParamManager.Instance.m_PlayerParam.GetAllStarStoneNum());
			// レシートは届けるまで端末に残る (CShopBilling の再送用)
			Assert.Contains("stone_010", CSaveDataManager.Instance.GetData<CUserParameter>(CSaveDataManager.eDATA_TYPE.eUSER_DATA).store_receipt);
			Assert.Empty(Player.Exceptions);
		}
	}
}
