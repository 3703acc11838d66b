/*
 * Drives the live flow against the in-process game server: a player is built on the server and
 * pulled to the client, then songs are chosen, charts are played by frame-timed presses, and what
 * the client shows and the server keeps are both checked. Every test calls LoggedIn first, which
 * fills m_Player, runs the downloads and loads the tables through SessionDownloadsAndTables, then
 * uses Send to pull status, idols and wears. StartLive opens the Music scene and waits until pause
 * can be used. At, Just and Press then time touches against the judge's frame, and Saved, Digits
 * and Field read back the save data and UI state.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>Music select, the live (chart 1 of data/: taps at frames 30 and 45, a hold 60-80, a slide 95-115, a flick to the right at 130) and its result.</summary>
	public class LiveTests : GameTest
	{
		/// <summary>
		/// The server-side player made by LoggedIn. Tests change it directly to set server state,
		/// and the client sees those changes only after the next Send pulls them.
		/// </summary>
		GameServer.PlayerState m_Player;

		/// <summary>What the title and home leave: a player logged in with one idol (20 stamina, skill 1 at level 1, no status bonus) in her
		/// wear set 0 (wears 104, 101, 102, 105), the downloads done, the resident tables, the player's status, idols and wears from the server.</summary>
		void LoggedIn()
		{
			m_Player = GameServer.Server.AddPlayer("テスト");
			// The same literal that SessionDownloadsAndTables puts on the client as its
			// SessionCode, so the client's requests carry this player's session.
			m_Player.m_SessionId = "session";
			// Makes "c1", the idol added just below, the main idol, so GetSelectIdolParam resolves
			// to her.
			m_Player.m_Status.usr_character_id_main = "c1";
			m_Player.m_Tutorials.Add(2);
			// She equips k1 (skill 1, level 1) but also owns k2 (skill 3, level 2). The SetSkill
			// test switches to k2 and expects level 2, and "k9" matches neither entry.
			m_Player.m_Characters.Add(new CAsGetMyCharacter { usr_character_id = "c1", mst_character_id = 1, mst_class_id = 1, mst_2d_assetbundle_id = 201, level = 1, next_level_experience = 100, stamina = 20, max_stamina = 20, usr_character_skill_id = "k1", skill_level = 1, skill_list = new[] { new CAsCharacterSkill { usr_character_skill_id = "k1", mst_skill_id = 1, level = 1 }, new CAsCharacterSkill { usr_character_skill_id = "k2", mst_skill_id = 3, level = 2 } } });
			// Loads the input-kind table in addition to the resident tables.
			SessionDownloadsAndTables(m_Player, CTableManager.eTABLE_TYPE.eMST_INPUT_KIND);
			int[] wears = { 104, 101, 102, 105 };
			// Adds wears w0 to w3, one for each master id, all on c1, with colour 1 and skill
			// level 1.
			for (int i = 0; i < wears.Length; i++)
				m_Player.m_Wears.Add(new CAsWear { usr_wear_id = "w" + i, usr_character_id = "c1", mst_wear_id = wears[i], mst_wear_color_id = 1, skill_level = 1, wear_status = new CAsWearStatus() });
			// Slots 0 to 3 point at the wears above and the fifth slot is left empty.
			m_Player.m_WearSets.Add(new CAsWearSet { usr_wear_set_id = "s0", usr_character_id = "c1", num = 0, name = "ステージ", usr_wear_id_list = new[] { "w0", "w1", "w2", "w3", "" } });
			// Has to follow the server setup above, because the client caches only what these
			// three answers carry.
			Send(new CGetNowPlayerStatusAllRequest(), new CAsGetMyCharacterRequest(), new CAsGetWearListRequest());
		}

		/// <summary>The client holds the player's session ("session"), the downloads are done, the sound manager runs and the resident tables
		/// (and any asked for) are loaded.</summary>
		internal static void SessionDownloadsAndTables(GameServer.PlayerState player, params CTableManager.eTABLE_TYPE[] tableTypes)
		{
			// The client's login parameters name this player and the session literal that LoggedIn
			// also stores on the server.
			CParamManager.Instance.m_LoginParam.PlayerID = player.m_Id;
			CParamManager.Instance.m_LoginParam.SessionCode = "session";
			// Starts the normal resource download, gives it two frames, then polls IsEnd for up to
			// 3000 frames.
			CDownloadManager.Instance.DownloadResourceListAndResource(CDownloadManager.eDownload_Mode.eDM_NORMAL);
			Player.RunFrames(2);
			Assert.True(Player.RunUntil(() => CDownloadManager.Instance.IsEnd(), 3000));
			// Switches the sound manager on; the live scenes use it.
			CSoundManager.Instance.enabled = true;
			CTableManager tables = CTableManager.Instance;
			Player.RunFrames(1);
			// Queues the resident tables, then any extra types the caller names, and waits up to
			// 300 frames until isLoad reports nothing pending.
			tables.LoadRequestResident();
			foreach (CTableManager.eTABLE_TYPE type in tableTypes) tables.LoadRequest(type);
			Assert.True(Player.RunUntil(() => !tables.isLoad(), 300));
		}

		internal static void Send(params CRequestBase[] requests)
		{
			// Queues every request in order, then runs a fixed ten frames without waiting for
			// completion. Each answer must land within those frames, so callers check m_bSuccess
			// or CParamManager afterwards.
			foreach (CRequestBase r in requests) CNetworkManager.Instance.Request(r);
			Player.RunFrames(10);
		}

		/// <summary>What the music select leaves for the live: the open songs and the chart chosen (DD style unless said); then the Music scene until play starts.</summary>
		CMusicMain StartLive(int music, int difficulty, int style = 1)
		{
			// Refreshes the open-song list so the chosen chart is known as open before the scene
			// starts.
			Send(new CGetOpenMusicListRequest());
			// The argument order here is music, style, difficulty, while StartLive takes music,
			// difficulty, style. StartLive(2, 1, 2) therefore selects song 2, difficulty 1, style
			// 2.
			CParamManager.Instance.m_MusicListParam.SetMusicIDSelectParam(music, style, difficulty);
			CSceneManager.Instance.ChangeScene((int)CSceneList.eSCENE.eMUSIC, new CMusicMain.CMusicMainCreateParam());
			Assert.True(Player.RunUntil(() => UnityEngine.Object.FindObjectOfType<CMusicMain>() != null, 60));
			CMusicMain live = UnityEngine.Object.FindObjectOfType<CMusicMain>();
			// Pause becoming usable is the sign that play has begun. Up to 600 frames are allowed
			// for loading and the lead-in.
			Assert.True(Player.RunUntil(() => live.m_Pause.m_bUseOK, 600));
			return live;
		}

		/// <summary>
		/// Looked up again on each use, so it always follows the current Music scene's MainObj.
		/// </summary>
		static CJudge Judge { get { return GameObject.Find("MainObj").GetComponent<CJudge>(); } }

		static CNoteButton Note(string name) { return GameObject.Find(name).GetComponent<CNoteButton>(); }

		/// <summary>The frame a note timed at chart frame j is just at: the judge's offset and the player's tap timing move it.</summary>
		static int Just(int j) { return j + Judge.m_OffsetFrame + CSaveDataManager.Instance.GetData<CUserParameter>(CSaveDataManager.eDATA_TYPE.eUSER_DATA).tapTiming; }

		/// <summary>
		/// Runs frames until the judge's frame counter reaches the target, failing after 900
		/// frames. At(Just(30)) therefore stops on the first frame at or past note 1's just frame.
		/// </summary>
		static void At(int frame) { Assert.True(Player.RunUntil(() => Judge.GetFrame() >= frame, 900)); }

		/// <summary>A finger down on (or up from) a note, as NGUI tells the note's trigger.</summary>
		static void Press(string note, bool down) { GameObject.Find(note).GetComponentInChildren<UIEventTrigger>().SendMessage("OnPress", down); }

		/// <summary>
		/// The music save data that the judge, the score and the skill checks write into. The
		/// end-live request reads the same data.
		/// </summary>
		internal static CMusicParameter Saved { get { return CSaveDataManager.Instance.GetData<CMusicParameter>(CSaveDataManager.eDATA_TYPE.eMUSIC_DATA); } }

		/// <summary>The number digit sprites show, lowest digit first ("..._cnt_07" is 7).</summary>
		internal static long Digits(UISprite[] digits)
		{
			// Only the last character of each sprite name is read. Walking from the highest digit
			// down, [0, 3, 3] gives 3, then 33, then 330.
			long n = 0;
			for (int i = digits.Length - 1; i >= 0; i--) n = n * 10 + (digits[i].spriteName[digits[i].spriteName.Length - 1] - '0');
			return n;
		}

		static T Field<T>(object owner, string name)
		{
			// Looks the field up on the owner's runtime type, public or not. GetField returns null
			// for an undeclared name, which makes GetValue throw.
			return (T)owner.GetType().GetField(name, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public).GetValue(owner);
		}

		[Fact]
		public void MusicSelectListsTheOpenSongsAndAChosenSongStartsTheLiveSpendingStamina()
		{
			LoggedIn();
			// Song 2, style 1, difficulty 2 already has a best of 1234. The hi-score digits show
			// this number once that chart is chosen.
			m_Player.m_MusicRecords.Add(new CAsGetOpenMusicList { mst_music_id = 2, mst_style_id = 1, mst_rhythm_difficulty_id = 2, best_score = 1234, best_mst_play_rank_id = 3 });
			CSceneManager.Instance.ChangeScene((int)CSceneList.eSCENE.eMUSIC_SELECT);
			Assert.True(Player.RunUntil(() => UnityEngine.Object.FindObjectOfType<CMusicSelect>() != null, 60));
			CMusicSelect select = UnityEngine.Object.FindObjectOfType<CMusicSelect>();
			// The title label is filled only after the list arrives, so the test waits for it to
			// be non-empty before reading it.
			Assert.True(Player.RunUntil(() => Field<UILabel>(select, "m_MusicTitle").text != "", 300));
			Assert.Equal("スタートライン", Field<UILabel>(select, "m_MusicTitle").text);
			Assert.Equal(2, CParamManager.Instance.m_MusicListParam.GetMusicList().Length);

			// the other song, the DD style, NORMAL: its level, cost and best score
			Player.RunFrames(60);
			// ChangeJacket reads the direction from the GameObject's name.
			select.ChangeJacket(new GameObject("ToRight"));
			Assert.True(Player.RunUntil(() => Field<UILabel>(select, "m_MusicTitle").text == "ミッドナイト・パレード", 120));
			select.ChangeStyle();
			// Chooses NORMAL. The live log at 526 records this as difficulty id 2.
			select.ChangeDifficult(new GameObject("Normal"));
			// The cost label reads 8, and the stamina check below expects 20 − 8 = 12.
			Assert.Equal("8", Field<UILabel>(select, "m_GenkiValue").text);
			Assert.Equal(1234, Digits(Field<UISprite[]>(Field<CMusicHiScore>(select, "m_MusicHiScore"), "m_ScoreObj")));
			// Counts the level sprites that are lit; the song's level is 8.
			Assert.Equal(8, Field<UISprite[]>(Field<CMusicLevel>(select, "m_MusicLevel"), "m_LevelObj").Count(s => s.spriteName == "tex_07acti_dificon_01"));

			// on to the wear set, and the live
			CMusicSelectMain main = UnityEngine.Object.FindObjectOfType<CMusicSelectMain>();
			Player.RunFrames(70);
			main.MusicSelectToCostumeSet();
			Player.RunFrames(150);
			main.CostumeSetToMusic();
			// m_StartLive is set once the start-live answer has arrived, so the server has spent
			// the stamina by the time this wait ends.
			Assert.True(Player.RunUntil(() => CParamManager.Instance.m_MusicParam.m_StartLive != null, 300));
			Assert.NotNull(UnityEngine.Object.FindObjectOfType<CMusicMain>());
			Assert.Equal(12, m_Player.m_Characters[0].stamina);
			// The save data holds the server's live log id, which ties the client's live to the
			// server's record of it.
			GameServer.LiveLog live = m_Player.m_Lives[Saved.log_live_id];
			Assert.Equal(new[] { 2, 1, 2 }, new[] { live.m_Live.mst_music_id, live.m_Live.mst_style_id, live.m_Live.mst_rhythm_difficulty_id });
			Assert.Empty(Player.Exceptions);
		}

		[Fact]
		public void WithTooLittleStaminaTheDialogShowsTheDrinksAndADrinkRefillsTheIdol()
		{
			LoggedIn();
			// Both the zero stamina and the two drinks have to be resent, because LoggedIn already
			// pulled the old values.
			m_Player.m_Characters[0].stamina = 0;
			m_Player.m_Status.drink_num = 2;
			Send(new CGetNowPlayerStatusAllRequest(), new CAsGetMyCharacterRequest());
			CSceneManager.Instance.ChangeScene((int)CSceneList.eSCENE.eMUSIC_SELECT);
			Assert.True(Player.RunUntil(() => UnityEngine.Object.FindObjectOfType<CMusicSelect>() != null, 60));
			CMusicSelectMain main = UnityEngine.Object.FindObjectOfType<CMusicSelectMain>();
			Player.RunFrames(130);
			main.MusicSelectToCostumeSet();
			Player.RunFrames(150);
			main.CostumeSetToMusic();
			// Taken right after the switch to the live, because the shortfall brings the stamina
			// check dialog up in place of the live.
			CGenkiCheckDialog dialog = UnityEngine.Object.FindObjectOfType<CGenkiCheckDialog>();
			Player.RunFrames(60);
			dialog.OnUseItemCheck();
			Assert.True(Player.RunUntil(() => Field<GameObject>(dialog, "m_ItemUse").activeSelf, 120));
			Assert.Equal("2", Field<UILabel[]>(dialog, "m_ItemNum")[0].text);
			dialog.OnUseItem();
			// Waits for the request to finish and for the selected idol to reach 20, her maximum.
			Assert.True(Player.RunUntil(() => !dialog.IsNetworkRequest() && CParamManager.Instance.m_IdolParam.GetSelectIdolParam().stamina == 20, 300));
			// The server spent exactly one of the two drinks.
			Assert.Equal(1, m_Player.m_Status.drink_num);
			Assert.Empty(Player.Exceptions);
		}

		[Fact]
		public void TheChartPlaysTouchesAreJudgedFromTheirFrameAMissedNoteMissesASkillFiresAndPauseHoldsTheLive()
		{
			LoggedIn();
			StartLive(1, 1);

			At(Just(30));
			Press("n1_tap_01", true);
			// Three frames late falls in the great window, and five frames late on the hold falls
			// in good. This gives the 3, 2, 1 at 588.
			At(Just(45) + 3);
			Press("n1_tap_02", true);
			At(Just(60) + 5);
			Press("n1_hold_01", true);
			// The hold's Judge animator flag shows its press has been judged before the test
			// pauses.
			Assert.True(Player.RunUntil(() => Note("n1_hold_01").m_Anim.GetBool("Judge"), 120));

			// pause: the song, and with it the frame, stands still until the countdown after "no" ends
			CMusicMain live = UnityEngine.Object.FindObjectOfType<CMusicMain>();
			live.m_Pause.OnClick();
			// The frame is recorded at pause. It must be unchanged both during the 120 paused
			// frames and for the first 30 frames of the resume countdown.
			int paused = Judge.GetFrame();
			Player.RunFrames(120);
			Assert.Equal(paused, Judge.GetFrame());
			// Answering "no" resumes the live through a countdown, not at once.
			Field<CPopup>(live.m_Pause, "m_Popup").OnClickNo();
			Player.RunFrames(30);
			Assert.Equal(paused, Judge.GetFrame());
			Assert.True(Player.RunUntil(() => Judge.GetFrame() > paused, 120));

			// the slide is let go by, the flick goes right in time
			At(Just(130));
			// The pointer moves 100 px to the right between press and release, which makes this a
			// rightward flick.
			Input.mousePosition = new Vector3(500, 300, 0);
			Press("n1_flick_01", true);
			Input.mousePosition = new Vector3(600, 300, 0);
			Press("n1_flick_01", false);

			string[] notes = { "n1_tap_01", "n1_tap_02", "n1_hold_01", "n1_slide_01", "n1_flick_01" };
			Assert.Equal(new[] { 3, 2, 1, 0, 3 }, notes.Select(n => Note(n).m_judge_result).ToArray());
			// Perfect 100 + great 80 + good 50 + miss 0 + perfect 100 = 330. The great and perfect
			// values match the combo test below.
			Assert.Equal(330f, Saved.score);
			Assert.Equal(330, Digits(Field<UISprite[]>(Field<CMusicScore>(Judge, "m_MScore"), "m_ScoreUI")));
			// The slide's miss ended the run of three hits, so only the flick's hit remains in the
			// current combo.
			Assert.Equal(1, Saved.combo);
			Assert.Equal(3, Saved.max_combo);
			// Each judge adds ten times its weight: 12 + 10 + 1 − 5 + 12 = 30.
			Assert.Equal(10 * (1.2f + 1.0f + 0.1f - 0.5f + 1.2f), Saved.twinkle_gauge, 3);

			// skill 1 (30 % a roll) started as the live's seed rolled, and its cut-in showed
			Assert.Contains(CMusicSkillDebug.Instance.m_LogList, l => l.m_iSkillID == 1 && l.m_iType == (int)CMusicSkillDebug.SKILL_LOG_TYPE.SKILL_LOG_START);
			// A positive index shows that at least one roll was drawn from the live's seed.
			Assert.True(Saved.m_RandIndex > 0);
			Assert.Equal("icon_skill_001", GameObject.Find("m_SkillNameSpr").GetComponent<UISprite>().spriteName);
			Assert.Empty(Player.Exceptions);
		}

		/// <summary>Every note of chart 1 just in time: the taps, the hold and the slide held to their ends, the flick to the right.</summary>
		internal static void PlayChart1Perfectly()
		{
			// Each press lands on its note's just frame. The hold and the slide are never released
			// here, so they run to their ends.
			At(Just(30));
			Press("n1_tap_01", true);
			At(Just(45));
			Press("n1_tap_02", true);
			At(Just(60));
			Press("n1_hold_01", true);
			At(Just(95));
			Press("n1_slide_01", true);
			At(Just(130));
			// The same 500 to 600 px rightward flick as in the judged test.
			Input.mousePosition = new Vector3(500, 300, 0);
			Press("n1_flick_01", true);
			Input.mousePosition = new Vector3(600, 300, 0);
			Press("n1_flick_01", false);
		}

		[Fact]
		public void AtTheChartsEndTheResultShowsScoreRankAndComboAndANewRecordAndTheServerKeepsTheHighScoreAndExperience()
		{
			LoggedIn();
			// A previous best of 300 at rank 3, which this perfect play of 500 beats.
			m_Player.m_MusicRecords.Add(new CAsGetOpenMusicList { mst_music_id = 1, mst_style_id = 1, mst_rhythm_difficulty_id = 1, best_score = 300, best_mst_play_rank_id = 3 });
			StartLive(1, 1);
			PlayChart1Perfectly();
			Assert.True(Player.RunUntil(() => UnityEngine.Object.FindObjectOfType<CResultMain>() != null, 600));
			CResult1 result = UnityEngine.Object.FindObjectOfType<CResult1>();
			Assert.True(Player.RunUntil(() => Field<UILabel>(result, "m_MaxComboNum").text != "", 300));

			// Five perfects at 100 each.
			Assert.Equal(500, Digits(Field<UISprite[]>(Field<CMusicHiScore>(result, "m_Score"), "m_ScoreObj")));
			Assert.Equal("tex_11gr_rank_06", Field<UISprite>(result, "m_Rank").spriteName);
			Assert.Equal("5", Field<UILabel>(result, "m_MaxComboNum").text);
			Assert.True(Field<GameObject>(result, "m_NewRecord").activeSelf);
			// the live's 50 coins, shown as a coin icon under the result's icon root
			Transform icons = Field<GameObject>(Field<CResultDownWindow>(result, "m_ResultDownWindow"), "m_IconRoot").transform;
			// Fifty coins, which is 500 / 10, the same score-to-coin rule the event test checks on
			// the server.
			Assert.Equal("50", Field<UILabel>(icons.GetComponentInChildren<CIconCoin>(), "m_NumLabel").text);

			// endLive: the live closed, the best kept, the idol's experience (5 stamina x 10) on the server and in CParamManager
			Assert.False(m_Player.m_Lives.Values.Single().m_Open);
			Assert.Equal(500, m_Player.m_MusicRecords[0].best_score);
			// The server stores the same rank 6 that the result's rank sprite shows.
			Assert.Equal(6, m_Player.m_MusicRecords[0].best_mst_play_rank_id);
			Assert.Equal(50, m_Player.m_Characters[0].experience);
			Assert.Equal(50, CParamManager.Instance.m_MusicParam.m_EndLive.after_experience);

			// taps through the result back to the music select, which shows the new best
			CResultMain main = UnityEngine.Object.FindObjectOfType<CResultMain>();
			// Three screen taps, each 90 frames apart, leave the result and reach the music
			// select.
			for (int i = 0; i < 3; i++)
			{
				Player.RunFrames(90);
				main.OnScreenClick();
			}
			Assert.True(Player.RunUntil(() => UnityEngine.Object.FindObjectOfType<CMusicSelect>() != null, 300));
			CMusicSelect select = UnityEngine.Object.FindObjectOfType<CMusicSelect>();
			Assert.True(Player.RunUntil(() => Field<UILabel>(select, "m_MusicTitle").text != "", 300));
			// The music select now shows the server's new best.
			Assert.Equal(500, Digits(Field<UISprite[]>(Field<CMusicHiScore>(select, "m_MusicHiScore"), "m_ScoreObj")));
			Assert.Empty(Player.Exceptions);
		}

		[Fact]
		public void JudgeWindowsGoPerfectGreatGoodMissAroundTheJustFrameAndATouchBeforeThemIsAMiss()
		{
			LoggedIn();
			StartLive(1, 1);
			CJudge judge = Judge;
			CNoteButton tap = Note("n1_tap_01");
			int just = Just(30);
			// perfect +-2, great +-4, good +-6 frames, a miss within 9; before that nothing counts
			int[] offsets = { 0, -2, 2, -3, 4, -6, 6, -7, 9, -20, 20 };
			// PressJudgeFrame is called directly on computed frames, with no touch. The windows
			// are symmetric: −3 is great, −7 is a miss, and so on.
			int[] judged = offsets.Select(d => judge.PressJudgeFrame(just + d, tap)).ToArray();
			Assert.Equal(new[] { 3, 3, 3, 2, 2, 1, 1, 0, 0, 0, 0 }, judged);
			// a hold is let go in the windows around its end; after them it is a miss
			CNoteButton hold = Note("n1_hold_01");
			// Just(80) is the hold's end frame. Releasing at 0 gives perfect, +3 great, −5 good,
			// −8 miss, and +20 miss.
			Assert.Equal(new[] { 3, 2, 1, 0, 0 }, new[] { 0, 3, -5, -8, 20 }.Select(d => judge.ReleaseJudgeFrame(Just(80) + d, hold)).ToArray());
		}

		[Fact]
		public void EachHitAddsToTheComboAndAMissEndsItEveryTenComboAddsOnePercentAndTheGaugeFollows()
		{
			LoggedIn();
			StartLive(1, 1);
			CJudge judge = Judge;
			CNoteButton tap = Note("n1_tap_01");
			// The first ten perfects score 100 each. The eleventh comes with ten combo and gets +1
			// %, so it scores 101, making 1101 in total.
			for (int i = 0; i < 11; i++) judge.Judge((int)CJudge.eJUDGE.ePERFECT, tap);
			Assert.Equal(10 * 100 + 101f, Saved.score);
			judge.Judge((int)CJudge.eJUDGE.eMISS, tap);
			// After the miss the combo is back to 1, so the great scores a plain 80.
			judge.Judge((int)CJudge.eJUDGE.eGREAT, tap);
			Assert.Equal(1101 + 80f, Saved.score);
			Assert.Equal(1, Saved.combo);
			Assert.Equal(11, Saved.max_combo);
			// Eleven perfects at 12, a miss at −5 and a great at 10 give 137.
			Assert.Equal(11 * 12f - 5f + 10f, Saved.twinkle_gauge, 3);
			// The counts are indexed by marker, then note type − 1, then judge. In miss, good,
			// great, perfect order they read 1, 0, 1, 11.
			Assert.Equal(new[] { 1, 0, 1, 11 }, Saved.judge_count[tap.m_MarkerIndex][tap.m_NoteTypeIndex - 1]);
		}

		[Fact]
		public void ASkillStartsWhenItsRollComesUnderItsRateTakesEffectAtItsComboAndEndsAfterItsTime()
		{
			LoggedIn();
			CTableManager tables = CTableManager.Instance;
			// Loads the tables that the skill checks read but LoggedIn did not load.
			foreach (CTableManager.eTABLE_TYPE t in new[] { CTableManager.eTABLE_TYPE.eMST_SKILL_CONDITION, CTableManager.eTABLE_TYPE.eMST_MUSIC_NOTE, CTableManager.eTABLE_TYPE.eMST_JUDGE, CTableManager.eTABLE_TYPE.eMST_RHYTHM_MARKER_TYPE }) tables.LoadRequest(t);
			Assert.True(Player.RunUntil(() => !tables.isLoad(), 60));
			Application.targetFrameRate = 30;
			Saved.mst_music_id = Saved.mst_style_id = Saved.mst_rhythm_difficulty_id = 1;

			// a seed whose first roll (0-10000) misses skill 1's 30 % and whose second hits it
			PhpMtRand rolls = new PhpMtRand();
			// The two Range calls in the condition consume the generator's first and second rolls
			// in order. This finds the first seed whose first roll is over 3000 and whose second
			// roll is at or under 3000.
			int seed = Enumerable.Range(1, 1000).First(s => { rolls.SetSeed(s); return rolls.Range(0, 10000) > 3000 && rolls.Range(0, 10000) <= 3000; });
			CMstSkillDetail.CMstSkillDetailData skill = tables.m_MstSkillDetail.mst_skill_detail.First(d => d.mst_skill_id == 1 && d.level == 1);
			CSkillCheck check = new CSkillCheck();
			check.SetupSkill(skill);
			check.SetSeed(seed);
			Assert.False(check.CheckStartSkill(skill, false));
			Assert.True(check.CheckStartSkill(skill, false));
			// Two start checks drew two rolls.
			Assert.Equal(2, Saved.m_RandIndex);

			// its effect needs a combo of 10, once
			Saved.combo = 9;
			Assert.False(check.CheckEffectSkill(skill, false));
			Saved.combo = 10;
			Assert.True(check.CheckEffectSkill(skill, false));
			// A second effect check at the same combo is refused.
			Assert.False(check.CheckEffectSkill(skill, false));

			// it ends after 180 frames (6 s) of checks, one a 1/60 s frame
			Assert.False(Enumerable.Range(0, 300).Any(i => check.CheckEndSkill(skill, false)));
			Assert.True(Enumerable.Range(0, 70).Any(i => check.CheckEndSkill(skill, false)));

			// a start rate of 0 % plus the judge count / 2 (2000 judges: +10 %), checked every frame, keeps its 10 %
			tables.m_MstSkillCondition.mst_skill_condition = tables.m_MstSkillCondition.mst_skill_condition.Concat(new[] {
				new CMstSkillCondition.CMstSkillConditionData { id = 90, skill_condition_id = 90, or_group_num = 1, and_num = 1, condition_type = 20, param = 2 },
				new CMstSkillCondition.CMstSkillConditionData { id = 91, skill_condition_id = 90, or_group_num = 1, and_num = 2, condition_type = 13, param = 0 } }).ToArray();
			CMstSkillDetail.CMstSkillDetailData judged = new CMstSkillDetail.CMstSkillDetailData { id = 90, start_skill_condition_id = 90, effect_skill_condition_id = 3, finish_skill_condition_id = 4 };
			// Two thousand perfect judges, which the existing comment turns into +10 %.
			Saved.judge_count[0][0][(int)CJudge.eJUDGE.ePERFECT] = 2000;
			// Resets the roll index so the new seed's rolls start from the first one.
			Saved.m_RandIndex = 0;
			// Finds a seed whose first 20 rolls are all over 1000. Any start in those 20 checks
			// would need a roll at or under the rate.
			seed = Enumerable.Range(1, 1000).First(s => { rolls.SetSeed(s); return Enumerable.Range(0, 20).All(i => rolls.Range(0, 10000) > 1000); });
			CSkillCheck bonus = new CSkillCheck();
			bonus.SetupSkill(judged);
			bonus.SetSeed(seed);
			Assert.False(Enumerable.Range(0, 20).Any(i => bonus.CheckStartSkill(judged, false)));
		}

		[Fact]
		public void TheServerRefusesALiveWithoutStaminaOrEndedTwiceAndKeepsABetterScoreOnly()
		{
			LoggedIn();
			// Four stamina is below this chart's cost, so the start is refused and leaves the
			// stamina and the live log untouched.
			m_Player.m_Characters[0].stamina = 4;
			CParamManager.Instance.m_MusicListParam.SetMusicIDSelectParam(1, 1, 1);
			CStartLiveRquest start = new CStartLiveRquest();
			Send(start);
			Assert.False(start.m_bSuccess);
			Assert.Equal(4, m_Player.m_Characters[0].stamina);
			Assert.Empty(m_Player.m_Lives);

			m_Player.m_Characters[0].stamina = 20;
			// The stored best of 400 is above the 150 played below, so the record must stay.
			m_Player.m_MusicRecords.Add(new CAsGetOpenMusicList { mst_music_id = 1, mst_style_id = 1, mst_rhythm_difficulty_id = 1, best_score = 400, best_mst_play_rank_id = 5 });
			start = new CStartLiveRquest();
			Send(start);
			Assert.True(start.m_bSuccess);
			Played(150, 2, 2, 3);
			Send(new CEndLiveRequest());
			CAsEndLive end = CParamManager.Instance.m_MusicParam.m_EndLive;
			// new_record is 0 because 150 does not beat the 400 already stored.
			Assert.Equal(new[] { 150, 2, 2, 3, 2, 0 }, new[] { end.score, end.max_combo, end.perfect_count, end.miss_count, end.play_rank, end.new_record });
			Assert.Equal(400, m_Player.m_MusicRecords[0].best_score);
			Assert.Equal(5, m_Player.m_MusicRecords[0].best_mst_play_rank_id);

			// Clearing the answer makes a refused second end show up as null.
			CParamManager.Instance.m_MusicParam.m_EndLive = null;
			Send(new CEndLiveRequest());
			Assert.Null(CParamManager.Instance.m_MusicParam.m_EndLive);
			// The experience was granted once; the refused second end adds nothing.
			Assert.Equal(50, m_Player.m_Characters[0].experience);
		}

		[Fact]
		public void SongTwoPlaysInTheSSStyleAlongItsPlacementToTheResult()
		{
			LoggedIn();
			StartLive(2, 1, 2);
			At(Just(24));
			Press("n2_tap_01", true);
			// Song 2's first tap is judged perfect when pressed on its just frame.
			Assert.Equal((int)CJudge.eJUDGE.ePERFECT, Note("n2_tap_01").m_judge_result);
			Assert.True(Player.RunUntil(() => UnityEngine.Object.FindObjectOfType<CResultMain>() != null, 600));
			// One perfect at 100, and the four notes never pressed are missed.
			Assert.Equal(new[] { 100, 1, 4 }, new[] { CParamManager.Instance.m_MusicParam.m_EndLive.score, CParamManager.Instance.m_MusicParam.m_EndLive.perfect_count, CParamManager.Instance.m_MusicParam.m_EndLive.miss_count });
			Assert.Empty(Player.Exceptions);
		}

		[Fact]
		public void StaminaComesBackAPointAnIntervalUpToTheMaximumAndTheAnswerCarriesTheTimeToTheNext()
		{
			LoggedIn();
			DateTime start = new DateTime(2016, 4, 1, 9, 0, 0);
			GameServer.Server.Now = start;
			CParamManager.Instance.m_MusicListParam.SetMusicIDSelectParam(2, 1, 2);
			// Song 2's NORMAL chart costs 8, so stamina goes from 20 to 12.
			Send(new CStartLiveRquest());
			Assert.Equal(12, m_Player.m_Characters[0].stamina);

			// STAMINA_HEAL_INTERVAL 300 s: two points after 650 s, the next in 250 s; full a day later
			GameServer.Server.Now = start.AddSeconds(650);
			Send(new CAsGetMyCharacterRequest());
			CAsGetMyCharacter idol = CParamManager.Instance.m_IdolParam.GetIdolParam("c1");
			// 650 s holds two full 300 s intervals, so 12 + 2 = 14. The next point is 300 − 50 =
			// 250 s away.
			Assert.Equal(new[] { 14, 250 }, new[] { idol.stamina, idol.next_heal_seconds });

			// the client counts each idol's next point down: hers stays hers when another idol is the selected one
			m_Player.m_Characters.Add(new CAsGetMyCharacter { usr_character_id = "c2", mst_character_id = 2, mst_class_id = 1, stamina = 20, max_stamina = 20, skill_list = new CAsCharacterSkill[0] });
			m_Player.m_Status.usr_character_id_main = "c2";
			// At 899 s the server still reports c1 at 14 with one second to go. The client's
			// 90-frame countdown carries her to 15, while the selected idol c2 stays at 20.
			GameServer.Server.Now = start.AddSeconds(899);
			Send(new CGetNowPlayerStatusAllRequest(), new CAsGetMyCharacterRequest());
			Player.RunFrames(90);
			Assert.Equal(new[] { 15, 20 }, new[] { CGenkiCount.Instance.GetNowStamina(1), CParamManager.Instance.m_IdolParam.GetSelectIdolParam().stamina });
			GameServer.Server.Now = start.AddDays(1);
			Send(new CAsGetMyCharacterRequest());
			idol = CParamManager.Instance.m_IdolParam.GetIdolParam("c1");
			// A day later c1 is capped at her maximum of 20, with no countdown left.
			Assert.Equal(new[] { 20, 0 }, new[] { idol.stamina, idol.next_heal_seconds });
		}

		/// <summary>What a live's end reports (GetInputByte): its score, max combo and judge counts, one input at least.</summary>
		static void Played(int score, int maxCombo, int perfect, int miss)
		{
			// These fields and the single input entry are what the end-live request reports to the
			// server.
			Saved.score = score;
			Saved.max_combo = maxCombo;
			Saved.judge_count[0][0][(int)CJudge.eJUDGE.ePERFECT] = perfect;
			Saved.judge_count[0][0][(int)CJudge.eJUDGE.eMISS] = miss;
			Saved.input_data.Add(new CNoteParameter { name = "n1_tap_01", type = 1, Frame = 30, IsPress = true });
		}

		[Fact]
		public void TheResultsGaugeIsTheJudgeCountsSumNotCutDownByFloatDrift()
		{
			LoggedIn();
			CParamManager.Instance.m_MusicListParam.SetMusicIDSelectParam(1, 1, 1);
			Send(new CStartLiveRquest());
			// a great, a good and three misses: 10 + 1 - 3 x 5
			Played(100, 1, 0, 3);
			// A great and a good on top of Played's three misses.
			Saved.judge_count[0][0][(int)CJudge.eJUDGE.eGREAT] = 1;
			Saved.judge_count[0][0][(int)CJudge.eJUDGE.eGOOD] = 1;
			Send(new CEndLiveRequest());
			// The weights are whole numbers, so the gauge comes back as exactly 10 + 1 − 15 = −4.
			Assert.Equal(-4, CParamManager.Instance.m_MusicParam.m_EndLive.twinkle_gauge);
		}

		[Fact]
		public void AnEventLiveEarnsEventPointsAndTheRewardsReachedAndTheEventTopShowsThemAndTheNextReward()
		{
			LoggedIn();
			Send(new CGetEventListRequest());
			Assert.Equal("スターライトフェス", CParamManager.Instance.m_EventParam.m_EventList.Single().name);
			// Starts just below the threshold that the wear reward sits at, which this live
			// crosses.
			m_Player.m_EventPoints[1] = 498;
			CParamManager.Instance.m_EventParam.m_SelectMstEventID = 1;
			CParamManager.Instance.m_MusicListParam.SetMusicIDSelectParam(1, 1, 1);
			Send(new CStartLiveRquest());
			Played(500, 5, 5, 0);
			Send(new CEndLiveRequest());
			CAsEndLive end = CParamManager.Instance.m_MusicParam.m_EndLive;
			// Five points earned bring the total from 498 to 503.
			Assert.Equal(new[] { 5, 503 }, new[] { end.event_get_point, end.event_point });
			// the wear reached, shown as a wear (production type 2)
			Assert.Equal(new[] { 103, 2 }, new[] { end.event_get_item.Single().obj_id, end.event_get_item.Single().mst_reward_production_type_id });
			Assert.Equal(105, end.event_next_item.Single().obj_id);
			// The reward wear is now in the player's wear list on the server.
			Assert.Contains(m_Player.m_Wears, w => w.mst_wear_id == 103);
			Assert.Equal(500 / 10, m_Player.m_Status.coin_num);

			CGetTopDataRequest top = new CGetTopDataRequest { mst_event_id = 1 };
			Send(top);
			CAsGetEventTopData data = CParamManager.Instance.m_EventParam.m_TopData;
			// The top data shows the new total and the next reward, at 1000.
			Assert.Equal(new object[] { 503, 1000, "ほしぞらイヤリング" }, new object[] { data.point, data.next_reward_point, data.next_reward_name });
		}

		[Fact]
		public void SetSkillGivesTheIdolOneOfHerSkillsOnTheServerAndInCParamManagerAndRefusesOneSheLacks()
		{
			LoggedIn();
			CSetSkillRequest set = new CSetSkillRequest();
			set.SetArg("c1", "k2");
			Send(set);
			// The idol's skill level follows the chosen skill's level, which is 2 for k2.
			Assert.Equal(new object[] { "k2", 2 }, new object[] { m_Player.m_Characters[0].usr_character_skill_id, m_Player.m_Characters[0].skill_level });
			Assert.Equal("k2", CParamManager.Instance.m_IdolParam.GetIdolParam("c1").usr_character_skill_id);

			set = new CSetSkillRequest();
			set.SetArg("c1", "k9");
			Send(set);
			// k9 is not in her skill list, so both the server and CParamManager keep k2.
			Assert.Equal("k2", m_Player.m_Characters[0].usr_character_skill_id);
			Assert.Equal("k2", CParamManager.Instance.m_IdolParam.GetIdolParam("c1").usr_character_skill_id);
		}

		[Fact]
		public void TheLastLiveIsAskedWhileOpenAndQuittingAPausedLiveGivesItUpAndReturnsToTheMusicSelect()
		{
			LoggedIn();
			// Song 1, difficulty 2, style 1, so the last live reads 1, 1, 2 as music, style,
			// difficulty.
			CMusicMain live = StartLive(1, 2);
			string id = Saved.log_live_id;
			CGetLastLiveRequest last = new CGetLastLiveRequest();
			Send(last);
			Assert.True(last.m_bSuccess);
			Assert.Equal(new[] { 1, 1, 2 }, new[] { CParamManager.Instance.m_MusicParam.m_LastLive.mst_music_id, CParamManager.Instance.m_MusicParam.m_LastLive.mst_style_id, CParamManager.Instance.m_MusicParam.m_LastLive.mst_rhythm_difficulty_id });

			live.m_Pause.OnClick();
			// Answering "yes" on the pause popup gives the live up.
			Field<CPopup>(live.m_Pause, "m_Popup").OnClickYes();
			Assert.True(Player.RunUntil(() => UnityEngine.Object.FindObjectOfType<CMusicSelectMain>() != null, 300));
			Assert.False(m_Player.m_Lives[id].m_Open);
			Assert.False(Saved.m_isLive);
			// The eight stamina spent at the start is not returned when the live is given up.
			Assert.Equal(12, m_Player.m_Characters[0].stamina);
			// Giving up stores no record for the chart.
			Assert.Empty(m_Player.m_MusicRecords);
			last = new CGetLastLiveRequest();
			Send(last);
			// Once the live is closed, there is no last live left to return.
			Assert.False(last.m_bSuccess);
		}
	}
}
