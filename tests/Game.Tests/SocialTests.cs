/*
 * Drives the running client through its friend, present, profile, challenge, event, street-live
 * and item-list scenes and checks both the Server's player records and the labels the scenes show.
 * Players are built on the Server, the login requests are sent directly, and scenes are reached by
 * scene change or menu taps; the tests then poll a scene's progress field until it reaches that
 * scene's update step. Several tests skip the scenes and send single requests through the network
 * manager with Code, comparing status codes. Every wait is a Player.RunUntil with a frame budget,
 * and the scene-driven tests end by asserting no exceptions were recorded.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using GameServer;

namespace Game.Tests
{
	public class SocialTests : GameTest
	{
		/// <summary>
		/// Reads a member by name through TitleLoginTests.Field; this is how the tests reach
		/// progress steps and labels the scene classes don't expose by type.
		/// </summary>
		static T Field<T>(object o, string name) { return TitleLoginTests.Field<T>(o, name); }

		static CParamManager Params { get { return CMonoSingleton<CParamManager>.Instance; } }

		/// <summary>What the download scene leaves under ExternalFile/: every file the data server stand-in builds.</summary>
		void Downloaded()
		{
			// Each build is written under m_DataDir/ExternalFile at its own relative name, and its
			// directory is created first because a name may contain subfolders.
			foreach (Download d in ResourceBuild.All())
			{
				string path = System.IO.Path.Combine(m_DataDir, "ExternalFile", d.m_Name);
				System.IO.Directory.CreateDirectory(System.IO.Path.GetDirectoryName(path));
				System.IO.File.WriteAllBytes(path, d.m_Bytes);
			}
		}

		/// <summary>A player of the store, with her first idol (as the tutorial leaves her), on an install that has downloaded the data.</summary>
		PlayerState NewPlayer(string name, int mstCharacterId)
		{
			PlayerState p = Server.AddPlayer(name);
			CharacterService.AddCharacter(p, mstCharacterId);
			// Files are written only while ExternalFile is absent, so the second player made in a
			// test reuses what the first one wrote.
			if (!System.IO.Directory.Exists(System.IO.Path.Combine(m_DataDir, "ExternalFile"))) Downloaded();
			return p;
		}

		/// <summary>The app started (the title up) and logged in as the player, as the title does; her status held.</summary>
		static void LogIn(PlayerState p)
		{
			// The app is started only when no scene manager exists yet; a later LogIn, which
			// switches player, keeps the running app and only resends the two requests.
			if (Object.FindObjectOfType<CSceneManager>() == null)
			{
				Player.StartApp();
				Assert.True(Player.RunUntil(() => Object.FindObjectOfType<CTitle>() != null, 300));
				Player.RunFrames(30);
			}
			// The ID and password must be set before the login request is sent; the status request
			// then refreshes the client's held status for that player.
			Params.m_LoginParam.PlayerID = p.m_Id;
			Params.m_LoginParam.Password = p.m_Password;
			Assert.Equal(10000, TitleLoginTests.Send(new CExistingUserLoginRequest()).GetStatusCode());
			Assert.Equal(10000, TitleLoginTests.Send(new CGetNowPlayerStatusAllRequest()).GetStatusCode());
		}

		/// <summary>Changes to the scene through the scene manager and runs until its class reaches the progress step.</summary>
		static T Open<T>(CSceneList.eSCENE scene, string progressField, int step) where T : MonoBehaviour
		{
			// Set before every change; OpenFriends is called again while the friend scene is
			// already showing, after a player switch.
			CMonoSingleton<CSceneManager>.Instance.SetApplySameSceneOnce(true);
			CMonoSingleton<CSceneManager>.Instance.ChangeScene((int)scene);
			Assert.True(Player.RunUntil(() => !CMonoSingleton<CSceneManager>.Instance.GetChangeSceneFlag(), 300));
			T found = null;
			// The lambda keeps the object it found, so the failure message can tell a missing
			// scene class from one stuck at another step, and it appends recorded exceptions. The
			// step is read as an object and converted because it is an enum field, for example
			// CFriend's update step, 4.
			bool reached = Player.RunUntil(() => (found = Object.FindObjectOfType<T>()) != null && System.Convert.ToInt32(Field<object>(found, progressField)) == step, 900);
			Assert.True(reached, found == null ? "no " + typeof(T).Name : Field<object>(found, progressField) + " " + string.Join("\n", Player.Exceptions));
			return found;
		}

		/// <summary>HomeTests' returning player.</summary>
		static PlayerState ReturningPlayer(string name) { return HomeTests.ReturningPlayer(name); }

		/// <summary>Starts the app, taps through the title and the download notice to Home, closes the information window and the login
		/// bonus's dialog, and runs Home to its main loop.</summary>
		static CHome StartToHome()
		{
			CHome home = HomeTests.StartToHome();
			HomeTests.CloseInfo(home);
			// Each frame the login bonus's dialog is pressed if its name label has text, until
			// InfoWinFirst turns true or 1200 frames pass.
			Assert.True(Player.RunUntil(() =>
			{
				CLoginBonusPanel panel = HomeTests.BonusPanel();
				if (panel != null && panel.m_Dialog.m_LabelName.text != "") panel.m_Dialog.Button();
				return Params.m_LocalParam.InfoWinFirst;
			}, 1200), string.Join("\n", Player.Exceptions));
			return home;
		}

		/// <summary>From Home, the common menu's Menu and then the Menu scene's item (Profile, Challenge, Item) until its scene's class is up.</summary>
		static T FromMenu<T>(CHome home, string item) where T : MonoBehaviour
		{
			HomeTests.Tap("Menu");
			Assert.True(Player.RunUntil(() => Object.FindObjectOfType<CMenu>() != null, 600));
			CMenu menu = Object.FindObjectOfType<CMenu>();
			// Clicks the item again each frame until an object of type T exists, up to 600 frames;
			// OnItemClick receives a new GameObject named after the item.
			Assert.True(Player.RunUntil(() =>
			{
				if (Object.FindObjectOfType<T>() != null) return true;
				menu.OnItemClick(new GameObject(item));
				return false;
			}, 600));
			return Object.FindObjectOfType<T>();
		}

		/// <summary>Types text on the keyboard shown and presses done.</summary>
		static void Type(string text)
		{
			// Waits up to 60 frames for a keyboard and 2 more before writing; text is set before
			// done so the text is in place when done is set.
			Assert.True(Player.RunUntil(() => TouchScreenKeyboard.shown != null, 60));
			Player.RunFrames(2);
			TouchScreenKeyboard.shown.text = text;
			TouchScreenKeyboard.shown.done = true;
		}

		const int kFriendUpdate = 4;	// CFriend.ePROG.eUPDATE

		static CFriend OpenFriends() { return Open<CFriend>(CSceneList.eSCENE.eFRIEND, "m_Progress", kFriendUpdate); }

		static void RunUntilUpdate(CFriend friend)
		{
			// The two frames come first because the scene is usually still at the update step when
			// this is called; polling at once would return before the action was handled.
			Player.RunFrames(2);
			Assert.True(Player.RunUntil(() => System.Convert.ToInt32(Field<object>(friend, "m_Progress")) == kFriendUpdate, 900), Field<object>(friend, "m_Progress") + " " + Field<int>(friend, "m_iSubProgress") + " " + string.Join("\n", Player.Exceptions));
		}

		static GameObject Row(CFriend friend, string id) { return Row(Field<UIGrid>(friend, "m_ListGrid"), id); }

		/// <summary>Taps a row's button (Approval, Denial, Release, Cancel).</summary>
		static void TapRow(CFriend friend, string id, string button)
		{
			GameObject row = Row(friend, id);
			// The button is looked up anywhere under the row by name and passed with its row, and
			// the scene is then run until it is back at its update step.
			friend.FriendListClick(row, GameObjectExtensions.FindDeep(row, button));
			RunUntilUpdate(friend);
		}

		[Fact]
		public void FriendsFindRequestAcceptCutAndCopyTheId()
		{
			PlayerState hikari = NewPlayer("ひかり", 1), shizuku = NewPlayer("しずく", 2);
			LogIn(hikari);
			CFriend friend = OpenFriends();
			// The search ID is typed into the keyboard the scene opens, then the search is run and
			// its result dialog shows the found player's name.
			friend.InputSearchID();
			Type(shizuku.m_Id);
			RunUntilUpdate(friend);
			friend.SearchFriend();
			RunUntilUpdate(friend);
			Assert.Equal("しずく", GameObjectExtensions.FindDeep(friend.m_DialogResult.gameObject, "UserName").GetComponent<UILabel>().text);
			friend.ClickAddFriend();
			RunUntilUpdate(friend);
			// A sent request is kept on the sender's m_FriendRequests, and the sender's row for
			// the receiver shows Cancel.
			Assert.Contains(shizuku.m_Id, hikari.m_FriendRequests);
			Assert.True(GameObjectExtensions.FindDeep(Row(friend, shizuku.m_Id), "Cancel").activeSelf);

			// Logging in as the receiver and reopening the scene lists the request, whose Approval
			// makes both players friends and turns the button to Release.
			LogIn(shizuku);
			friend = OpenFriends();
			TapRow(friend, hikari.m_Id, "Approval");
			Assert.True(GameObjectExtensions.FindDeep(Row(friend, hikari.m_Id), "Release").activeSelf);
			Assert.Equal("ひかり", GameObjectExtensions.FindDeep(Row(friend, hikari.m_Id), "UserName").GetComponent<UILabel>().text);
			Assert.Contains(shizuku.m_Id, hikari.m_Friends);

			LogIn(hikari);
			friend = OpenFriends();
			// The count label reads "1人" with one friend and "0人" once the friendship is cut.
			Assert.Equal("1人", GameObjectExtensions.FindDeep(friend.m_Main.gameObject, "Num").GetComponent<UILabel>().text);
			friend.ClickCopyID();
			Assert.Equal(friend.m_PlayerID.text, ClipboardObject.Text);
			// The copied text is both the shown ID and GetPlayerIDToCommaConv of the logged-in ID.
			Assert.Equal(Params.m_LoginParam.GetPlayerIDToCommaConv(), ClipboardObject.Text);
			// Release only opens a confirmation; DialogDecide sends the cut, which empties both
			// players' friend lists.
			TapRow(friend, shizuku.m_Id, "Release");
			friend.DialogDecide();
			RunUntilUpdate(friend);
			Assert.Empty(hikari.m_Friends);
			Assert.Empty(shizuku.m_Friends);
			Assert.Equal("0人", GameObjectExtensions.FindDeep(friend.m_Main.gameObject, "Num").GetComponent<UILabel>().text);
			Assert.Empty(Player.Exceptions);
		}
	

		const int kPresentMain = 4;	// CPresent.ePROG_UPDATE.ePROG_MAIN

		[Fact]
		public void PresentsTheLoginBonusAndAWearAreListedAndAcceptingAllAddsThemAndEmptiesTheBox()
		{
			PlayerState p = ReturningPlayer("ひかりP");
			p.AddPresent(new CAsGetPresentBox { name = "スターライトドレス", mst_reward_type_id = 1, obj_id = 103, num = 1, mst_wear_color_id = 2, message = "運営より", resource_id = 401, sprite_name = "thumb_wear_103" });
			CHome home = StartToHome();
			home.ButtonClick(new GameObject("Present_Button"));
			// The present scene is opened from Home's button and polled until its main step, 4.
			Assert.True(Player.RunUntil(() => Object.FindObjectOfType<CPresent>() != null && Field<int>(Object.FindObjectOfType<CPresent>(), "m_iMainProg") == kPresentMain, 900));
			CPresent present = Object.FindObjectOfType<CPresent>();
			// The returning player's box already holds one present, so adding the wear makes "2 /
			// 100"; rows are named by list position, "0" and "1".
			Assert.Equal("2 / 100", present.m_PresentNumLavel.text);
			Assert.Equal("スターライトドレス × 1", GameObjectExtensions.FindDeep(Row(present.m_ScrollGrid, "0"), "ItemName").GetComponent<UILabel>().text);
			Assert.Equal("コイン×1000 × 1000", GameObjectExtensions.FindDeep(Row(present.m_ScrollGrid, "1"), "ItemName").GetComponent<UILabel>().text);
			// Coins and wear count are taken before accepting so the checks below measure only
			// what accepting added.
			int coins = p.m_Status.coin_num, wears = p.m_Wears.Count;

			present.TouchAllPresnet();
			Assert.True(Player.RunUntil(() => present.m_PopupWindow.IsDisp() && present.m_PopupWindow.IsEndAnimation(), 600));
			Assert.Equal("全てのプレゼントを受け取りました。", present.m_PopupWindow.m_Message.text);
			present.m_PopupWindow.OnClickOK();
			Player.RunFrames(60);

			Assert.Empty(p.m_Presents);
			// The coin present's num is 1000, so coins rise by 1000 on the Server and in the
			// client's player param alike.
			Assert.Equal(coins + 1000, p.m_Status.coin_num);
			Assert.Equal(coins + 1000, Params.m_PlayerParam.GetPlayerParam().coin_num);
			Assert.Equal(wears + 1, p.m_Wears.Count);
			// The accepted wear is appended, so it sits at the index equal to the old count.
			Assert.Equal(103, p.m_Wears[wears].mst_wear_id);
			Assert.Equal("0 / 100", present.m_PresentNumLavel.text);
			Assert.True(present.m_NoList.activeSelf);
			Assert.Empty(Player.Exceptions);
		}
	

		const int kProfileUpdate = 4;	// CProfile.ePROG.eUPDATE

		static void RunUntilUpdate(CProfile profile)
		{
			Player.RunFrames(2);
			Assert.True(Player.RunUntil(() => System.Convert.ToInt32(Field<object>(profile, "m_Progress")) == kProfileUpdate, 600));
		}

		[Fact]
		public void ProfileTheCommentAndTheTitlesChangeOnTheServerAndShow()
		{
			PlayerState p = ReturningPlayer("ひかりP");
			// Nickname titles 1 to 4 are given before the scene opens so both title lists have
			// items to pick.
			foreach (int title in new[] { 1, 2, 3, 4 }) PlayerProfileService.GiveNickname(p, title);
			CProfile profile = FromMenu<CProfile>(StartToHome(), "Profile");
			RunUntilUpdate(profile);

			profile.UserCommentButtonClick();
			Type("よろしくお願いします！");
			RunUntilUpdate(profile);
			Assert.Equal("よろしくお願いします！", p.m_Status.comment);
			Assert.Equal("よろしくお願いします！", profile.m_UserComment.text);

			profile.StreetNameButtonClick();
			// The first list's item 1 and the second list's item 0 are picked; the Server stores
			// them as "2" and "3", and the labels show their names.
			profile.StreatNameFirstClick(profile.m_NickNameFirst.m_ListItem[1]);
			profile.StreatNameSecondClick(profile.m_NickNameSecond.m_ListItem[0]);
			profile.DesicionButtonClick();
			RunUntilUpdate(profile);
			Assert.Equal("2", p.m_Status.usr_nickname_id_first);
			Assert.Equal("3", p.m_Status.usr_nickname_id_last);
			Assert.Equal("はじまりの", profile.m_NickNameFirst.m_DecideName.text);
			Assert.Equal("アイドル", profile.m_NickNameSecond.m_DecideName.text);
			Assert.Empty(Player.Exceptions);
		}
	

		const int kChallengeUpdate = 6;	// CChallenge.ePROG.eUPDATE

		static void RunUntilUpdate(CChallenge challenge)
		{
			Player.RunFrames(2);
			Assert.True(Player.RunUntil(() => System.Convert.ToInt32(Field<object>(challenge, "m_Progress")) == kChallengeUpdate, 900), Field<object>(challenge, "m_Progress") + " " + string.Join("\n", Player.Exceptions));
		}

		/// <summary>The grid's row of that name (null when the list holds none; a placeholder grid's Find would make one).</summary>
		static GameObject Row(UIGrid grid, string name)
		{
			// Only direct children of the grid are checked; the first with that name is returned,
			// and null when none matches.
			foreach (Transform t in grid.transform) if (t.name == name) return t.gameObject;
			return null;
		}

		static string RowLabel(CChallenge challenge, string id, string label) { return GameObjectExtensions.FindDeep(Row(challenge.m_ListGrid, id), label).GetComponent<UILabel>().text; }

		/// <summary>A menu button of the challenge screen as the scene holds it: named after its kind, its label a child.</summary>
		static GameObject KindButton(string kind, string label)
		{
			// OnClickMenu is given this object; it is named after the kind and has a UILabel child
			// named Label.
			GameObject button = new GameObject(kind);
			GameObject child = new GameObject("Label");
			child.transform.parent = button.transform;
			child.AddComponent<UILabel>().text = label;
			return button;
		}

		[Fact]
		public void ChallengesShowTheProgressOfThePlayersStateAndAClearedOnesRewardGoesToTheBox()
		{
			// The friendship is set on both sides before the app starts, so the challenge list is
			// loaded with it in place.
			PlayerState p = ReturningPlayer("ひかりP"), friend = Server.AddPlayer("しずくP");
			p.m_Friends.Add(friend.m_Id);
			friend.m_Friends.Add(p.m_Id);
			CChallenge challenge = FromMenu<CChallenge>(StartToHome(), "Challenge");
			RunUntilUpdate(challenge);
			challenge.OnClickMenu(KindButton("Normal", "ノーマル"));
			Player.RunFrames(60);

			// Row "1" shows 1 and its clear icon at alpha 1; row "3" shows 3 of 5 and its icon at
			// alpha 0.
			Assert.Equal("1", RowLabel(challenge, "1", "ItemReward_Num"));
			Assert.Equal("3", RowLabel(challenge, "3", "ItemReward_Num"));
			Assert.Equal("5", RowLabel(challenge, "3", "ItemReward_Max"));
			Assert.Equal(1f, GameObjectExtensions.FindDeep(Row(challenge.m_ListGrid, "1"), "ClearIcon").GetComponent<UISprite>().alpha);
			Assert.Equal(0f, GameObjectExtensions.FindDeep(Row(challenge.m_ListGrid, "3"), "ClearIcon").GetComponent<UISprite>().alpha);
			// Receive is hidden before the reward is taken and shown after it.
			Assert.False(Row(challenge.m_ListGrid, "1").transform.Find("Receive").gameObject.activeSelf);
			int presents = p.m_Presents.Count;
			challenge.OnClickItem(Row(challenge.m_ListGrid, "1"));
			Assert.True(Player.RunUntil(() => challenge.m_Popup.IsDisp() && challenge.m_Popup.IsEndAnimation(), 600));
			challenge.m_Popup.OnClickOK();
			RunUntilUpdate(challenge);

			// Claiming records the challenge, puts a 3000 reward in the box, and raises the
			// client's present count by one.
			Assert.Contains(1, p.m_ChallengeRewards);
			Assert.Equal(presents + 1, p.m_Presents.Count);
			Assert.Equal(3000, p.m_Presents[presents].num);
			Assert.True(GameObjectExtensions.FindDeep(Row(challenge.m_ListGrid, "1"), "Receive").activeSelf);
			Assert.Equal(presents + 1, Params.m_PresentParam.GetPresentMax());
			Assert.Empty(Player.Exceptions);
		}
	

		static int Code(CRequestBase request)
		{
			// Sent through the network manager as the scenes do, waiting up to 120 frames for the
			// request to end.
			CMonoSingleton<CNetworkManager>.Instance.Request(request);
			Assert.True(Player.RunUntil(() => request.IsRequestEnd(), 120));
			return request.GetStatusCode();
		}

		static CSendFriendRequest FriendRequestTo(PlayerState p)
		{
			CSendFriendRequest request = new CSendFriendRequest();
			request.SetPlayerID(p.m_Id);
			return request;
		}

		[Fact]
		public void AFriendRequestPastEitherSidesLimitIsRefused()
		{
			PlayerState hikari = NewPlayer("ひかり", 1), shizuku = NewPlayer("しずく", 2);
			// Fills the first player's friends up to max_friend, adding each friendship on both
			// sides.
			for (int i = 0; i < hikari.m_Status.max_friend; i++)
			{
				PlayerState other = Server.AddPlayer("フレンド" + i);
				hikari.m_Friends.Add(other.m_Id);
				other.m_Friends.Add(hikari.m_Id);
			}
			LogIn(hikari);
			// At the limit the request is refused and nothing is recorded as sent.
			Assert.Equal(StatusCodes.kStatusYourFriendMax, Code(FriendRequestTo(shizuku)));
			Assert.Empty(hikari.m_FriendRequests);

			CCutFriendshipRequest cut = new CCutFriendshipRequest();
			cut.SetFriendID(hikari.m_Friends.First());
			// Cutting one friend leaves room: the next request passes, and sending it a second
			// time returns the already-sent code.
			Assert.Equal(10000, Code(cut));
			Assert.Equal(10000, Code(FriendRequestTo(shizuku)));
			Assert.Equal(StatusCodes.kStatusSentFrindRequest, Code(FriendRequestTo(shizuku)));

			// shizuku's side full: her friends and the request she has received count
			for (int i = 1; i < shizuku.m_Status.max_friend; i++) shizuku.m_FriendRequests.Add(Server.AddPlayer("ファン" + i).m_Id);
			// The sender is the first player's first remaining friend, whose own list has room, so
			// the refusal comes from the receiver's side.
			LogIn(Server.Find(hikari.m_Friends.First()));
			Assert.Equal(StatusCodes.kStatusHisFriendMax, Code(FriendRequestTo(shizuku)));
			Assert.Empty(Server.Find(hikari.m_Friends.First()).m_FriendRequests);
		}

		[Fact]
		public void APresentAddsWhatItHoldsOnceAndAWearWaitsInTheBoxForRoom()
		{
			PlayerState p = NewPlayer("ひかり", 1);
			p.AddPresent(new CAsGetPresentBox { name = "コイン×500", mst_reward_type_id = 3, num = 500, resource_id = 104, sprite_name = "item_coin" });
			p.AddPresent(new CAsGetPresentBox { name = "スタミナドリンク", mst_reward_type_id = 9, obj_id = 7, num = 2, resource_id = 501, sprite_name = "item_stamina" });
			LogIn(p);
			CAsCheckPresentBoxRequest accept = new CAsCheckPresentBoxRequest();
			accept.SetArg(new[] { p.m_Presents[0].usr_present_id });
			// The same request for the coin present is sent twice and both return 10000, yet coins
			// reach 500, not 1000.
			for (int i = 0; i < 2; i++) Assert.Equal(10000, Code(accept));

			Assert.Equal(500, p.m_Status.coin_num);
			Assert.Equal(500, Params.m_PlayerParam.GetPlayerParam().coin_num);
			// The drink present is untouched: it stays in the box, the client's present count is
			// 1, and drink_num stays 0.
			Assert.Equal("スタミナドリンク", Assert.Single(p.m_Presents).name);
			Assert.Equal(1, Params.m_PresentParam.GetPresentMax());
			Assert.Equal(0, p.m_Status.drink_num);

			// the wears a live left waiting go to the box once; a wear waits there while the common closet is full
			p.m_LiveWears["7"] = new List<CAsWear> { new CAsWear { mst_wear_id = 103, mst_wear_color_id = 2, mst_wear_part_id = 2 } };
			CAcceptPresentBoxRequest fromLive = new CAcceptPresentBoxRequest { log_live_id = "7" };
			// Wears a live left under its log ID go to the box on the first request; the second
			// returns a consistency error.
			Assert.Equal(10000, Code(fromLive));
			Assert.Equal(StatusCodes.kStatusConsistencyError, Code(fromLive));
			Assert.Equal("スターライトドレス", p.m_Presents[1].name);
			// Setting max_common_closet to the current count fills the closet, so accepting the
			// wear is refused and the box keeps both presents.
			p.m_Status.max_common_closet = p.ClosetCount(PlayerState.kCommonCloset);
			accept.SetArg(new[] { p.m_Presents[1].usr_present_id });
			Assert.Equal(StatusCodes.kStatusAcceptPresentWearMaxAll, Code(accept));
			Assert.Equal(2, p.m_Presents.Count);
		}

		static CGetChallengeRewardRequest RewardOf(string id)
		{
			CGetChallengeRewardRequest request = new CGetChallengeRewardRequest();
			request.SetUsrChallengeID(id);
			return request;
		}

		[Fact]
		public void AChallengeRewardIsGivenOnlyWhenClearedAndOnlyOnce()
		{
			PlayerState p = NewPlayer("ひかり", 1), friend = NewPlayer("しずく", 2);
			LogIn(p);
			// Without a friend challenge 1 is not cleared and gives no data, as does the unknown
			// ID 99; no present is added.
			Assert.Equal(StatusCodes.kStatusNoData, Code(RewardOf("1")));
			Assert.Equal(StatusCodes.kStatusNoData, Code(RewardOf("99")));
			Assert.Empty(p.m_Presents);

			p.m_Friends.Add(friend.m_Id);
			friend.m_Friends.Add(p.m_Id);
			Assert.Equal(10000, Code(RewardOf("1")));
			// After the friendship the first claim passes and a second returns NotChanged, leaving
			// one 3000 present.
			Assert.Equal(StatusCodes.kStatusNotChanged, Code(RewardOf("1")));
			Assert.Equal(3000, Assert.Single(p.m_Presents).num);
		}
	

		const int kActivityWait = 4, kEventActive = 9;	// CActivityMain's step waiting for a button, CEventMain.eSTATE.eACTIVE

		static CActivityMain OpenActivity(CHome home)
		{
			HomeTests.Tap("Activity");
			CActivityMain activity = null;
			// The activity scene is reached by tapping Activity and polled until its step reaches
			// 4.
			Assert.True(Player.RunUntil(() => (activity = Object.FindObjectOfType<CActivityMain>()) != null && Field<int>(activity, "step") == kActivityWait, 900));
			return activity;
		}

		[Fact]
		public void EventsTheActivityListsTheRunningFestivalsAndAnEventShowsThePlayersPointsAndNextReward()
		{
			PlayerState p = ReturningPlayer("ひかりP");
			// 120 points on event 1 show as the current points, with 500 and its reward as the
			// next target.
			p.m_EventPoints[1] = 120;
			CActivityMain activity = OpenActivity(StartToHome());
			activity.MainToLiveFes();
			Player.RunFrames(2);
			CEventIcon[] icons = Object.FindObjectsOfType<CEventIcon>();
			// Titles are compared after an ordinal sort, so the order FindObjectsOfType returns
			// doesn't matter.
			Assert.Equal(new[] { "スターライトフェス", "ミッドナイトフェス" }, icons.Select(i => Field<UILabel>(i, "m_Label").text).OrderBy(t => t, System.StringComparer.Ordinal));

			// The icon whose event ID is 1 is passed, and the test waits until the event top
			// reaches its active state, 9.
			activity.LiveFesToEvent(icons.First(i => i.GetEventID() == 1));
			CEventMain eventTop = null;
			Assert.True(Player.RunUntil(() => (eventTop = Object.FindObjectOfType<CEventMain>()) != null && Field<int>(eventTop, "m_State") == kEventActive, 900));
			Assert.Equal((int)CSceneList.eSCENE.eEVENT_TOP, CMonoSingleton<CSceneManager>.Instance.GetSceneID());
			Assert.Equal("スターライトフェス", Field<UILabel>(eventTop, "m_EventTitle").text);
			Assert.Equal("120", Field<UILabel>(eventTop, "m_NowPointLabel").text);
			Assert.Equal("500", Field<UILabel>(eventTop, "m_NextPointLabel").text);
			Assert.Equal("スターライトドレス", Field<UILabel>(eventTop, "m_NextItemLabel").text);
			Assert.Equal("2015/1/1 0:00 ～ 2099/12/31 23:59", Field<UILabel>(eventTop, "m_EventPeriod").text);
			Assert.Empty(Player.Exceptions);
		}

		[Fact]
		public void StreetLiveOpensTheSongSelectFromTheActivityAndFromItsOwnScene()
		{
			ReturningPlayer("ひかりP");
			CActivityMain activity = OpenActivity(StartToHome());
			activity.MainToStreetLive();
			Assert.True(Player.RunUntil(() => Object.FindObjectOfType<CMusicSelectMain>() != null, 900));
			// Opening song select from the activity's street-live button leaves the selected event
			// ID at 0.
			Assert.Equal(0, Params.m_EventParam.m_SelectMstEventID);

			// The street-live scene is then opened directly and its own Live button also leads to
			// song select.
			CMonoSingleton<CSceneManager>.Instance.ChangeScene((int)CSceneList.eSCENE.eSTREET_LIVE);
			Assert.True(Player.RunUntil(() => Object.FindObjectOfType<CStreetLive>() != null, 300));
			Object.FindObjectOfType<CStreetLive>().LiveButton();
			Assert.True(Player.RunUntil(() => Object.FindObjectOfType<CMusicSelectMain>() != null, 300));
			Assert.Equal((int)CSceneList.eSCENE.eMUSIC_SELECT, CMonoSingleton<CSceneManager>.Instance.GetSceneID());
			Assert.Empty(Player.Exceptions);
		}
	

		const int kItemListUpdate = 5;	// CItemList.ePROG.eUPDATE

		static string ItemLabel(CItemList list, string id, string label) { return GameObjectExtensions.FindDeep(Row(list.m_ListGrid, id), label, true).GetComponent<UILabel>().text; }

		[Fact]
		public void TheItemListShowsWhatThePlayerHoldsWithTheTablesNamesAndUses()
		{
			PlayerState p = ReturningPlayer("ひかりP");
			// Free and paid stones, 3 and 2, show together as 5 on row "1"; 4 drinks show on row
			// "7".
			p.m_Status.free_stone_num = 3;
			p.m_Status.stone_num = 2;
			p.m_Status.drink_num = 4;
			CItemList list = FromMenu<CItemList>(StartToHome(), "Item");
			Assert.True(Player.RunUntil(() => System.Convert.ToInt32(Field<object>(list, "m_Progress")) == kItemListUpdate, 900), string.Join("\n", Player.Exceptions));

			// Only rows "1" and "7" are listed; rows are named by item ID and sorted before
			// comparing.
			Assert.Equal(new[] { "1", "7" }, list.m_ListGrid.transform.Cast<Transform>().Select(t => t.name).OrderBy(n => n));
			Assert.Equal("所持数：5", ItemLabel(list, "1", "ItemNum"));
			Assert.Equal("スタミナドリンク", ItemLabel(list, "7", "ItemName"));
			Assert.Equal("所持数：4", ItemLabel(list, "7", "ItemNum"));
			Assert.Equal("ショップで使えます。", ItemLabel(list, "7", "ItemExp"));
			// NoList stays hidden because the list has rows.
			Assert.False(list.m_NoList.activeSelf);
			Assert.Empty(Player.Exceptions);
		}
	}
}
