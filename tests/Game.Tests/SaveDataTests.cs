/*
 * Round-trips CSaveDataManager data through its encrypted files. A save is checked not to hold a
 * field name in plain text and to come back intact after Restart. A load with no file must keep
 * the defaults.
 */
using System.IO;
using System.Text;
using Xunit;

namespace Game.Tests
{
	public class SaveDataTests : GameTest
	{
		[Fact]
		public void SaveFilesAreEncryptedAndReadBackOnAFreshEngine()
		{
			CSaveDataManager manager = CSaveDataManager.Instance;
			manager.CreateData();
			CUserParameter user = manager.GetData<CUserParameter>(CSaveDataManager.eDATA_TYPE.eUSER_DATA);
			user.playerID = "100000042";
			user.musicVolume = 7;
			manager.Save(CSaveDataManager.eDATA_TYPE.eUSER_DATA);

			string[] files = Directory.GetFiles(m_DataDir, "*.enc");
			// Exactly three .enc files are expected in the data directory after CreateData and
			// this one save.
			Assert.Equal(3, files.Length);
			foreach (string file in files)
				Assert.DoesNotContain("playerID", Encoding.UTF8.GetString(File.ReadAllBytes(file)));

			Restart();
			CSaveDataManager again = CSaveDataManager.Instance;
			// The fresh engine starts from defaults; only Load brings the saved values back.
			Assert.Null(again.GetData<CUserParameter>(CSaveDataManager.eDATA_TYPE.eUSER_DATA).playerID);
			again.Load<CUserParameter>(CSaveDataManager.eDATA_TYPE.eUSER_DATA);
			CUserParameter loaded = again.GetData<CUserParameter>(CSaveDataManager.eDATA_TYPE.eUSER_DATA);
			Assert.Equal("100000042", loaded.playerID);
			Assert.Equal(7, loaded.musicVolume);
		}

		[Fact]
		public void AMissingFileLeavesTheDefaults()
		{
			CSaveDataManager.Instance.Load<CMusicParameter>(CSaveDataManager.eDATA_TYPE.eMUSIC_DATA);

			Assert.NotNull(CSaveDataManager.Instance.GetData<CMusicParameter>(CSaveDataManager.eDATA_TYPE.eMUSIC_DATA));
			// Loading writes no file.
			Assert.Empty(Directory.GetFiles(m_DataDir, "*.enc"));
		}
	}
}
