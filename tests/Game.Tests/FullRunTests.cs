/*
 * Plays one new player through the whole game in order: title and download, the prologue, the
 * first idol choice, Home, a street live, one gacha draw, and back to Home. After each stage it
 * checks both the game's own state and the server's record for the same player. Every stage waits
 * frame by frame with Player.RunUntil until a scene object or a private step value shows up. The
 * stages must run in this order, because each one uses objects and server state left by the stage
 * before. The server player p is looked up once, and its lists are read again later, so later
 * checks see what the live and the draw added.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

namespace Game.Tests
{
	/// <summary>One run through the game as a new player, through the program's own scenes and the server stand-in.</summary>
	public class FullRunTests : GameTest
	{
		/// <summary>
		/// Reads a private member by name through TitleLoginTests.Field; the step and label checks
		/// below depend on it.
		/// </summary>
		static T Field<T>(object o, string name) { return TitleLoginTests.Field<T>(o, name); }

		static int Scene { get { return CSceneManager.Instance.GetSceneID(); } }

		/// <summary>
		/// Runs frames until an object of type T exists, up to the given count (900 by default); on
		/// timeout the assertion fails with the type's name as its message.
		/// </summary>
		static T Wait<T>(int frames = 900) where T : Object
		{
			Assert.True(Player.RunUntil(() => Object.FindObjectOfType<T>() != null, frames), typeof(T).Name);
			return Object.FindObjectOfType<T>();
		}

		/// <summary>A tutorial page that is open is closed (its cancel button); true when none is running.</summary>
		static bool PastTutorial()
		{
			// The tutorial state is read as text through the enum's ToString, so it is compared by
			// member name rather than by value.
			string state = Field<object>(CTutorialMain.Instance, "m_State").ToString();
			// Called inside RunUntil conditions, this closes at most one open page per frame until
			// IsEnd reports the tutorial over.
			if (state == "eACTIVE") CTutorialMain.Instance.OnCancelClick();
			return CTutorialMain.Instance.IsEnd();
		}

		/// <summary>The models Home's main idol stands in.</summary>
		static int[] HomeIdol()
		{
			// The main character is created a few frames after Home appears, so this waits for it
			// before reading its setup parameters.
			Assert.True(Player.RunUntil(() => CActorManager.Instance.GetMainCharacter<CCharacter>() != null, 900));
			return Field<CCharacter.CSetupParameter>(CActorManager.Instance.GetMainCharacter<CCharacter>(), "m_SetupParam").m_iModelIDList;
		}

		const int kHomeMain = 9;	// CHome.ePROG_UPDATE.ePROG_MAIN

		[Fact]
		public void ANewPlayerLogsInDownloadsReachesHomePlaysALiveDrawsOnceAndIsBackHome()
		{
			// タイトル: タップ、規約、名前 → 新しいプレイヤー
			TitleLoginTests.FirstStart("ひかり");
			// FirstStart creates the server player; the first player added gets the ID looked up
			// on the next line.
			Assert.True(Player.RunUntil(() => Scene == (int)CSceneList.eSCENE.eRESOURCE_DOWNLOAD, 900));
			GameServer.PlayerState p = GameServer.Server.Find("100000001");
			Assert.Equal("ひかり", p.m_Status.name);
			Assert.Equal(p.m_SessionId, CParamManager.Instance.m_LoginParam.SessionCode);

			// ダウンロード: 確認のポップアップに答えて、アフタータイトルへ
			ResourceTests.TapThroughDownloads(ResourceTests.DownloadPopup());
			Assert.Equal((int)CSceneList.eSCENE.eAFTER_TITLE, Scene);
			// The table the client saved to this test's data folder must match the server's build
			// byte for byte.
			Assert.Equal(GameServer.ResourceBuild.Find("Table/mst_music.enc").m_Bytes, File.ReadAllBytes(Path.Combine(m_DataDir, "ExternalFile/Table/mst_music.enc")));

			// プロローグ: タップで読み進め、最初のアイドル選択へ
			CAdventure adv = Wait<CAdventure>();
			Assert.Equal("|ここは星の見える丘の上の芸能事務所。", StoryTests.Shown(adv));
			// Each pass reads the current line before clicking; three clicks are expected to bring
			// the prologue to the idol choice.
			for (int i = 0; i < 3; i++)
			{
				StoryTests.Shown(adv);
				adv.OnScreenClick();
			}
			CAddIdolSelect add = Wait<CAddIdolSelect>();
			// The selection screen reaches progress 2 before a choice can be confirmed.
			Assert.True(Player.RunUntil(() => Field<int>(add, "m_iMainProgress") == 2, 600));
			int idol = add.GetSelectIdolMstID();
			add.OnEnterButtonClick();
			CostumeTests.Press(add.m_Popup);

			// ホーム: 選んだアイドルが立つ
			CHome home = Wait<CHome>();
			int[] models = { 110411, 110111, 110211, 0, 0, 0 };	// ひかりの最初の衣装: 頭 104、上 101、下 102
			Assert.Equal(1, idol);
			Assert.Equal(models, HomeIdol());
			Assert.Equal(idol, Assert.Single(p.m_Characters).mst_character_id);
			Assert.Equal(idol, CParamManager.Instance.m_IdolParam.GetSelectIdolParam().mst_character_id);
			HomeTests.CloseInfo(home);
			// One loop handles the login bonus dialog, once its text is set, and any tutorial
			// pages, because their order is not fixed; it ends when Home is in its main progress.
			Assert.True(Player.RunUntil(() =>
			{
				if (HomeTests.BonusPanel() != null && HomeTests.BonusPanel().m_Dialog.m_LabelName.text != "") HomeTests.BonusPanel().m_Dialog.Button();
				return PastTutorial() && Field<int>(home, "m_iMainProgress") == kHomeMain;
			}, 1800));
			Assert.Empty(Player.Exceptions);

			// アクティビティ → ストリートライブ → 楽曲選択: 最初の曲を DD スタイルで
			HomeTests.Tap("Activity");
			CActivityMain activity = Wait<CActivityMain>();
			Assert.True(Player.RunUntil(() => Field<int>(activity, "step") == 4, 600));
			activity.MainToStreetLive();
			CMusicSelect select = Wait<CMusicSelect>();
			Assert.True(Player.RunUntil(() => Field<UILabel>(select, "m_MusicTitle").text != "", 300));
			Assert.Equal("スタートライン", Field<UILabel>(select, "m_MusicTitle").text);
			CMusicSelectMain main = Object.FindObjectOfType<CMusicSelectMain>();
			Assert.True(Player.RunUntil(() => PastTutorial() && Field<int>(main, "m_Step") == 9, 600));
			select.ChangeStyle();
			// Fixed frame counts, not conditions, separate the style change, the wear-set page and
			// the start of the song.
			Player.RunFrames(70);
			main.MusicSelectToCostumeSet();
			Player.RunFrames(150);
			main.CostumeSetToMusic();

			// ライブ: 全部のノーツをちょうどに
			Assert.True(Player.RunUntil(() => CParamManager.Instance.m_MusicParam.m_StartLive != null && Object.FindObjectOfType<CMusicMain>() != null, 600));
			CMusicMain live = Object.FindObjectOfType<CMusicMain>();
			Assert.True(Player.RunUntil(() => live.m_Pause.m_bUseOK, 600));
			LiveTests.PlayChart1Perfectly();
			CResultMain result = Wait<CResultMain>(600);
			CResult1 result1 = Object.FindObjectOfType<CResult1>();
			Assert.True(Player.RunUntil(() => Field<UILabel>(result1, "m_MaxComboNum").text != "", 300));
			// 結果のスコアがサーバーに残る (アイドルのステータスの分、素のノーツ 5 × 100 より多い)
			long score = LiveTests.Digits(Field<UISprite[]>(Field<CMusicHiScore>(result1, "m_Score"), "m_ScoreObj"));
			Assert.True(score > 500);
			Assert.Equal("5", Field<UILabel>(result1, "m_MaxComboNum").text);
			CAsGetOpenMusicList record = Assert.Single(p.m_MusicRecords);
			// The server's single record for this song holds music 1, style 1 and the score shown
			// on screen.
			Assert.Equal(new long[] { 1, 1, score }, new long[] { record.mst_music_id, record.mst_style_id, record.best_score });
			Assert.Equal(score, CParamManager.Instance.m_MusicParam.m_EndLive.score);
			// Three clicks, 90 frames apart, move through the result pages back to song selection.
			for (int i = 0; i < 3; i++)
			{
				Player.RunFrames(90);
				result.OnScreenClick();
			}
			select = Wait<CMusicSelect>(300);
			Assert.True(Player.RunUntil(() => Field<UILabel>(select, "m_MusicTitle").text != "", 300));
			// The song list's high score must now show the same score as the result.
			Assert.Equal(score, LiveTests.Digits(Field<UISprite[]>(Field<CMusicHiScore>(select, "m_MusicHiScore"), "m_ScoreObj")));
			Assert.Empty(Player.Exceptions);

			// 戻ってアクティビティから共通メニューのガチャへ (スタークリスタル5個は運営からの贈り物)
			main = Object.FindObjectOfType<CMusicSelectMain>();
			Assert.True(Player.RunUntil(() => Field<int>(main, "m_Step") == 9, 600));
			main.TouchBackButton();
			activity = Wait<CActivityMain>();
			Assert.True(Player.RunUntil(() => Field<int>(activity, "step") == 4, 600));
			// The five free crystals are set straight on the server, before the gacha scene loads
			// them, so the draw at five crystals is paid for; after it the count is 0.
			p.m_Status.free_stone_num = 5;
			int owned = p.m_Wears.Count;
			HomeTests.Tap("Gacha");
			CGachaMain gacha = Wait<CGachaMain>();
			Assert.True(Player.RunUntil(() => PastTutorial() && GachaShopTests.Banners(gacha).Length > 0, 600));

			// 1回引く: 確認、演出をタップで送り、引いたガチャの画面へ
			CGachaWait wait = GachaShopTests.OpenFirstGacha(gacha);
			GachaShopTests.Confirm(wait).OnClickYes();
			wait = GachaShopTests.PlayProduction();
			// The draw adds exactly one wear, and it is the last in the list, which the next line
			// reads.
			Assert.Equal(owned + 1, p.m_Wears.Count);
			CAsWear drawn = p.m_Wears.Last();
			Assert.Equal("0", drawn.usr_character_id);	// 共用衣装棚
			Assert.Contains(drawn.mst_wear_id, new[] { 101, 102, 103, 104 });	// 衣装ガチャのラインナップ
			Assert.Equal(0, p.m_Status.free_stone_num);
			Assert.Equal(drawn.mst_wear_id, CParamManager.Instance.m_GachaParam.m_EjectWear.mst_wear_id);
			Assert.Equal(drawn.mst_wear_id, CParamManager.Instance.m_CostumeParam.GetCostumeParameter(drawn.usr_wear_id).mst_wear_id);

			// 戻る → ガチャ一覧 → 共通メニューのホーム
			wait.OnClickBack();
			gacha = Wait<CGachaMain>(600);
			Assert.True(Player.RunUntil(() => GachaShopTests.Banners(gacha).Length > 0, 600));
			HomeTests.Tap("Home");
			home = Wait<CHome>(600);
			// Back on Home, the idol still wears her first models, because the drawn wear went to
			// the shared closet.
			Assert.Equal(models, HomeIdol());
			Assert.True(Player.RunUntil(() => Field<int>(home, "m_iMainProgress") == kHomeMain, 900));
			Assert.Equal((int)CSceneList.eSCENE.eHOME, Scene);
			Assert.Empty(Player.Exceptions);
		}
	}
}
