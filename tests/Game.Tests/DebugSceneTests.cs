using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class DebugSceneTests : GameTest
	{
		/// <summary>Each debug scene, started as `dotnet run -- NAME` from a working folder holding its input, runs 600 frames without an exception
		/// with the user's input given after it (and writes what it makes: the zip, the downloaded voices, the last listed model's thumbnail, a screenshot).</summary>
		[Theory]
		[InlineData("CompressionTestMain", "AssetBundle/Data/3D/chara/compressionFiles.zip", "--tap", "OnClickButtonOne", "--tap", "OnClickButtonTwo")]
		[InlineData("DownloadTestMain", "ExternalFile/Sound/External/Voice/voice_chara_002.acb")]
		[InlineData("ModelLoadTestMain", null)]
		[InlineData("MotionBlendTestMain", null)]
		[InlineData("AssetBundleLoadTestMain", null)]
		[InlineData("CaptureThumbnailMain", "Tools/TSDTool/CaptureThumbnail/Output/chara/thumb_chara_110111.png")]
		[InlineData("CCaptureMain", "work/Capture/image0.png", "--press", "ScreenShot")]
		[InlineData("FileDialogMain", null)]
		[InlineData("CLoginBonusTest", null)]
		[InlineData("CDbgViewCamera", null)]
		[InlineData("CModelViewerChara", null)]
		[InlineData("UIviewport", null)]
		public void ADebugSceneRunsOnTheInputItFinds(string a_sScene, string a_sWritten, params string[] a_Input)
		{
			string cwd = Directory.GetCurrentDirectory();
			string work = Path.Combine(m_DataDir, "work");
			// the files the scenes look for: a folder to zip, a model list beside the project, scripts to list
			Write(Path.Combine(Application.persistentDataPath, "AssetBundle/Data/3D/chara/99_sample/a.txt"), "sample");
			Write(Path.Combine(m_DataDir, "Tools/TSDTool/CaptureThumbnail/CaptureModelListData/chara.txt"), "0,1,5\n0,180,0\n1,1,1\nChara/chara_110411\nChara/chara_110111\n");
			Write(Path.Combine(work, "data/Resources/Script/prologue.bytes"), "");
			Environment("GAME_CONTENT_DIR", Path.Combine(FindRoot(cwd), "data"));
			Directory.SetCurrentDirectory(work);
			try
			{
				string[] args = new[] { a_sScene, "--frames", "600" }.Concat(a_Input).ToArray();
				Assert.Equal(0, Player.Main(args));
				Assert.Empty(Player.Exceptions);
				Assert.True(a_sWritten == null || Path.Exists(Path.Combine(m_DataDir, a_sWritten)));
			}
			finally
			{
				Directory.SetCurrentDirectory(cwd);
				Environment("GAME_CONTENT_DIR", null);
			}
		}

		/// <summary>CDbgViewCamera, run with shift and the left button held and the mouse moving right, turns the camera round its target.</summary>
		[Fact]
		public void TheViewCameraTurnsByTheMouseXAxis()
		{
			Assert.Equal(0, Player.Main(new[] { "CDbgViewCamera", "--frames", "10", "--key", "LeftShift", "--key", "Mouse0", "--axis", "Mouse X", "2" }));
			// 10 frames of 2 x xSpeed 5 degrees
			Assert.Equal(100f, GameObject.Find("Main Camera").transform.eulerAngles.y, 3);
		}

		/// <summary>FileDialogMain lists the scripts of its folder; a tapped name is the file it returns.</summary>
		[Fact]
		public void TheFileDialogReturnsTheFileTapped()
		{
			string cwd = Directory.GetCurrentDirectory();
			Write(Path.Combine(m_DataDir, "data/Resources/Script/prologue.bytes"), "");
			Environment("GAME_CONTENT_DIR", Path.Combine(FindRoot(cwd), "data"));
			Directory.SetCurrentDirectory(m_DataDir);
			try
			{
				FileDialogMain dialog = (FileDialogMain)Player.StartScene("FileDialogMain");
				Player.RunFrames(2);
				FileNameLabel label = dialog.transform.Find("ListPanel/UIGrid").GetComponentInChildren<FileNameLabel>();
				Assert.Equal("prologue", label.GetComponent<UILabel>().text);
				label.OnClick();
				Assert.Equal(Path.Combine("data/Resources/Script", "prologue.bytes"), dialog.GetSelectFile());
			}
			finally
			{
				Directory.SetCurrentDirectory(cwd);
				Environment("GAME_CONTENT_DIR", null);
			}
		}

		static void Write(string a_sPath, string a_sText)
		{
			Directory.CreateDirectory(Path.GetDirectoryName(a_sPath));
			File.WriteAllText(a_sPath, a_sText);
		}

		static void Environment(string a_sName, string a_sValue) { System.Environment.SetEnvironmentVariable(a_sName, a_sValue); }

		static string FindRoot(string a_sDir)
		{
			while (!File.Exists(Path.Combine(a_sDir, "Game.csproj"))) a_sDir = Path.GetDirectoryName(a_sDir);
			return a_sDir;
		}
	}
}
