/*
 * Runs the game through a test player to check what the sound channels play as scenes change. Each
 * test first writes files to disk: downloaded resources through Downloaded, saved options through
 * Saved. Then it starts the app to its title, steps frames and reads the CriAtomSource playbacks
 * under CSoundManager's "Sound" child. Saved ends with Restart, so it must come before
 * StartToTitle for the started app to see its values. Playing and Sheet read live state, so each
 * assertion follows a RunFrames or RunUntil. Voice cue sheets from the download are named by full
 * path under persistentDataPath, through External, while fixed sheets keep a relative name.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class SoundTests : GameTest
	{
		/// <summary>What the download scene leaves in ExternalFile/: the lists, tables, JSON bundles and cue sheets the data server builds.</summary>
		void Downloaded()
		{
			// Names are mapped before writing, for example "sound/voice/voice_chara_001" becomes
			// ExternalFile/Sound/External/Voice/voice_chara_001. Other "sound/" names go under
			// Sound/External/, "html/" entries are skipped, and any other name is written as it
			// stands.
			foreach (GameServer.Download d in GameServer.ResourceBuild.All())
			{
				string name = d.m_Name;
				if (name.StartsWith("html/")) continue;
				if (name.StartsWith("sound/voice/")) name = "Sound/External/Voice/" + name.Substring("sound/voice/".Length);
				else if (name.StartsWith("sound/")) name = "Sound/External/" + name.Substring("sound/".Length);
				string path = Path.Combine(m_DataDir, "ExternalFile", name);
				// Mapped names are nested, so the folders must exist before WriteAllBytes.
				Directory.CreateDirectory(Path.GetDirectoryName(path));
				File.WriteAllBytes(path, d.m_Bytes);
			}
		}

		/// <summary>Saved data from an earlier run: the character and class chosen last and the option volumes.</summary>
		void Saved(int chara, int cls, int bgm = 7, int voice = 8, int se = 7)
		{
			CSaveDataManager save = CSaveDataManager.Instance;
			// CreateData comes before the GetData calls, and each data type is saved on its own.
			save.CreateData();
			CUserParameter user = save.GetData<CUserParameter>(CSaveDataManager.eDATA_TYPE.eUSER_DATA);
			// The tests expect a stored volume n to give a playback volume of n/10, so bgm 4 gives
			// 0.4 and bgm 0 gives 0.
			user.musicVolume = bgm;
			user.voiceVolume = voice;
			user.seVolume = se;
			save.Save(CSaveDataManager.eDATA_TYPE.eUSER_DATA);
			save.GetData<CAppEndParameter>(CSaveDataManager.eDATA_TYPE.eAPPEND_DATA).selectCharaID = chara;
			save.GetData<CAppEndParameter>(CSaveDataManager.eDATA_TYPE.eAPPEND_DATA).selectClassID = cls;
			save.Save(CSaveDataManager.eDATA_TYPE.eAPPEND_DATA);
			Restart();
		}

		/// <summary>The app started, its title waiting for a tap.</summary>
		static CTitle StartToTitle()
		{
			Player.StartApp();
			// RunUntil returns false if the condition is not met within the limit in its second
			// argument, so Assert.True fails the test on a timeout.
			Assert.True(Player.RunUntil(() => Playing("BGM").Count > 0, 60));
			Player.RunFrames(20);
			return Object.FindObjectOfType<CTitle>();
		}

		/// <summary>The playbacks on CSoundManager's channel objects (BGM0.., SE0.., VOICE0.. under its "Sound").</summary>
		static List<CriAtomExPlayback> Playing(string channel)
		{
			List<CriAtomExPlayback> list = new List<CriAtomExPlayback>();
			// Matching is by prefix, so "BGM" gathers the playbacks of BGM0, BGM1 and so on into
			// one list.
			foreach (Transform slot in CSoundManager.Instance.transform.Find("Sound"))
				if (slot.name.StartsWith(channel)) list.AddRange(slot.GetComponent<CriAtomSource>().playbacks);
			return list;
		}

		static CriAtomCueSheet Sheet(string name)
		{
			// The tests read a null result as a sheet that is no longer registered.
			return CSoundManager.Instance.transform.Find("CRIWARE").GetComponent<CriAtom>().GetCueSheetInternal(name);
		}

		static string External(string path) { return Application.persistentDataPath + "/ExternalFile/" + path; }

		[Fact]
		public void SceneBgmIsReplacedByTheNextWithEffectsAndVoicesBesideAndReturningToTheTitleClearsTheCueSheets()
		{
			Downloaded();
			Saved(1, 1);
			CTitle title = StartToTitle();
			// Single also asserts that exactly one BGM playback exists.
			CriAtomExPlayback titleBgm = Playing("BGM").Single();
			Assert.Equal("Sound/Fixed/bgm_title", titleBgm.cueSheet);
			Assert.True(titleBgm.loop);

			title.OnScreenClick();	// ロゴを飛ばしてタイトルコール
			title.OnScreenClick();	// スタート: 決定音
			Player.RunFrames(1);
			Assert.Equal(External("Sound/External/Voice/voice_chara_001"), Playing("VOICE").Single().cueSheet);
			Assert.Equal("Sound/Fixed/se_system", Playing("SE").Single().cueSheet);
			// Assert.Same shows the title BGM kept running, not restarted, while the voice and the
			// effect started beside it.
			Assert.Same(titleBgm, Playing("BGM").Single());

			CAdventure.CAdventureCreateParam prologue = new CAdventure.CAdventureCreateParam { m_iScriptID = 2, m_iWordsID = 3, m_iBackSceneID = (int)CSceneList.eSCENE.eHOME, m_iStoryID = -1 };
			CSceneManager.Instance.ChangeScene((int)CSceneList.eSCENE.eADVENTURE, prologue);
			// This waits for any new BGM playback; the Single below then asserts that the old one
			// is gone.
			Assert.True(Player.RunUntil(() => Playing("BGM").Any(p => p != titleBgm), 120));
			CriAtomExPlayback storyBgm = Playing("BGM").Single();
			Assert.Equal("Sound/Fixed/bgm_story", storyBgm.cueSheet);
			Assert.Equal(CriAtomExPlayback.Status.Removed, titleBgm.GetStatus());

			// 通信エラーやダウンロードの後と同じく、フェード付きでタイトルへ戻る
			CSceneManager.Instance.ChangeScene((int)CSceneList.eSCENE.eTITLE, new CTitle.CTitleCreateParam { m_bIsFade = true });
			Assert.True(Player.RunUntil(() => Object.FindObjectOfType<CTitle>() != null, 30));
			Player.RunFrames(1);
			// Player.Exceptions is checked so an error thrown during the fade cannot pass unseen.
			Assert.Empty(Player.Exceptions);
			Assert.Equal(CriAtomExPlayback.Status.Removed, storyBgm.GetStatus());
			// Every cue sheet the earlier scenes loaded must be released, the downloaded voice
			// sheet included.
			Assert.Null(Sheet("Sound/Fixed/bgm_story"));
			Assert.Null(Sheet("Sound/Fixed/se_system"));
			Assert.Null(Sheet(External("Sound/External/Voice/voice_chara_001")));
			Assert.True(Player.RunUntil(() => Playing("BGM").Count > 0, 30));
			Assert.Equal("Sound/Fixed/bgm_title", Playing("BGM").Single().cueSheet);
			Assert.NotNull(Sheet("Sound/Fixed/bgm_title"));
			Assert.Empty(Player.Exceptions);
		}

		[Fact]
		public void OptionVolumesReachEveryPlaybackAndTheSettingBarsReachThePlayingOnes()
		{
			Downloaded();
			Saved(2, 1, bgm: 4, voice: 6, se: 3);
			CTitle title = StartToTitle();
			title.OnScreenClick();
			title.OnScreenClick();
			Player.RunFrames(1);
			Assert.Equal(0.4f, Playing("BGM").Single().volume, 4);
			Assert.Equal(0.6f, Playing("VOICE").Single().volume, 4);
			Assert.Equal(0.3f, Playing("SE").Single().volume, 4);

			CSceneManager.Instance.ChangeScene((int)CSceneList.eSCENE.eSETTING);
			Assert.True(Player.RunUntil(() => Object.FindObjectOfType<CSetting>() != null, 30));
			CVolume volume = Object.FindObjectOfType<CSetting>().m_Volume;
			// The bar loads its value asynchronously, so the test waits for it to show the saved
			// 0.4 before moving it.
			Assert.True(Player.RunUntil(() => volume.m_MusicBar.value == 0.4f, 60));

			CriAtomExPlayback bgm = Playing("BGM").Single();
			volume.m_MusicBar.value = 0.9f;
			// GetNow is called after each bar change, so both changes are taken up.
			volume.GetNow();
			volume.m_SeBar.value = 0.5f;
			volume.GetNow();
			Player.RunFrames(1);
			// A bar at 0.9 is stored as option value 9.
			Assert.Equal(9, CParamManager.Instance.m_OptionParam.VolumeBGM);
			Assert.Equal(0.9f, bgm.volume, 4);
			// The new volume reaches the running BGM playback itself, without starting a new one.
			Assert.Same(bgm, Playing("BGM").Single());
			// Only the SE playback with cue id 3 is picked, because other effects may also be
			// playing.
			CriAtomExPlayback sample = Playing("SE").Single(p => p.cueId == 3);
			Assert.Equal(0.5f, sample.volume, 4);
			Assert.Empty(Player.Exceptions);
		}

		[Fact]
		public void TheTitleCallPlaysTheSavedCharacterAndClassVoice()
		{
			Downloaded();
			Saved(2, 3);
			CTitle title = StartToTitle();
			// The title plays no voice before the first tap.
			Assert.Empty(Playing("VOICE"));

			title.OnScreenClick();
			Player.RunFrames(1);
			CriAtomExPlayback call = Playing("VOICE").Single();
			Assert.Equal(External("Sound/External/Voice/voice_chara_002"), call.cueSheet);
			Assert.Equal(22, call.cueId);
			Assert.NotNull(Sheet(call.cueSheet));
			Assert.Equal("Sound/Fixed/bgm_title", Playing("BGM").Single().cueSheet);
		}

		[Fact]
		public void BeforeTheDownloadTheTitleCallIsSilent()
		{
			// Downloaded is not called, so no voice sheet is on disk; the tap must then play
			// nothing and throw nothing.
			Saved(2, 3);
			CTitle title = StartToTitle();

			title.OnScreenClick();
			Player.RunFrames(1);
			Assert.Empty(Playing("VOICE"));
			Assert.Single(Playing("BGM"));
			Assert.Empty(Player.Exceptions);
		}

		[Fact]
		public void AMutedBgmIsStillReplaced()
		{
			Saved(1, 1, bgm: 0);
			StartToTitle();
			CriAtomExPlayback titleBgm = Playing("BGM").Single();
			// With bgm 0 the title BGM plays at volume 0 instead of being skipped, so it still has
			// to be replaced.
			Assert.Equal(0f, titleBgm.volume);

			CSceneManager.Instance.ChangeScene((int)CSceneList.eSCENE.eADVENTURE, new CAdventure.CAdventureCreateParam { m_iScriptID = 2, m_iWordsID = 3, m_iStoryID = -1 });
			Assert.True(Player.RunUntil(() => Playing("BGM").Any(p => p.cueSheet == "Sound/Fixed/bgm_story"), 120));
			Assert.Equal(CriAtomExPlayback.Status.Removed, titleBgm.GetStatus());

			// a fade on the muted line still ends in its frames, and its end stops the track
			CriAtomExPlayback storyBgm = Playing("BGM").Single();
			CSoundManager.Instance.VolumeFadeIn(CSoundManager.eSoundType.eST_BGM, 0, 10f, 1f, true);
			// Twelve frames give the fade time to end before the status check.
			Player.RunFrames(12);
			Assert.Equal(CriAtomExPlayback.Status.Removed, storyBgm.GetStatus());
		}

		[Fact]
		public void BackToTheTitleFromTheTitleItsBgmPlaysAgainFromARegisteredCueSheet()
		{
			StartToTitle();
			CriAtomExPlayback before = Playing("BGM").Single();

			// 通信エラーからタイトルへ (CNetworkErrorManager)
			CSceneManager.Instance.SetApplySameSceneOnce(true);
			CSceneManager.Instance.ChangeScene(0, new CTitle.CTitleCreateParam { m_bIsFade = true }, true, 0.5f, 0, null);
			Assert.True(Player.RunUntil(() => Playing("BGM").Any(p => p != before), 120));
			Assert.Equal(CriAtomExPlayback.Status.Removed, before.GetStatus());
			Assert.Equal("Sound/Fixed/bgm_title", Playing("BGM").Single().cueSheet);
			// The title BGM sheet must be registered again after the same-scene change, not left
			// released.
			Assert.NotNull(Sheet("Sound/Fixed/bgm_title"));
		}
	}
}
