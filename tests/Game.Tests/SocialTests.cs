using System.Reflection;
using UnityEngine;
using Xunit;
using GameServer;

namespace Game.Tests
{
	public class SocialTests : GameTest
	{
		static T Field<T>(object o, string name) { return TitleLoginTests.Field<T>(o, name); }

		static CParamManager Params { get { return CMonoSingleton<CParamManager>.Instance; } }

		/// <summary>What the download scene leaves under ExternalFile/: every file the data server stand-in builds.</summary>
		void Downloaded()
		{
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
			if (!System.IO.Directory.Exists(System.IO.Path.Combine(m_DataDir, "ExternalFile"))) Downloaded();
			return p;
		}

		/// <summary>The app started (the title up) and logged in as the player, as the title does; her status held.</summary>
		static void LogIn(PlayerState p)
		{
			if (Object.FindObjectOfType<CSceneManager>() == null)
			{
				Player.StartApp();
				Assert.True(Player.RunUntil(() => Object.FindObjectOfType<CTitle>() != null, 300));
				Player.RunFrames(30);
			}
			Params.m_LoginParam.PlayerID = p.m_Id;
			Params.m_LoginParam.Password = p.m_Password;
			Assert.Equal(10000, TitleLoginTests.Send(new CExistingUserLoginRequest()).GetStatusCode());
			Assert.Equal(10000, TitleLoginTests.Send(new CGetNowPlayerStatusAllRequest()).GetStatusCode());
		}

		/// <summary>Changes to the scene through the scene manager and runs until its class reaches the progress step.</summary>
		static T Open<T>(CSceneList.eSCENE scene, string progressField, int step) where T : MonoBehaviour
		{
			CMonoSingleton<CSceneManager>.Instance.SetApplySameSceneOnce(true);
			CMonoSingleton<CSceneManager>.Instance.ChangeScene((int)scene);
			Assert.True(Player.RunUntil(() => !CMonoSingleton<CSceneManager>.Instance.GetChangeSceneFlag(), 300));
			T found = null;
			bool reached = Player.RunUntil(() => (found = Object.FindObjectOfType<T>()) != null && System.Convert.ToInt32(Field<object>(found, progressField)) == step, 900);
			Assert.True(reached, found == null ? "no " + typeof(T).Name : Field<object>(found, progressField) + " " + string.Join("\n", Player.Exceptions));
			return found;
		}

		const int kFriendUpdate = 4;	// CFriend.ePROG.eUPDATE

		static CFriend OpenFriends() { return Open<CFriend>(CSceneList.eSCENE.eFRIEND, "m_Progress", kFriendUpdate); }

		static void RunUntilUpdate(CFriend friend)
		{
			Player.RunFrames(2);
			Assert.True(Player.RunUntil(() => System.Convert.ToInt32(Field<object>(friend, "m_Progress")) == kFriendUpdate, 900), Field<object>(friend, "m_Progress") + " " + Field<int>(friend, "m_iSubProgress") + " " + string.Join("\n", Player.Exceptions));
		}

		static GameObject Row(CFriend friend, string id) { return Field<UIGrid>(friend, "m_ListGrid").transform.Find(id).gameObject; }

		/// <summary>Taps a row's button (Approval, Denial, Release, Cancel).</summary>
		static void TapRow(CFriend friend, string id, string button)
		{
			GameObject row = Row(friend, id);
			friend.FriendListClick(row, GameObjectExtensions.FindDeep(row, button));
			RunUntilUpdate(friend);
		}

		[Fact]
		public void FriendsFindRequestAcceptCutAndCopyTheId()
		{
			PlayerState hikari = NewPlayer("ひかり", 1), shizuku = NewPlayer("しずく", 2);
			LogIn(hikari);
			CFriend friend = OpenFriends();
			friend.InputSearchID();
			Player.RunFrames(3);
			TouchScreenKeyboard.shown.text = shizuku.m_Id;
			TouchScreenKeyboard.shown.done = true;
			RunUntilUpdate(friend);
			friend.SearchFriend();
			RunUntilUpdate(friend);
			Assert.Equal("しずく", GameObjectExtensions.FindDeep(friend.m_DialogResult.gameObject, "UserName").GetComponent<UILabel>().text);
			friend.ClickAddFriend();
			RunUntilUpdate(friend);
			Assert.Contains(shizuku.m_Id, hikari.m_FriendRequests);
			Assert.True(GameObjectExtensions.FindDeep(Row(friend, shizuku.m_Id), "Cancel").activeSelf);

			LogIn(shizuku);
			friend = OpenFriends();
			TapRow(friend, hikari.m_Id, "Approval");
			Assert.True(GameObjectExtensions.FindDeep(Row(friend, hikari.m_Id), "Release").activeSelf);
			Assert.Equal("ひかり", GameObjectExtensions.FindDeep(Row(friend, hikari.m_Id), "UserName").GetComponent<UILabel>().text);
			Assert.Contains(shizuku.m_Id, hikari.m_Friends);

			LogIn(hikari);
			friend = OpenFriends();
			Assert.Equal("1人", GameObjectExtensions.FindDeep(friend.m_Main.gameObject, "Num").GetComponent<UILabel>().text);
			friend.ClickCopyID();
			Assert.Equal(friend.m_PlayerID.text, ClipboardObject.Text);
			Assert.Equal(Params.m_LoginParam.GetPlayerIDToCommaConv(), ClipboardObject.Text);
			TapRow(friend, shizuku.m_Id, "Release");
			friend.DialogDecide();
			RunUntilUpdate(friend);
			Assert.Empty(hikari.m_Friends);
			Assert.Empty(shizuku.m_Friends);
			Assert.Equal("0人", GameObjectExtensions.FindDeep(friend.m_Main.gameObject, "Num").GetComponent<UILabel>().text);
			Assert.Empty(Player.Exceptions);
		}
	}
}
