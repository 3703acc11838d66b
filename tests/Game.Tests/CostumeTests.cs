/*
 * Tests of the idol and costume screens and requests, run against the in-process GameServer. LogIn
 * creates a server player and copies its credentials into the client's login parameters. It then
 * runs the downloads and the resident table load, and sends the status, character and wear-list
 * requests that fill CParamManager. Scene tests then start a screen with StartScene, call its
 * button handlers and wait with Player.RunUntil on private progress fields read through Field.
 * Request tests send a request built by a helper and compare its status code. Both kinds check the
 * server's PlayerState against the client's CParamManager copies and the labels shown.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// Each test builds its own player from an empty idol list, so no state is carried from one
	/// test to the next through this class.
	/// </summary>
	public class CostumeTests : GameTest
	{
		/// <summary>
		/// The same number serves as the server's item key in m_Items and as the GameObject name of
		/// the ticket in the item list grid, which UseIdolTicket finds with ToString.
		/// </summary>
		const int kIdolTicket = 8;	// CDefine.eITEM_LIST_ID.eIDOL_TICKET

		/// <summary>
		/// Forwards to TitleLoginTests.Field with the member name as a string; the tests use it to
		/// reach non-public state such as m_iMainProgress and m_PopupWindow.
		/// </summary>
		static T Field<T>(object o, string name) { return TitleLoginTests.Field<T>(o, name); }

		/// <summary>A player on the server with the idols given, logged in, with the downloads in place and the player's status loaded.</summary>
		static GameServer.PlayerState LogIn(params int[] idols)
		{
			// The player exists only on the server until the requests at the end of LogIn copy its
			// status, characters and wears into the client.
			GameServer.PlayerState p = GameServer.Server.AddPlayer("ゆめ");
			// This session id must match the SessionCode set on the client below, or the client's
			// requests would not go out as this player.
			p.m_SessionId = "session";
			// Idols are added before any request is sent, so CAsGetMyCharacterRequest already
			// returns them; an empty list, as in the idol-join test, leaves the player with no
			// idol.
			foreach (int idol in idols) GameServer.CharacterService.AddCharacter(p, idol);
			// The 1000 coins are the baseline the tests count from: a sale of one wear ends at
			// 1100, a synthesis costing 200 at 800.
			p.m_Status.coin_num = 1000;
			p.m_Tutorials.UnionWith(Enumerable.Range(1, 10));	// 説明は見たことがある
			// The client's login parameters get the server player's id, password and session,
			// tying every later request to this player.
			CLoginParam login = CParamManager.Instance.m_LoginParam;
			login.PlayerID = p.m_Id;
			login.Password = p.m_Password;
			login.SessionCode = p.m_SessionId;
			// 起動時からいる常駐マネージャー
			Assert.NotNull(CTableManager.Instance);
			// Resources must be downloaded before the resident tables load and before any scene
			// needs them; RunUntil returns false when its bound of 2000 runs out, which fails the
			// test.
			CDownloadManager.Instance.DownloadResourceListAndResource(CDownloadManager.eDownload_Mode.eDM_NORMAL);
			Assert.True(Player.RunUntil(() => CDownloadManager.Instance.IsEnd(), 2000));
			Assert.NotNull(CSoundManager.Instance);
			// The table load starts only after the downloads end; isLoad turning false marks that
			// it has finished.
			CTableManager.Instance.LoadRequestResident();
			Assert.True(Player.RunUntil(() => !CTableManager.Instance.isLoad(), 300));
			// The three requests fill the client's player, idol and costume parameters; the scenes
			// read from those, so they must be sent before any scene starts.
			TitleLoginTests.Send(new CGetNowPlayerStatusAllRequest());
			TitleLoginTests.Send(new CAsGetMyCharacterRequest());
			TitleLoginTests.Send(new CAsGetWearListRequest());
			return p;
		}

		/// <summary>
		/// Returns the new scene object of type T once ChangeScene has created it; the optional
		/// param is passed through as the scene's create parameter.
		/// </summary>
		static T StartScene<T>(CSceneList.eSCENE scene, CSceneBase.CCreateSceneParameter param = null) where T : MonoBehaviour
		{
			// The instance present before the change is kept, so that re-entering a scene of the
			// same type, as the closet test does, waits for the new object and not the old one.
			T before = Object.FindObjectOfType<T>();
			CSceneManager.Instance.ChangeScene((int)scene, param);
			Assert.True(Player.RunUntil(() => Object.FindObjectOfType<T>() != null && Object.FindObjectOfType<T>() != before, 120));
			return Object.FindObjectOfType<T>();
		}

		/// <summary>Waits until a popup is open, then presses a button on it.</summary>
		internal static void Press(CPopup popup, bool yes = true)
		{
			// The press happens only once the popup is shown and its open animation has ended; if
			// both are not true within 300, the test fails before clicking.
			Assert.True(Player.RunUntil(() => popup.IsDisp() && popup.IsEndAnimation(), 300));
			if (yes) popup.OnClickYes();
			else popup.OnClickNo();
			// Two frames let the popup's handlers and the next step of the scene run before the
			// caller continues.
			Player.RunFrames(2);
		}

		[Fact]
		public void TheIdolsAreListedOneBecomesTheMainIdolAndHomeShowsHer()
		{
			GameServer.PlayerState p = LogIn(1, 2);
			CIdolSelect select = StartScene<CIdolSelect>(CSceneList.eSCENE.eIDOL_SELECT);
			// Progress 4 is the state in which the list is built and input is taken.
			Assert.True(Player.RunUntil(() => Field<int>(select, "m_iMainProg") == 4, 300));

			// 二人が並び、レベルとゲンキが出る
			List<Transform> items = select.m_ScrollGrid.transform.Cast<Transform>().ToList();
			// Each grid child is one owned idol, so the two idols given at login give two rows.
			Assert.Equal(2, items.Count);
			Assert.Equal("1", items[0].gameObject.FindDeep("IdolLvNum").GetComponent<UILabel>().text);
			Assert.Equal("20/20", items[1].gameObject.FindDeep("Genki_Num").GetComponent<UILabel>().text);

			// しずく (2人目) の初等部を選んで決定
			GameObject shizuku = items.First(t => CParamManager.Instance.m_IdolParam.GetIdolParam(int.Parse(t.name)).mst_character_id == 2).gameObject;
			// The thumbnail child named "0" is the class chosen, the one the existing comment
			// calls elementary.
			select.SelectIdol(shizuku, shizuku.FindDeep("IdolThum").FindDeep("0"));
			select.DecisionButtonClick();
			Press(select.m_PopupWindow);
			// Home is ready only when the scene exists and the main character actor has been
			// created; both are needed before reading its setup parameter.
			Assert.True(Player.RunUntil(() => Object.FindObjectOfType<CHome>() != null && CActorManager.Instance.GetMainCharacter<CCharacter>() != null, 900));

			// ホームには しずく が自分の衣装で立つ
			Assert.Equal("2", p.m_Status.usr_character_id_main);
			Assert.Equal(2, CParamManager.Instance.m_PlayerParam.GetSelectIdolMstID());
			CCharacter.CSetupParameter shown = Field<CCharacter.CSetupParameter>(CActorManager.Instance.GetMainCharacter<CCharacter>(), "m_SetupParam");
			Assert.Equal(new[] { 210411, 210111, 210211, 210511, 0, 0 }, shown.m_iModelIDList);
			Player.RunFrames(120);
			Assert.Empty(Player.Exceptions);
		}

		[Fact]
		public void AnIdolTicketAddsANewIdolThroughAddIdolSelect()
		{
			GameServer.PlayerState p = LogIn(1);
			// One ticket on the server is enough for one join; after the join the count is
			// expected to drop to 0.
			p.m_Items[kIdolTicket] = 1;
			// m_iUseItem of 1 starts the scene in ticket-use mode, the same value the Join helper
			// sends for a ticketed join.
			CAddIdolSelect add = StartScene<CAddIdolSelect>(CSceneList.eSCENE.eADD_IDOL_SELECT, new CAddIdolSelect.CAddIdolSelectCreateParam { m_iUseItem = 1 });
			Assert.True(Player.RunUntil(() => Field<int>(add, "m_iMainProgress") == 2, 600));

			// ひかり (もういる) は選べない、しずくを選ぶ
			Assert.True(add.m_AddIdolSelectRight.GetOpendFlag());
			// Icons in the list are named by master id, so "2" is Shizuku.
			add.OnThumbClick(add.m_IconList.FindDeep("2"));
			Assert.Equal(2, add.GetSelectIdolMstID());
			add.OnEnterButtonClick();
			Press(add.m_Popup);
			// After a ticketed join the game moves to the item list, which is taken as the sign
			// that the join has finished.
			Assert.True(Player.RunUntil(() => CSceneManager.Instance.GetSceneID() == (int)CSceneList.eSCENE.eITEM_LIST, 600));

			// The new idol is checked on the server at level 1, and the ticket count there is
			// checked as used up.
			Assert.Contains(p.m_Characters, ch => ch.mst_character_id == 2 && ch.level == 1);
			Assert.Equal(0, p.Item(kIdolTicket));
			Assert.Empty(Player.Exceptions);
		}

		/// <summary>The item list, ready, with the idol ticket tapped and its use confirmed.</summary>
		static CItemList UseIdolTicket()
		{
			CItemList list = StartScene<CItemList>(CSceneList.eSCENE.eITEM_LIST);
			// m_Progress is an enum field, so it is read as object and converted to int; 5 is the
			// update state named in the trailing comment.
			Assert.True(Player.RunUntil(() => System.Convert.ToInt32(Field<object>(list, "m_Progress")) == 5, 900));	// CItemList.ePROG.eUPDATE
			// The ticket's icon is found by its GameObject name, the item id as text.
			list.OnItemClick(list.m_ListGrid.gameObject.FindDeep(kIdolTicket.ToString()));
			Press(list.m_Popup);
			return list;
		}

		[Fact]
		public void TheIdolTicketOpensAddIdolSelectWhileAnIdolCanStillJoinAndIsRefusedOnceAllHave()
		{
			GameServer.PlayerState p = LogIn(1);
			p.m_Items[kIdolTicket] = 1;
			// With only idol 1 owned, a second idol can still join, so using the ticket leads to
			// AddIdolSelect.
			UseIdolTicket();
			Assert.True(Player.RunUntil(() => Object.FindObjectOfType<CAddIdolSelect>() != null && Field<int>(Object.FindObjectOfType<CAddIdolSelect>(), "m_iMainProgress") == 2, 900));

			// Idol 2 is added directly on the server, leaving no idol that can join, so the second
			// use of the ticket is refused.
			GameServer.CharacterService.AddCharacter(p, 2);
			CItemList list = UseIdolTicket();
			// The wait is on the message's start, because the popup text may be filled after the
			// popup appears; the whole text is compared only afterwards.
			Assert.True(Player.RunUntil(() => list.m_Popup.m_Message.text.StartsWith("新たに"), 300));
			Assert.Equal("新たにマネージメントを開始できる\nアイドルがいません。", list.m_Popup.m_Message.text);
			// A refused ticket leaves the game on the item list.
			Assert.Equal((int)CSceneList.eSCENE.eITEM_LIST, CSceneManager.Instance.GetSceneID());
			Assert.Empty(Player.Exceptions);
		}
	
		/// <summary>Types text on the keyboard that is shown and presses done.</summary>
		static void Type(string text)
		{
			// Waits up to 60 for a keyboard to be open, then writes the text before setting done,
			// so the text is already in place when done is seen.
			Assert.True(Player.RunUntil(() => TouchScreenKeyboard.shown != null, 60));
			Player.RunFrames(2);
			TouchScreenKeyboard.shown.text = text;
			TouchScreenKeyboard.shown.done = true;
			Player.RunFrames(2);
		}

		[Fact]
		public void AWearSetIsDressedNamedAndMarkedFavourite()
		{
			GameServer.PlayerState p = LogIn(1, 2);
			// The dress starts in the common closet; dressing an idol in it moves it to that
			// idol's closet.
			CAsWear dress = GameServer.WearService.AddWear(p, 103, 1, GameServer.PlayerState.kCommonCloset);
			CCostume costume = StartScene<CCostume>(CSceneList.eSCENE.eCOSTUME);
			Assert.True(Player.RunUntil(() => Field<int>(costume, "m_iMainProgress") == 6, 600));

			// トップスに共用衣装棚のドレスを着せる (ひかりの衣装棚へ移る)
			costume.m_CostumeChange.OnButtonClick(new GameObject("Top"));
			Assert.True(Player.RunUntil(() => costume.m_SceneID == CCostume.eCOS_SCENE_ID.eCOS_SELECT, 120));
			// The icon is matched by usr_wear_id and not by position, since the thumb list also
			// holds the idol's own wears.
			CCostumeIcon icon = Field<CCostumeThumbList>(costume.m_CostumeSelect, "m_CostumeThumbList").GetCostumeIconList().Find(i => i.m_Wear != null && i.m_Wear.usr_wear_id == dress.usr_wear_id);
			costume.m_CostumeSelect.OnIconClick(icon);
			Player.RunFrames(2);
			costume.m_CostumeSelect.OnDecideClick();
			Press(Field<CPopup>(costume.m_CostumeSelect, "m_PopupWindow"));
			Assert.True(Player.RunUntil(() => costume.m_SceneID == CCostume.eCOS_SCENE_ID.eCOS_CHANGE, 300));
			CAsWearSet worn = p.FindWearSet(1);
			// Set 1 lists the character id first, then the dress id in the next two entries, then
			// two empty strings.
			Assert.Equal(new[] { "1", dress.usr_wear_id, dress.usr_wear_id, "", "" }, worn.usr_wear_id_list);
			// usr_character_id changing from the common closet to "1" shows the move into Hikari's
			// closet.
			Assert.Equal("1", dress.usr_character_id);

			// セット2を選び、名前を付け、お気に入りにして着る
			costume.CostumeChangeToSet();
			Assert.True(Player.RunUntil(() => costume.m_SceneID == CCostume.eCOS_SCENE_ID.eCOS_SET, 120));
			// Sets are found by their num field; set 2 is the one renamed and worn.
			CCostumeIcon set2 = costume.m_CostumeSet.GetComponentsInChildren<CCostumeIcon>().First(i => i.m_WearSet != null && i.m_WearSet.num == 2);
			costume.m_CostumeSet.OnIconClick(set2);
			costume.m_CostumeSet.OnNamaChangeClick();
			Type("ステージ");
			// After the name is typed, the scene is back in its normal state only when every
			// m_bModeFlag entry is false; favouriting waits the same way.
			Assert.True(Player.RunUntil(() => !Field<bool[]>(costume.m_CostumeSet, "m_bModeFlag").Any(b => b), 120));
			costume.m_CostumeSet.OnFavoriteClick();
			Assert.True(Player.RunUntil(() => !Field<bool[]>(costume.m_CostumeSet, "m_bModeFlag").Any(b => b), 120));
			costume.m_CostumeSet.OnDecideClick();
			Assert.True(Player.RunUntil(() => costume.m_SceneID == CCostume.eCOS_SCENE_ID.eCOS_CHANGE, 300));

			Assert.Equal("ステージ", p.FindWearSet(2).name);
			Assert.Equal(1, p.FindWearSet(2).favorite_state);
			// Wearing set 2 is checked on the server character and on the client's selected idol,
			// and shown as the set name on the change screen.
			Assert.Equal(2, p.FindCharacter("1").wear_set_num);
			Assert.Equal(2, CParamManager.Instance.m_IdolParam.GetSelectIdolParam().wear_set_num);
			Assert.Equal("ステージ", Field<UILabel>(costume.m_CostumeChange, "m_SetNameLabel").text);
			Assert.Empty(Player.Exceptions);
		}
	
		/// <summary>
		/// Adds one wear of the given master id to the common closet and returns it.
		/// </summary>
		static CAsWear Give(GameServer.PlayerState p, int mstWearId) { return GameServer.WearService.AddWear(p, mstWearId, 1, GameServer.PlayerState.kCommonCloset); }

		/// <summary>The wears the thumb list shows, in order.</summary>
		static string Shown(CCostumeThumbList thumbs)
		{
			// Joins the usr_wear_id of the active icons that hold a wear, in child order, so
			// hidden or empty icons do not appear.
			return string.Join(",", Field<GameObject>(thumbs, "m_IconRoot").transform.Cast<Transform>().Select(t => t.GetComponent<CCostumeIcon>()).Where(i => i.gameObject.activeSelf && i.m_Wear != null).Select(i => i.m_Wear.usr_wear_id));
		}

		/// <summary>Chooses in the thumb list's sort popup (category → choice) and presses OK.</summary>
		static void Sort(CCostumeThumbList thumbs, params int[] choices)
		{
			// Choices come in pairs of category then choice; an odd count reads past the end of
			// the array and throws.
			thumbs.m_PopupSort.In(false);
			for (int i = 0; i < choices.Length; i += 2) thumbs.m_PopupSort.OnClickSelect(choices[i], choices[i + 1]);
			thumbs.m_PopupSort.OnClickOK();
			Player.RunFrames(2);
		}

		// CCostumeThumbList の一覧 (eLIST) の並び替えカテゴリと選択肢
		const int kShelf = 0, kType = 1, kStatus = 2, kOrder = 3;
		/// <summary>
		/// Choice numbers within the categories: Sort(thumbs, kStatus, kStatusRarity, kOrder,
		/// kDown) makes the calls OnClickSelect(2, 7) and OnClickSelect(3, 1).
		/// </summary>
		const int kShelfCommon = 0, kShelfHikari = 1, kTypeAll = 0, kTypeTops = 2, kStatusRarity = 7, kStatusLevel = 9, kUp = 0, kDown = 1;

		static CCostumeList OpenCloset()
		{
			CCostumeListMain main = StartScene<CCostumeListMain>(CSceneList.eSCENE.eCOSTUME_LIST);
			// Progress 5 is the closet's ready state; the list inside the main scene is returned.
			Assert.True(Player.RunUntil(() => Field<int>(main, "m_iMainProgress") == 5, 600));
			return main.m_CostumeList;
		}

		[Fact]
		public void TheClosetSortsFiltersLocksSellsAndGrows()
		{
			GameServer.PlayerState p = LogIn(1, 2);
			// The single free stone pays for one common closet expansion at the end of the test.
			p.m_Status.free_stone_num = 1;
			// Two blazers of the same master id 101 are given so that sorting and the lock can
			// tell the two copies apart.
			CAsWear blazer = Give(p, 101), skirt = Give(p, 102), dress = Give(p, 103), blazer2 = Give(p, 101);
			CCostumeList list = OpenCloset();
			CCostumeThumbList thumbs = Field<CCostumeThumbList>(list, "m_CostumeThumbList");
			// Four given wears in a common closet of 5 show as "4/5".
			Assert.Equal("4/5", Field<UILabel>(list, "m_ShelfNum").text);

			// レアリティの高い順、トップスだけ、ひかりの衣装棚
			Sort(thumbs, kStatus, kStatusRarity, kOrder, kDown);
			// In rarity order, high first, the second blazer comes before the first.
			Assert.Equal(string.Join(",", dress.usr_wear_id, skirt.usr_wear_id, blazer2.usr_wear_id, blazer.usr_wear_id), Shown(thumbs));
			Sort(thumbs, kType, kTypeTops);
			Assert.Equal(blazer2.usr_wear_id + "," + blazer.usr_wear_id, Shown(thumbs));
			Sort(thumbs, kShelf, kShelfHikari);
			// Hikari's closet shows only the wear she wears in slot 1 of set 1.
			Assert.Equal(p.m_WearSets[0].usr_wear_id_list[1], Shown(thumbs));
			// Both filters are reset, so later icon lookups find every wear.
			Sort(thumbs, kShelf, kShelfCommon, kType, kTypeAll);

			// 長押しの詳細からブレザー2をロック
			CCostumeIcon locked = thumbs.GetIcon(blazer2.usr_wear_id);
			// A press held for 70 frames opens the detail dialog; the press is released only after
			// the lock is done.
			locked.SendMessage("OnPress", true);
			Player.RunFrames(70);
			CCostumeInfoDialog dialog = Field<CCostumeInfoDialog>(locked, "m_Dialog");
			dialog.OnLockClick();
			Assert.True(Player.RunUntil(() => !dialog.m_bVisible, 120));
			locked.SendMessage("OnPress", false);
			Assert.Equal(1, blazer2.lock_state);

			// 2着を選んで売却: ロックした方は外され、もう1着だけが売れる
			list.OnIconClick(thumbs.GetIcon(blazer.usr_wear_id).gameObject);
			list.OnIconClick(thumbs.GetIcon(blazer2.usr_wear_id).gameObject);
			Player.RunFrames(2);
			// The sale price of 200 is shown for both blazers; once the locked one is taken out,
			// only 100 is paid, taking the coins from 1000 to 1100.
			Assert.Equal("200", Field<UILabel>(list, "m_SellCoinLabel").text);
			list.OnSellClick();
			CPopup popup = Field<CPopup>(list, "m_PopupWindow");
			// The first popup only appears because a locked wear was selected.
			Press(popup);	// ロック中の衣装を外して続ける
			Press(popup);	// 売却の確認
			Press(popup);	// 売却完了
			Assert.Null(p.FindWear(blazer.usr_wear_id));
			Assert.NotNull(p.FindWear(blazer2.usr_wear_id));
			Assert.Equal(1100, p.m_Status.coin_num);
			Assert.Equal(1100, CParamManager.Instance.m_PlayerParam.GetPlayerParam().coin_num);
			// The shelf count falls from 4 to 3 after one wear is sold.
			Assert.Equal("3/5", Field<UILabel>(list, "m_ShelfNum").text);

			// ショップで共用衣装棚を広げる (スタークリスタル1個)
			TitleLoginTests.Send(new CAsExpandCommonClosetRequest());
			Assert.Equal(0, p.m_Status.free_stone_num);
			// The flag lets ChangeScene re-enter the closet while it is already the current scene;
			// the capacity grows from 5 to 10.
			CSceneManager.Instance.SetApplySameSceneOnce(true);
			list = OpenCloset();
			Assert.Equal("3/10", Field<UILabel>(list, "m_ShelfNum").text);
			Assert.Empty(Player.Exceptions);
		}
	
		[Fact]
		public void SynthesisSpendsCoinsAndMaterialsAndRaisesTheBaseLevel()
		{
			GameServer.PlayerState p = LogIn(1, 2);
			// Two wears of master id 1 serve as material tickets for the dress.
			CAsWear dress = Give(p, 103), ticket1 = Give(p, 1), ticket2 = Give(p, 1);
			CCostumeStrengtheningMain main = StartScene<CCostumeStrengtheningMain>(CSceneList.eSCENE.eCOSTUME_STRENGTHENING);
			Assert.True(Player.RunUntil(() => Field<int>(main, "m_iMainProgress") == 5, 600));

			// ベースにドレスを選ぶ
			CCostumeThumbList baseThumbs = Field<CCostumeThumbList>(main.m_CostumeBaseSelect, "m_CostumeThumbList");
			// Setting SelectState on the icon chooses the base directly, without a click.
			baseThumbs.GetIcon(dress.usr_wear_id).SelectState = true;
			main.m_CostumeBaseSelect.OnEnterClick();
			Assert.True(Player.RunUntil(() => main.m_SceneID == CCostumeStrengtheningMain.eCOS_SCENE_ID.eCOS_STR, 120));

			// 素材にチケット2枚: 経験値 200 でレベル3、コインはレベル1 × 100 × 2枚
			CCostumeStrengthening str = main.m_CostumeStringThening;
			CCostumeThumbList materials = Field<CCostumeThumbList>(str, "m_CostumeThumbList");
			materials.OnChangeSelectIcon(materials.GetIcon(ticket1.usr_wear_id).gameObject);
			materials.OnChangeSelectIcon(materials.GetIcon(ticket2.usr_wear_id).gameObject);
			Player.RunFrames(2);
			Assert.Equal("200枚", Field<UILabel>(str, "m_Money").text);
			// Two tickets give 200 experience, taking the dress from level 1 to 3.
			Assert.Equal("3", Field<UILabel>(str, "m_NextCosLv").text);
			str.CostumeStrDialogIn();
			Player.RunFrames(30);
			// The button is told to the handler by the GameObject's name, "Yes"; scene type 2 is
			// the state after the synthesis request.
			str.CostumeStrDialogOut(new GameObject("Yes"));
			Assert.True(Player.RunUntil(() => Field<int>(str, "m_iSceneType") == 2, 300));
			// 演出: 飛ばせるようになったらタップ
			Assert.True(Player.RunUntil(() => main.GetComponent<CCostumeStrengtheningEvent>().GetSkipPossible(), 600));
			str.ClickEventEnd();
			Assert.True(Player.RunUntil(() => Field<int>(str, "m_iSubProgress") == 4, 600));

			Assert.Equal(3, dress.wear_status.level);
			Assert.Equal(200, dress.experience);
			Assert.Null(p.FindWear(ticket1.usr_wear_id));
			Assert.Null(p.FindWear(ticket2.usr_wear_id));
			// 1000 coins less the 200 charged give 800, on the server and in the client's copy.
			Assert.Equal(800, p.m_Status.coin_num);
			Assert.Equal(800, CParamManager.Instance.m_PlayerParam.GetPlayerParam().coin_num);
			Assert.Equal("3", Field<CStrengtheningWindow>(str, "m_CostumeStrDialog").m_NextCosLv.text);
			Assert.Empty(Player.Exceptions);
		}
	
		[Fact]
		public void TheIdolStatusShowsHerWearsAndSkill()
		{
			GameServer.PlayerState p = LogIn(1, 2);
			CCostumeIdolStatusMain main = StartScene<CCostumeIdolStatusMain>(CSceneList.eSCENE.eCOSTUME_IDOL_STATUS);
			Assert.True(Player.RunUntil(() => Field<int>(main, "m_iMainProgress") == 4, 600));
			// The labels and preview are read 30 frames after the ready state, letting the screen
			// fill them.
			Player.RunFrames(30);

			CCostumeIdolStatus status = Field<CCostumeIdolStatus>(main, "m_IdolStatus");
			Assert.Equal("1", Field<UILabel>(status, "m_LvLabel").text);
			Assert.Equal("90", status.m_ParameterLabel[0].text);
			Assert.Equal("120", status.m_ParameterLabel[1].text);
			Assert.Equal("スコアアップ Lv1", status.m_SkillLabel.text);
			// The five entries match the first wears idol 1 is given in the idol-join test.
			Assert.Equal(new[] { 104, 101, 102, 0, 0 }, Field<List<int>>(Field<CCharacterPreview>(main, "m_IdolPreview"), "m_MstWearIDList"));
			Assert.Empty(Player.Exceptions);
		}
	
		[Fact]
		public void TheCatalogListsTheWearsOfTheDataWithOwnedOnesMarked()
		{
			GameServer.PlayerState p = LogIn(1);
			Give(p, 103);
			CCosCatalog catalog = StartScene<CCosCatalog>(CSceneList.eSCENE.eCOS_CATALOG);
			Assert.True(Player.RunUntil(() => System.Convert.ToInt32(Field<object>(catalog, "m_Progress")) == 4, 600));

			// カタログ番号のある5着。105 (ほしぞらイヤリング) だけ持っていない
			List<CCostumeIcon> icons = catalog.m_ThumbList.GetCostumeIconList().OrderBy(i => i.m_MstWear.catalog_no).ToList();
			Assert.Equal(new[] { 101, 102, 103, 104, 105 }, icons.Select(i => i.m_MstWear.mst_wear_id));
			// Only 103 is given here, yet 101, 102 and 104 are also owned; they are the wears idol
			// 1 comes with.
			Assert.Equal(new[] { 1, 1, 1, 1, 0 }, icons.Select(i => i.m_MstWear.possess_flag));
			// The unowned 105 shows a shared sprite, while an owned wear's sprite name carries its
			// master id.
			Assert.Equal("tex_21thum_cos_99common_001", icons[4].m_IconSpriteName);
			Assert.Equal("thumb_wear_103_1", icons[2].m_IconSpriteName);

			// 持っている衣装をタップすると詳細
			catalog.ThumbClick(icons[2].gameObject);
			Player.RunFrames(60);
			Assert.Equal("スターライトドレス", catalog.m_CosStatusDialog.gameObject.FindDeep("CosName").GetComponent<UILabel>().text);

			// 詳細を閉じ、戻るを一度押すとメニューへ
			catalog.m_CosStatusDialog.CrossButtonClick();
			Player.RunFrames(60);
			// One press of the back button, after the dialog has closed, leaves the catalog for
			// the menu.
			CMonoSingleton<CBackButtonView>.Instance.OnClick();
			Assert.True(Player.RunUntil(() => CSceneManager.Instance.GetSceneID() == (int)CSceneList.eSCENE.eMENU, 300));
			Assert.Empty(Player.Exceptions);
		}
	
		/// <summary>
		/// Sends the request and returns its status code; 10000 is the code of an accepted request
		/// in these tests.
		/// </summary>
		static int Status(CRequestBase request) { return TitleLoginTests.Send(request).GetStatusCode(); }

		static CAsSellWearRequest Sell(params CAsWear[] wears) { CAsSellWearRequest r = new CAsSellWearRequest(); r.SetArg(wears.Select(w => w.usr_wear_id).ToArray()); return r; }

		static CAsSynthWearRequest Synth(CAsWear target, params CAsWear[] materials) { CAsSynthWearRequest r = new CAsSynthWearRequest(); r.SetArg(target.usr_wear_id, materials.Select(w => w.usr_wear_id).ToArray()); return r; }

		/// <summary>
		/// The wear ids come first and the destination idol's user id second, the order SetArg
		/// takes.
		/// </summary>
		static CMoveClosetRequest Move(string idol, params CAsWear[] wears) { CMoveClosetRequest r = new CMoveClosetRequest(); r.SetArg(wears.Select(w => w.usr_wear_id).ToArray(), idol); return r; }

		[Fact]
		public void TheClosetsRefuseALockedOrWornSaleAFullClosetAndGrowthBeyondTheStonesOrTheLimit()
		{
			GameServer.PlayerState p = LogIn(1);
			// The worn wear is whatever sits in slot 1 of set 1.
			CAsWear locked = Give(p, 101), worn = p.FindWear(p.m_WearSets[0].usr_wear_id_list[1]);
			locked.lock_state = 1;

			// ロック中、セットで着ている衣装は売れない (何も売れない)
			Assert.Equal(30004, Status(Sell(Give(p, 102), locked)));
			Assert.Equal(30004, Status(Sell(worn)));
			Assert.Equal(1000, p.m_Status.coin_num);
			Assert.Equal(2, p.m_Wears.Count(w => w.usr_character_id == "0"));

			// ひかりの衣装棚は 3/5: 3着は入らず、2着は入る。いっぱいの衣装棚には着せても入らない (衣装の上限: OK で閉じる断り)
			CAsWear[] three = { Give(p, 103), Give(p, 104), Give(p, 105) };
			// Hikari's closet holds 3 of 5, so three more are refused and two fill it to exactly
			// 5.
			Assert.Equal(33001, Status(Move("1", three)));
			Assert.Equal(10000, Status(Move("1", three[0], three[1])));
			Assert.Equal(5, p.ClosetCount("1"));
			CSetWearSetRequest wear = new CSetWearSetRequest();
			wear.SetArg(p.m_WearSets[0].num, three[2].usr_wear_id, 3);
			// Dressing her in a third wear would move it into her full closet, so it is refused
			// and the wear stays in the common closet.
			Assert.Equal(33001, Status(wear));
			Assert.Equal("0", three[2].usr_character_id);

			// 衣装棚の拡張はスタークリスタル1個: 無ければ断られ、上限を越えても断られる
			CAsExpandClosetRequest expand = new CAsExpandClosetRequest();
			expand.SetCharacterID("1");
			// With no stones, both the idol's and the common closet expansions are refused with
			// 30100.
			Assert.Equal(30100, Status(expand));
			Assert.Equal(30100, Status(new CAsExpandCommonClosetRequest()));
			p.m_Status.stone_num = 20;
			// Nine expansions take max_closet from 5 to 95, 10 each; a tenth would pass the limit
			// and is refused with 30800.
			for (int i = 0; i < 9; i++) Assert.Equal(10000, Status(expand));
			Assert.Equal(95, p.FindCharacter("1").max_closet);
			Assert.Equal(95, CParamManager.Instance.m_IdolParam.GetIdolParam("1").max_closet);
			Assert.Equal(30800, Status(expand));
			// Only the nine accepted expansions are paid for, so the 20 stones fall to 11.
			Assert.Equal(11, p.m_Status.stone_num);
		}

		[Fact]
		public void SynthesisWeighsTheMaterialsGenreAndLevelGradesUpOnTheSameWearAndNeedsTheCoins()
		{
			GameServer.PlayerState p = LogIn(1);
			CAsWear dress = Give(p, 103), dress2 = Give(p, 103), ribbon = Give(p, 104);
			ribbon.wear_status.level = 3;

			// コインが足りなければ何も変わらない
			p.m_Status.coin_num = 199;
			Assert.Equal(30700, Status(Synth(dress, dress2, ribbon)));
			Assert.Equal(4 + 2, p.m_Wears.Count);

			// 同じドレス: 60 × 1.2 (同じジャンル) = 72、レベル3のリボン: 30 × 1.2 (レベル) = 36 → 108 でレベル2、グレード+1
			p.m_Status.coin_num = 1000;
			Assert.Equal(10000, Status(Synth(dress, dress2, ribbon)));
			Assert.Equal(108, dress.experience);
			Assert.Equal(2, dress.wear_status.level);
			// base_up rises because one material is the same wear as the base.
			Assert.Equal(1, dress.wear_status.base_up);
			Assert.Equal(50, dress.max_experience);
			Assert.Equal(800, p.m_Status.coin_num);
			CCostumeParam.stSynthWearResult result = CParamManager.Instance.m_CostumeParam.GetSynthWearResult();
			Assert.Equal(120, result.next_experience);
			Assert.Equal(1, result.after_synth_state.before_wear_status.level);
			Assert.Equal(2, CParamManager.Instance.m_CostumeParam.GetCostumeParameter(dress.usr_wear_id).wear_status.level);
			// The consumed material is gone from the client's costume parameters as well as from
			// the server.
			Assert.Null(CParamManager.Instance.m_CostumeParam.GetCostumeParameter(dress2.usr_wear_id));

			// ロック中の素材、自分自身は素材にならない
			CAsWear ticket = Give(p, 1);
			ticket.lock_state = 1;
			Assert.Equal(30004, Status(Synth(dress, ticket)));
			// The base given as its own material is refused with the same code as a locked
			// material.
			Assert.Equal(30004, Status(Synth(dress, dress)));
		}
	
		/// <summary>The idols the idol select lists, by master ID in order.</summary>
		static string Idols(CIdolSelect select)
		{
			// Grid children are named by a number that GetIdolParam maps to a master id, so the
			// result lists master ids in shown order.
			return string.Join(",", select.m_ScrollGrid.transform.Cast<Transform>().Select(t => CParamManager.Instance.m_IdolParam.GetIdolParam(int.Parse(t.name)).mst_character_id));
		}

		[Fact]
		public void TheIdolListSortsByLevelOrGenkiEitherWayWithTheMasterIdOnTies()
		{
			GameServer.PlayerState p = LogIn(1, 2);
			// Idol 1 gets level 3 and 10 genki against idol 2's level 1 and full genki, so the
			// level and genki sorts order them opposite ways.
			p.FindCharacter("1").level = 3;
			p.FindCharacter("1").stamina = 10;
			CIdolSelect select = StartScene<CIdolSelect>(CSceneList.eSCENE.eIDOL_SELECT);
			Assert.True(Player.RunUntil(() => Field<int>(select, "m_iMainProg") == 4, 300));

			// 既定: レベル「昇順」は高い方から
			Assert.Equal("1,2", Idols(select));
			Assert.Equal("レベル", select.m_SortNameType.text);
			select.SortButtonClick();
			select.m_PopupSort.OnClickSelect((int)CIdolSelect.eSORT_CAT.eTYPE, 1);
			select.m_PopupSort.OnClickOK();
			Assert.Equal("2,1", Idols(select));
			Assert.Equal("ゲンキ！", select.m_SortNameType.text);
			select.SortButtonClick();
			select.m_PopupSort.OnClickSelect((int)CIdolSelect.eSORT_CAT.eUPDOWN, 1);
			select.m_PopupSort.OnClickOK();
			Assert.Equal("1,2", Idols(select));
			Assert.Equal("降順", select.m_SortNameUpDown.text);

			// 同じゲンキ (ともに満タン) なら ID 順 (降順は低い方から、昇順はその逆)
			CParamManager.Instance.m_IdolParam.GetIdolParamFromMstID(1).stamina = 20;
			select.CallPopupSortDone();
			Assert.Equal("1,2", Idols(select));
			select.SortButtonClick();
			select.m_PopupSort.OnClickSelect((int)CIdolSelect.eSORT_CAT.eUPDOWN, 0);
			select.m_PopupSort.OnClickOK();
			Assert.Equal("2,1", Idols(select));
			Assert.Empty(Player.Exceptions);
		}
	
		static CAsSetMainCharacterRequest Lead(string idol, int classId) { CAsSetMainCharacterRequest r = new CAsSetMainCharacterRequest(); r.SetArg(idol, classId); return r; }

		/// <summary>
		/// The second argument is the item flag, 0 for a free join and 1 for a ticketed one.
		/// </summary>
		static CSetNewCharacterRequest Join(int mstId, int useItem) { CSetNewCharacterRequest r = new CSetNewCharacterRequest(); r.SetArg(mstId, useItem); return r; }

		[Fact]
		public void AnIdolJoinsFirstFreeThenForATicketAndLeadsOnlyInAnOpenedClass()
		{
			// No idols are given, so the existence flag starts at 0.
			GameServer.PlayerState p = LogIn();
			TitleLoginTests.Send(new CGetCharacterExistenceFlagRequest());
			Assert.Equal(0, CParamManager.Instance.m_PlayerParam.GetManageMentFlag());

			// 最初の一人は無料、二人目はアイドルチケットが要る
			Assert.Equal(10000, Status(Join(2, 0)));
			Assert.Equal("1", p.m_Status.usr_character_id_main);
			// Idol 2 is already owned, so joining it again is refused even with a ticket.
			Assert.Equal(30004, Status(Join(2, 1)));
			Assert.Equal(30004, Status(Join(1, 0)));
			// A ticketed join with no ticket held is refused with 30700.
			Assert.Equal(30700, Status(Join(1, 1)));
			TitleLoginTests.Send(new CGetNewCharacterRequest());
			Assert.Equal(2, CParamManager.Instance.m_IdolParam.GetNewIdolMax());
			Assert.Equal(new[] { 104, 101, 102, 0, 0 }, CParamManager.Instance.m_IdolParam.GetNewIdolParam(0).first_mst_wear.Select(w => w == null ? 0 : w.mst_wear_id));
			TitleLoginTests.Send(new CGetCharacterExistenceFlagRequest());
			Assert.Equal(1, CParamManager.Instance.m_PlayerParam.GetManageMentFlag());

			// 開いていないクラスでは主役にできない
			TitleLoginTests.Send(new CGetNowPlayerStatusAllRequest());
			TitleLoginTests.Send(new CAsGetMyCharacterRequest());
			// Class 2 is not open for idol 1, so making her lead in it is refused, while class 1
			// is accepted.
			Assert.Equal(30004, Status(Lead("1", 2)));
			Assert.Equal(10000, Status(Lead("1", 1)));
			Assert.Equal(1, p.FindCharacter("1").mst_class_id);
		}
	}
}
