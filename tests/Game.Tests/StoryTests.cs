/*
 * Drives the story features end to end. A player is made on GameServer and logged in with
 * downloads and resident tables in place. The story scene, the adventure scene and the script
 * engine are then worked through their public handlers. Rows, Titles and NewIcons read what a list
 * grid shows, and Shown runs frames until an adventure window has settled so its labels can be
 * compared. Assertions check both the screen and the server-side PlayerState that client requests
 * change. Most scene tests end by checking Player.Exceptions is empty, so a frame that threw fails
 * the test even if the screens look right.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class StoryTests : GameTest
	{
		/// <summary>A player on the server, logged in, with the downloads in place, the resident sound and table manager started (the first scene)
		/// and the resident tables and the player's status loaded (CAfterTitle): as the start leaves them.</summary>
		static GameServer.PlayerState LogIn()
		{
			// The sound and table managers are enabled and given one frame before anything else,
			// as the first scene would leave them; the table loads below go through CTableManager.
			CSoundManager.Instance.enabled = true;
			CTableManager.Instance.enabled = true;
			Player.RunFrames(1);
			// The server player gets a fixed session id. Its id, password and that session are
			// copied into the client's login parameters, so the requests below are sent as this
			// player without going through the title login.
			GameServer.PlayerState p = GameServer.Server.AddPlayer("ゆめ");
			p.m_SessionId = "session";
			CLoginParam login = CParamManager.Instance.m_LoginParam;
			login.PlayerID = p.m_Id;
			login.Password = p.m_Password;
			login.SessionCode = p.m_SessionId;
			// Downloads the resource list and resources in normal mode. This wait is allowed 2000,
			// far more than the others, and the test fails if IsEnd never turns true.
			CDownloadManager.Instance.DownloadResourceListAndResource(CDownloadManager.eDownload_Mode.eDM_NORMAL);
			Assert.True(Player.RunUntil(() => CDownloadManager.Instance.IsEnd(), 2000));
			// The resident table load and the status request run together. The wait ends only when
			// the tables have stopped loading and the status request has ended.
			CTableManager.Instance.LoadRequestResident();
			CGetNowPlayerStatusAllRequest status = new CGetNowPlayerStatusAllRequest();
			CNetworkManager.Instance.Request(status);
			Assert.True(Player.RunUntil(() => !CTableManager.Instance.isLoad() && status.IsRequestEnd(), 300));
			return p;
		}

		static CStoryMain OpenStoryScene()
		{
			CSceneManager.Instance.ChangeScene((int)CSceneList.eSCENE.eSTORY);
			return StoryScene();
		}

		static CStoryMain StoryScene()
		{
			Assert.True(Player.RunUntil(() => Object.FindObjectOfType<CStoryMain>() != null, 120));
			return Object.FindObjectOfType<CStoryMain>();
		}

		/// <summary>The rows a list shows: the panel of each, in order.</summary>
		static List<CStoryPanelBase> Rows(CStoryBase.CDynamicListParam list)
		{
			List<CStoryPanelBase> rows = new List<CStoryPanelBase>();
			// Children are read in the grid transform's child order. A child without
			// CStoryPanelBase adds null, and Titles or NewIcons then throw on it.
			foreach (Transform t in list.m_Grid.transform) rows.Add(t.GetComponent<CStoryPanelBase>());
			return rows;
		}

		static string Titles(CStoryBase.CDynamicListParam list) { return string.Join(",", Rows(list).Select(r => r.m_LabelObj.text)); }

		/// <summary>
		/// Each row gives "new" when its m_OriginalNewIcon object is active itself, otherwise "-".
		/// With story 4 read and story 5 unread, the idol list gives "-,new".
		/// </summary>
		static string NewIcons(CStoryBase.CDynamicListParam list) { return string.Join(",", Rows(list).Select(r => r.transform.Find("m_OriginalNewIcon").gameObject.activeSelf ? "new" : "-")); }

		static void Tap(CStoryPanelBase panel)
		{
			panel.ButtonTap();
			// Two frames after the tap give the list rebuild or scene change it starts time to run
			// before the caller asserts.
			Player.RunFrames(2);
		}

		[Fact]
		public void TheStoryListsShowTheStoriesByIdolClassAndEventWithReadMarksAndSort()
		{
			GameServer.PlayerState p = LogIn();
			// Story 4 is marked read on the server before the scene opens, so the lists built on
			// opening already see it as read.
			p.m_ReadStories.Add(4);
			CStoryMain main = OpenStoryScene();
			Player.RunFrames(30);

			CStoryTop top = main.m_StoryTop;
			// The Unread label of each top panel, in panel order; the first panel counts 2.
			Assert.Equal(new[] { "2", "1", "1", "1" }, top.m_SchoolPanel.Select(x => x.transform.Find("Unread").GetComponent<UILabel>().text));

			// アイドル: 既読の4に NEW なし、並び替えで降順
			Tap(top.m_SchoolPanel[1]);
			CStoryBase.CDynamicListParam idol = main.m_StoryIdol.m_ListParam;
			Assert.Equal("星に願いを,雨上がりの歌", Titles(idol));
			Assert.Equal("-,new", NewIcons(idol));
			Assert.Equal("ひかりの物語　1", Rows(idol)[0].transform.Find("m_OriginalChapterLabel").GetComponent<UILabel>().text);
			// The sort button opens m_PopupSort. Choosing the order category with the down
			// direction and pressing OK rebuilds the same grid, so idol still reads the shown
			// rows.
			Tap(main.m_StoryIdol.GetComponentInChildren<CStoryIdolSortButton>());
			main.m_StoryIdol.m_PopupSort.OnClickSelect((int)CStorySortBase.eSORT_CATEGORY.eORDER, (int)CStorySortBase.eSORT_ORDER.eDOWN);
			main.m_StoryIdol.m_PopupSort.OnClickOK();
			Assert.Equal("雨上がりの歌,星に願いを", Titles(idol));

			// 学園: クラス → タイトル → 話 (the scene's back button)
			main.transform.Find("BackButton").gameObject.SendMessage("OnClick");
			Tap(top.m_SchoolPanel[0]);
			CStoryBase.CFixedListParam[] classes = main.m_StorySchool.m_SchoolClassPanel;
			Assert.Equal("2", classes[0].m_UnreadLabel.text);
			// Only the first class is usable: the second class panel's button is disabled.
			Assert.False(classes[1].m_Panel.GetComponent<UIButton>().isEnabled);
			Tap(classes[0].m_Panel);
			Assert.Equal("はじまりのステージ", Titles(main.m_StorySchool.m_SchoolTitleListParam));
			Tap(Rows(main.m_StorySchool.m_SchoolTitleListParam)[0]);
			Assert.Equal("出会い,初めてのレッスン", Titles(main.m_StorySchool.m_SchoolStoryListParam));

			// イベント: タイトル → 話
			main.OnClickBack();
			main.OnClickBack();
			main.OnClickBack();
			Tap(top.m_SchoolPanel[2]);
			Assert.Equal("星空フェスティバル", Titles(main.m_StoryEvent.m_EventTitleListParam));
			Tap(Rows(main.m_StoryEvent.m_EventTitleListParam)[0]);
			Assert.Equal("前夜祭", Titles(main.m_StoryEvent.m_EventStoryListParam));
			Assert.Empty(Player.Exceptions);
		}

		/// <summary>Runs the adventure until its window waits for a tap with the text typed (or a choice is open, or the script is over): "name|text".</summary>
		internal static string Shown(CAdventure adv)
		{
			// The wait ends once the state has passed eSCRIPT. Within eSCRIPT it also ends when
			// the select window is open, or when the text window waits for a key with its typing
			// animation ended. At a choice the text labels can still hold the earlier line, which
			// is why callers ignore Shown's result there.
			Assert.True(Player.RunUntil(() => adv.GetState() > CAdventure.eSTATE.eSCRIPT || (adv.GetState() == CAdventure.eSTATE.eSCRIPT && (adv.GetSelectWindow().IsOpen() || (adv.GetTextWindow().KeyWaitFlag && adv.GetTextWindow().GetAnimEnd()))), 600));
			// Narration with no speaker gives "|text". A line spread over the three text labels is
			// joined without separators.
			return Label(adv, "m_NameLabel") + "|" + Label(adv, "m_TextLabel1") + Label(adv, "m_TextLabel2") + Label(adv, "m_TextLabel3");
		}

		/// <summary>
		/// Transform.Find returns null for a missing child, so a wrong name throws
		/// NullReferenceException here.
		/// </summary>
		internal static string Label(Component scene, string name) { return scene.transform.Find(name).GetComponent<UILabel>().text; }

		[Fact]
		public void AStoryPlaysItsScriptWithTapsAndEndStoryMarksItReadAndRewardsIt()
		{
			GameServer.PlayerState p = LogIn();
			CStoryMain main = OpenStoryScene();
			Player.RunFrames(30);
			Tap(main.m_StoryTop.m_SchoolPanel[1]);
			// Row 1 of the idol list is story 5, the row the first test shows as unread. Tapping
			// it starts the adventure scene.
			Tap(Rows(main.m_StoryIdol.m_ListParam)[1]);
			Assert.True(Player.RunUntil(() => Object.FindObjectOfType<CAdventure>() != null, 120));
			CAdventure adv = Object.FindObjectOfType<CAdventure>();

			Assert.Equal("|放課後のレッスン室。", Shown(adv));
			Assert.Equal(2, adv.GetBackGroundID());
			adv.OnScreenClick();
			Assert.Equal("ひかり|ゆめさん、今日もよろしくお願いします！", Shown(adv));
			adv.OnScreenClick();
			// This Shown waits for the choice window, so its result is not checked.
			Shown(adv);
			Assert.Equal("一緒に練習する", Label(adv, "m_SelectLabel1"));
			adv.OnClickSelect(0);
			Assert.Equal("ひかり|よーし、一緒にがんばろう！", Shown(adv));

			// メニューからバックログ
			CAdvMenuWindow menu = Object.FindObjectOfType<CAdvMenuWindow>();
			// Opening the menu and tapping LogIcon shows the backlog. Its label separates entries
			// with blank lines, puts a speaker's name in 【】 on its own line and lists the chosen
			// option as a plain entry.
			menu.ClickMenuButton();
			menu.ClickItemIcon(menu.transform.Find("LogIcon").gameObject);
			Assert.Equal("放課後のレッスン室。\n\n【ひかり】\nゆめさん、今日もよろしくお願いします！\n\n一緒に練習する\n\n【ひかり】\nよーし、一緒にがんばろう！", Label(adv.m_BackLog, "m_LogLabel"));
			adv.m_BackLog.OnClickClose();
			// Two frames after closing let the backlog go before the next tap reaches the script.
			Player.RunFrames(2);
			adv.OnScreenClick();
			Assert.Equal("ひかり|今日はありがとうございました。", Shown(adv));
			// This tap ends the script, and the adventure goes back to the story scene.
			adv.OnScreenClick();

			Assert.True(Player.RunUntil(() => CSceneManager.Instance.GetSceneID() == (int)CSceneList.eSCENE.eSTORY, 600));
			main = StoryScene();
			Player.RunFrames(30);
			// Finishing marked only story 5 read and gave one wear, 105. The icons flip to "new,-"
			// because row 1 (story 5) is now read while row 0 (story 4) is not.
			Assert.Equal(new[] { 5 }, p.m_ReadStories);
			Assert.Equal(new[] { 105 }, p.m_Wears.Select(w => w.mst_wear_id));
			Assert.Equal("new,-", NewIcons(main.m_StoryIdol.m_ListParam));
			Assert.Empty(Player.Exceptions);
		}

		[Fact]
		public void TheFirstLoginPlaysThePrologueAndGoesToTheFirstIdolSelect()
		{
			GameServer.PlayerState p = LogIn();
			// The after-title scene starts the prologue adventure for this player; the wait is
			// longer because the scene loads before the adventure appears.
			CSceneManager.Instance.ChangeScene((int)CSceneList.eSCENE.eAFTER_TITLE);
			Assert.True(Player.RunUntil(() => Object.FindObjectOfType<CAdventure>() != null, 900));
			CAdventure adv = Object.FindObjectOfType<CAdventure>();

			Assert.Equal("|ここは星の見える丘の上の芸能事務所。", Shown(adv));
			Assert.Equal(1, adv.GetBackGroundID());
			adv.OnScreenClick();
			Assert.Equal("社長|ようこそ、ゆめくん。今日から君がこの事務所のマネージャーだ。", Shown(adv));
			adv.OnScreenClick();
			Assert.Equal("社長|さっそくアイドルたちに会いに行こう！", Shown(adv));
			adv.OnScreenClick();

			Assert.True(Player.RunUntil(() => Object.FindObjectOfType<CAddIdolSelect>() != null, 600));
			// After the prologue the idol select opens, the prologue param holds story 1, the
			// server's only read story is 1, and the coin count is 100.
			Assert.Equal(1, CParamManager.Instance.m_StoryParam.GetPrologueParam().mst_story_id);
			Assert.Equal(new[] { 1, 100 }, new[] { p.m_ReadStories.Single(), p.m_Status.coin_num });
			Assert.Empty(Player.Exceptions);
		}

		/// <summary>The Adventure scene as the story list starts it: story0001 (scripts 4, 5) of the given story, back to the Story scene.</summary>
		static CAdventure StartAdventure(int storyId)
		{
			CAdventure.CAdventureCreateParam param = new CAdventure.CAdventureCreateParam { m_iScriptID = 4, m_iWordsID = 5, m_iStoryID = storyId, m_iBackSceneID = (int)CSceneList.eSCENE.eSTORY };
			// The create param goes with ChangeScene, so the adventure takes its script, words,
			// story and back scene from it.
			CSceneManager.Instance.ChangeScene((int)CSceneList.eSCENE.eADVENTURE, param);
			Assert.True(Player.RunUntil(() => Object.FindObjectOfType<CAdventure>() != null, 120));
			return Object.FindObjectOfType<CAdventure>();
		}

		[Fact]
		public void TheOtherChoiceJumpsPastTheFirstAndTheParallelWaitIsEndedEarly()
		{
			LogIn();
			// Two Shown and OnScreenClick pairs pass the narration and the first spoken line; the
			// third Shown waits for the choice.
			CAdventure adv = StartAdventure(5);
			Shown(adv);
			adv.OnScreenClick();
			Shown(adv);
			adv.OnScreenClick();
			Shown(adv);
			// Choice 1 skips the lines that choice 0 leads to.
			adv.OnClickSelect(1);
			Assert.Equal("ひかり|見ててくださいね！", Shown(adv));
			adv.OnScreenClick();
			// 並列側の10秒待ちは本体の終了要求で打ち切られ、両方のSEが鳴る
			float start = Time.time;
			Assert.Equal("ひかり|今日はありがとうございました。", Shown(adv));
			// Less than 2 s of Time.time may pass, so the line must arrive without the parallel
			// wait running out.
			Assert.True(Time.time - start < 2.0f);
			CScriptParam.stSoundParam[] se = adv.GetScriptEngine().GetScriptParam().m_SoundParam[(int)CScriptParam.ePARAM_TYPE.eSE];
			// The first two slots of the eSE sound params hold cues 1 and 2.
			Assert.Equal(new[] { 1, 2 }, se.Take(2).Select(x => x.m_iCueID));
			// Backlog entry 2 is the chosen option, after the narration (0) and the first spoken
			// line (1).
			Assert.Equal("見守る", adv.m_BackLog.GetLog(2).m_sText);
			Assert.Empty(Player.Exceptions);
		}

		[Fact]
		public void TheConditionStackCombinesAndOrAndBrackets()
		{
			const int T = (int)CScriptEngine.eIF_STACK_DATA.eIF_STACK_TRUE, F = (int)CScriptEngine.eIF_STACK_DATA.eIF_STACK_FALSE;
			const int AND = (int)CScriptEngine.eIF_STACK_DATA.eIF_STACK_AND, OR = (int)CScriptEngine.eIF_STACK_DATA.eIF_STACK_OR;
			const int OPEN = (int)CScriptEngine.eIF_STACK_DATA.eIF_STACK_BRACKET_START, CLOSE = (int)CScriptEngine.eIF_STACK_DATA.eIF_STACK_BRACKET_END;
			CScriptEngine engine = new CScriptEngine();
			// A one-entry buffer and an uncreated command table are enough, since only the
			// if-stack is used.
			engine.Create(new CScriptEngine.stEngineCreateParam { m_iBuffMax = 1, m_CmdTable = new CCmdTable(), m_ScriptParam = new CScriptParam() });
			// Calc pushes each value onto the engine's if-stack in order and then evaluates it.
			// The same engine serves every call, so anything left over would change the next
			// result.
			bool Calc(params int[] stack)
			{
				foreach (int v in stack) engine.SetIfStackData(v);
				int end = 0;
				return engine.IfStackCalc(ref end);
			}
			// Traced: T AND F is false; F OR T is true; T OR (F AND T) is T OR F, true; (T OR F)
			// AND F is T AND F, false.
			Assert.False(Calc(T, AND, F));
			Assert.True(Calc(F, OR, T));
			Assert.True(Calc(T, OR, OPEN, F, AND, T, CLOSE));
			Assert.False(Calc(OPEN, T, OR, F, CLOSE, AND, F));
			// 一度の計算でスタックは空になる
			Assert.True(Calc(T));
		}

		[Fact]
		public void ACommandTheTableDoesNotKnowEndsTheScript()
		{
			CScriptEngine engine = new CScriptEngine();
			CCmdTable table = new CCmdTable();
			// A created command table, with one slot for each kind of variable.
			table.Create();
			engine.Create(new CScriptEngine.stEngineCreateParam { m_iBuffMax = 1, m_iIntVarMax = 1, m_iFloatVarMax = 1, m_iStringVarMax = 1, m_CmdTable = table, m_ScriptParam = new CScriptParam() });
			// ヘッダ (型名, コマンド数, 予約 x4) とコマンド1つ (サイズ, 引数0, カテゴリ 9, ID 0)
			byte[] script = new byte[22 + 10];
			System.Text.Encoding.ASCII.GetBytes("SCRP").CopyTo(script, 0);
			System.BitConverter.GetBytes((short)1).CopyTo(script, 4);
			System.BitConverter.GetBytes(10).CopyTo(script, 22);
			System.BitConverter.GetBytes((ushort)9).CopyTo(script, 28);
			engine.AnalyzeScript(script);
			// Analysis alone does not end the script; one update at 1/60 s reaches the command and
			// ends it.
			Assert.False(engine.IsEnd());

			engine.Update(1.0f / 60);
			Assert.True(engine.IsEnd());
		}

		[Fact]
		public void EndStoryMarksAStoryReadAndGivesItsRewardOnlyTheFirstTime()
		{
			GameServer.PlayerState p = LogIn();
			CParamManager.Instance.m_StoryParam.m_SelectedStoryMstID = 2;
			// EndStory for story 2 is sent twice and must succeed both times. A coin count of 1000
			// afterwards shows the second call added nothing, and the story list then shows only
			// story 2 as read.
			for (int i = 0; i < 2; i++)
			{
				CEndStoryRequest end = new CEndStoryRequest();
				CNetworkManager.Instance.Request(end);
				Assert.True(Player.RunUntil(() => end.IsRequestEnd(), 120));
				Assert.Equal(CNetworkError.NO_ERROR, end.GetStatusCode());
			}
			Assert.Equal(1000, p.m_Status.coin_num);
			CGetStoryListRequest list = new CGetStoryListRequest();
			CNetworkManager.Instance.Request(list);
			Assert.True(Player.RunUntil(() => list.IsRequestEnd(), 120));
			Assert.Equal(new[] { 2 }, CParamManager.Instance.m_StoryParam.GetAsStoryArray().Where(x => !CStoryMain.IsUnread(x)).Select(x => x.mst_story_id));
		}

		[Fact]
		public void TheMenuPlaysOnWithoutTapsInAutoAndSkipEndsTheStory()
		{
			GameServer.PlayerState p = LogIn();
			CAdventure adv = StartAdventure(6);
			CAdvMenuWindow menu = Object.FindObjectOfType<CAdvMenuWindow>();
			Assert.Equal("|放課後のレッスン室。", Shown(adv));
			menu.ClickMenuButton();
			// After Auto no OnScreenClick is sent, so the name label changes to the speaker only
			// if the script advances by itself.
			menu.ClickItemIcon(menu.transform.Find("AutoIcon").gameObject);
			Assert.True(Player.RunUntil(() => Label(adv, "m_NameLabel") == "ひかり", 300));
			Assert.Equal("ひかり|ゆめさん、今日もよろしくお願いします！", Shown(adv));

			// Each check clicks the menu button again until GetVisible reports the menu open.
			Assert.True(Player.RunUntil(() => { menu.ClickMenuButton(); return menu.GetVisible(); }, 120));
			// Skip ends the story and returns to the story scene; story 6 counts as read and the
			// coin count becomes 500.
			menu.ClickItemIcon(menu.transform.Find("SkipIcon").gameObject);
			Assert.True(Player.RunUntil(() => CSceneManager.Instance.GetSceneID() == (int)CSceneList.eSCENE.eSTORY, 600));
			Assert.Equal(new[] { 6 }, p.m_ReadStories);
			Assert.Equal(500, p.m_Status.coin_num);
		}
	}
}
