/*
 * Runs the resource download scene, the table loads, the compression scene, the file-list parser
 * and a download that goes wrong, through the same app and frame loop a player would use.
 * StartAndLogIn brings the app up and logs in with real client requests. OpenDownloadScene and
 * DownloadPopup find the scene's popup, and TapThroughDownloads or WhenOpen answer it. Results are
 * checked on disk under m_DataDir and in Player.Exceptions. Restart keeps that directory, so a
 * second start sees the first start's files and saved login.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class ResourceTests : GameTest
	{
		string ExternalDir { get { return Path.Combine(m_DataDir, "ExternalFile"); } }

		/// <summary>The app started, a player made (once) and logged in through the client's own requests on the server stand-in.</summary>
		static void StartAndLogIn()
		{
			Player.StartApp();
			Player.RunFrames(30);
			Send(new CServerStatusRequest());
			// A player is created only when no ID is saved, so the login after a Restart reuses
			// the saved ID.
			if (string.IsNullOrEmpty(CMonoSingleton<CParamManager>.Instance.m_LoginParam.PlayerID))
			{
				CCreateNewPlayerIDRequest create = new CCreateNewPlayerIDRequest();
				create.SetArg("ひかり");
				Send(create);
			}
			Send(new CExistingUserLoginRequest());
		}

		static void Send(CRequestBase request)
		{
			CMonoSingleton<CNetworkManager>.Instance.Request(request);
			// Each helper send must end within 60 frames, with 10000, the code these tests take as
			// a normal answer.
			Assert.True(Player.RunUntil(() => request.IsRequestEnd(), 60));
			Assert.Equal(10000, request.GetStatusCode());
		}

		/// <summary>The download scene, as the title opens it after login; its popup.</summary>
		static CPopup OpenDownloadScene()
		{
			CMonoSingleton<CSceneManager>.Instance.ChangeScene((int)CSceneList.eSCENE.eRESOURCE_DOWNLOAD);
			return DownloadPopup();
		}

		/// <summary>The running download scene's popup.</summary>
		internal static CPopup DownloadPopup()
		{
			Assert.True(Player.RunUntil(() => UnityEngine.Object.FindObjectOfType<CResourceDownloadScene>() != null, 60));
			// The popup is the scene's child named m_LoadPopup; the scene must exist first, which
			// the wait above ensures.
			return UnityEngine.Object.FindObjectOfType<CResourceDownloadScene>().transform.Find("m_LoadPopup").GetComponent<CPopup>();
		}

		/// <summary>Runs until the popup is open and waits for a button.</summary>
		static CPopup WhenOpen(CPopup popup)
		{
			// Open means shown, its animation finished and no button pushed yet; a popup still
			// animating would not take a click.
			Assert.True(Player.RunUntil(() => popup.IsDisp() && popup.IsEndAnimation() && popup.GetPushButton() == CPopup.ePOPUP_BUTTON_RET.BUTTON_RET_NONE, 600));
			return popup;
		}

		/// <summary>Runs the download scene, tapping yes/OK on each popup it opens, until it has handed on to the next scene.</summary>
		static void RunDownloadScene()
		{
			TapThroughDownloads(OpenDownloadScene());
		}

		/// <summary>Runs the download scene on from its popup, as RunDownloadScene.</summary>
		internal static void TapThroughDownloads(CPopup popup)
		{
			CSceneManager scenes = CMonoSingleton<CSceneManager>.Instance;
			// The loop runs at most 200 rounds of 5 frames (1000 frames). It goes on while the
			// download scene is current or a scene change is still under way.
			for (int i = 0; i < 200 && (scenes.GetSceneID() == (int)CSceneList.eSCENE.eRESOURCE_DOWNLOAD || !scenes.IsChangeSceneEnd()); i++)
			{
				Player.RunFrames(5);
				// A destroyed popup tests false, so once the scene is gone it is skipped. Yes and
				// OK are both tapped so that whichever buttons the popup shows, one of them is
				// answered.
				if (popup && popup.IsDisp() && popup.IsEndAnimation())
				{
					popup.OnClickYes();
					popup.OnClickOK();
				}
			}
		}

		[Fact]
		public void DownloadSceneSavesTheServersFilesAndASecondStartDownloadsNothing()
		{
			StartAndLogIn();
			RunDownloadScene();

			Assert.Empty(Player.Exceptions);
			Assert.Equal((int)CSceneList.eSCENE.eAFTER_TITLE, CMonoSingleton<CSceneManager>.Instance.GetSceneID());
			// The saved file must match the server's build byte for byte.
			Assert.Equal(GameServer.ResourceBuild.Find("Table/mst_music.enc").m_Bytes, File.ReadAllBytes(Path.Combine(ExternalDir, "Table/mst_music.enc")));
			Assert.True(File.Exists(Path.Combine(ExternalDir, "FileList/tablelist.unity3d")));
			Assert.True(File.Exists(Path.Combine(ExternalDir, "Sound/External/Voice/voice_chara_001.acb")));
			Assert.True(File.Exists(Path.Combine(ExternalDir, "Html/help/help1/help.html")));

			// Sorted by ordinal, so the list compares equal no matter what order the directory
			// returns.
			string[] files = Directory.GetFiles(ExternalDir, "*", SearchOption.AllDirectories).OrderBy(f => f, StringComparer.Ordinal).ToArray();
			DateTime old = new DateTime(2001, 1, 1, 0, 0, 0, DateTimeKind.Utc);
			// Every file is set to one old time. Any file the second start writes again would show
			// a newer time, which the last assertion catches.
			foreach (string file in files) File.SetLastWriteTimeUtc(file, old);
			Restart();
			StartAndLogIn();
			RunDownloadScene();

			Assert.Empty(Player.Exceptions);
			Assert.Equal((int)CSceneList.eSCENE.eAFTER_TITLE, CMonoSingleton<CSceneManager>.Instance.GetSceneID());
			Assert.Equal(files, Directory.GetFiles(ExternalDir, "*", SearchOption.AllDirectories).OrderBy(f => f, StringComparer.Ordinal));
			Assert.All(files, file => Assert.Equal(old, File.GetLastWriteTimeUtc(file)));
		}

		[Fact]
		public void TablesLoadFromTheDownloadedFilesAndCallersReadRows()
		{
			StartAndLogIn();
			RunDownloadScene();
			CTableManager tables = CMonoSingleton<CTableManager>.Instance;
			// The next scene loads the resident tables (the wear master among them); the music scene's list asks for the music master.
			Assert.True(Player.RunUntil(() => tables.m_MstWear != null && !tables.isLoad(), 300));
			// The music master is not among the resident tables and loads only when asked for.
			tables.LoadRequest(CTableManager.eTABLE_TYPE.eMST_MUSIC);
			Assert.True(Player.RunUntil(() => !tables.isLoad(), 60));

			Assert.Equal("スクールブレザー", tables.m_MstWear.GetMstWearData(101).name);
			Assert.Equal("ミッドナイト・パレード", tables.m_MstMusic.GetMusicData(2).name);
			Assert.Empty(Player.Exceptions);
		}

		[Fact]
		public void CompressionSceneZipsTheSampleFolderBesideItAndUnzipsItBack()
		{
			string sample = Path.Combine(m_DataDir, "AssetBundle/Data/3D/chara/99_sample");
			Directory.CreateDirectory(Path.Combine(sample, "tex"));
			File.WriteAllText(Path.Combine(sample, "model.txt"), "model");
			File.WriteAllBytes(Path.Combine(sample, "tex", "face.png"), new byte[] { 1, 2, 3 });
			CompressionTestMain scene = (CompressionTestMain)Player.StartScene("CompressionTestMain");
			Player.RunFrames(1);

			// Button one zips the sample folder into compressionFiles.zip in its parent. With the
			// folder then deleted, button two must rebuild both files from the zip alone.
			scene.OnClickButtonOne();
			Directory.Delete(sample, true);
			scene.OnClickButtonTwo();

			Assert.True(File.Exists(Path.Combine(m_DataDir, "AssetBundle/Data/3D/chara/compressionFiles.zip")));
			Assert.Equal("model", File.ReadAllText(Path.Combine(sample, "model.txt")));
			Assert.Equal(new byte[] { 1, 2, 3 }, File.ReadAllBytes(Path.Combine(sample, "tex", "face.png")));
		}

		[Fact]
		public void FileListReadsTheCommonPathAndEachEntrysNames()
		{
			// A byte-order mark, lines starting with # skipped, both CRLF and LF line ends. The
			// first line that is not a comment is the common path. Entries are tab-separated: id,
			// directory, name and an optional bundle name.
			byte[] list = Encoding.UTF8.GetBytes("\uFEFF# comment\r\nData\r\n3\tTable\tmst_config\r\n# 4\tx\ty\n11\tJson/\tsys_voice\tsys_voice_bundle\n");

			Assert.Equal("Data/", CFileListData.GetCommonPath(list));
			Assert.Equal("Table/", CFileListData.GetDirectoryName(list, 3));
			Assert.Equal("mst_config", CFileListData.GetResourceName(list, 3));
			Assert.Equal("", CFileListData.GetAssetBundleName(list, 3));
			Assert.Equal("sys_voice_bundle", CFileListData.GetAssetBundleName(list, 11));
			// The id 4 entry is commented out, so it reads as empty, as do a missing bundle column
			// and the id -1.
			Assert.Equal("", CFileListData.GetResourceName(list, 4));
			Assert.Equal("", CFileListData.GetAssetBundleName(list, -1));

			byte[] init = Resources.Load<TextAsset>("FileList/InitList").bytes;
			Assert.Equal("tablelist", CFileListData.GetAssetBundleName(init, 12));	// CDefine.FILE_CATEGORY.kTABLE
			Assert.Equal("", CFileListData.GetAssetBundleName(init, 0));	// kSCRIPT
		}

		[Fact]
		public void AFileChangedOnTheServerDuringTheDownloadSavesNothingAndGoesBackToTheTitle()
		{
			StartAndLogIn();
			CPopup popup = OpenDownloadScene();
			WhenOpen(popup).OnClickYes();
			WhenOpen(popup);
			// The server's version changes between the download question and its OK, so the files
			// no longer match what the client was offered.
			GameServer.Server.ResourceVersion = 2;
			popup.OnClickOK();
			CPopup error = WhenOpen(CMonoSingleton<CNetworkErrorManager>.Instance.m_Popup);
			Assert.Contains("タイトル", error.m_Message.text);
			error.OnClickOK();

			Assert.True(Player.RunUntil(() => CMonoSingleton<CSceneManager>.Instance.GetSceneID() == (int)CSceneList.eSCENE.eTITLE, 300));
			// Nothing from the broken download is left on disk.
			Assert.Empty(Directory.GetFiles(ExternalDir, "*", SearchOption.AllDirectories));
			Assert.Empty(Player.Exceptions);
		}
	}
}
