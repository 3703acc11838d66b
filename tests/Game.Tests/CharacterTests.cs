using System.IO;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class CharacterTests : GameTest
	{
		const string kF_A = "blend_03_FACE.F_a";
		const string kF_O = "blend_03_FACE.F_o";

		/// <summary>What the download left under ExternalFile/, built by the data server stand-in.</summary>
		void Downloaded(params string[] names)
		{
			foreach (string name in names)
			{
				string path = Path.Combine(m_DataDir, "ExternalFile", name);
				Directory.CreateDirectory(Path.GetDirectoryName(path));
				File.WriteAllBytes(path, GameServer.ResourceBuild.Find(name).m_Bytes);
			}
		}

		/// <summary>The shipped models are blank: gives a head model what the real one holds, a head bone and a FACE mesh with the mouth shapes.</summary>
		static SkinnedMeshRenderer GiveFace(string headPath)
		{
			Resources.UnloadUnusedAssets();
			GameObject model = Resources.Load<GameObject>(headPath);
			new GameObject("head").transform.SetParent(model.transform, false);
			GameObject face = new GameObject("FACE");
			face.transform.SetParent(model.transform, false);
			SkinnedMeshRenderer skin = face.AddComponent<SkinnedMeshRenderer>();
			skin.sharedMesh = new Mesh();
			foreach (string shape in new[] { kF_A, "blend_03_FACE.F_i", kF_O, "blend_03_FACE.F_nikkori" }) skin.sharedMesh.AddBlendShapeName(shape);
			return skin;
		}

		static float Weight(SkinnedMeshRenderer skin, string shape)
		{
			for (int i = 0; i < skin.sharedMesh.blendShapeCount; i++)
				if (skin.sharedMesh.GetBlendShapeName(i) == shape) return skin.GetBlendShapeWeight(i);
			return -1f;
		}

		[Fact]
		public void ADataCharacterIsBuiltPlaysAMotionChangesACostumePartAndMovesItsLipsWhileItsVoicePlays()
		{
			Downloaded("FileList/tablelist.unity3d", "FileList/soundlist.unity3d", "Table/mst_character.enc", "Table/mst_wear.enc", "Table/mst_wear_resource.enc");
			GiveFace("Chara/chara_110411");
			// the resident managers, as the first scene starts them
			CSoundManager sound = CSoundManager.Instance;
			CTableManager tables = CTableManager.Instance;
			Player.RunFrames(1);
			tables.LoadRequest(CTableManager.eTABLE_TYPE.eMST_CHARACTER);
			tables.LoadRequest(CTableManager.eTABLE_TYPE.eMST_WEAR);
			tables.LoadRequest(CTableManager.eTABLE_TYPE.eMST_WEAR_RESOURCE);
			Assert.True(Player.RunUntil(() => !tables.isLoad(), 60));

			// character 1, class 1, idle motion 1: head, body and hip from mst_character's wears
			CAdventureBase adv = new GameObject("adv").AddComponent<CAdventureBase>();
			int handle = adv.EntryActor(1, 1, 1);
			Assert.True(Player.RunUntil(() => adv.IsLoadEndActor(handle), 60));
			adv.ShowActor(handle);
			CCharacter chara = (CCharacter)CActorManager.Instance.GetActor(handle);
			Player.RunFrames(61);
			Assert.Equal("mot_001", chara.GetAnimator().runtimeAnimatorController.name);
			Assert.True(chara.GetMotion().isMotionEnd(1));

			// the ear accessory (wear 105) goes on the head
			CCostumeParam costume = CParamManager.Instance.m_CostumeParam;
			chara.SetAccPartsID(new[] { costume.GetMstWear(105).mst_wear_part_id, 0 });
			chara.PartLoad(CCharacterBase.CSetupParameter.eResourceType.eRT_ACC_1, costume.GetResourceID(1, 105, 1));
			Assert.True(Player.RunUntil(() => chara.m_bCreate, 60));
			Assert.NotNull(chara.GetTransform("head").Find("item_110511(Clone)"));

			// her voice (pack 101, cue 4) with lip pack 1's track 4
			chara.LoadLip(1);
			Assert.True(Player.RunUntil(() => chara.IsLoadlipEnd(), 60));
			chara.SetVoiceID(101);
			chara.ChangeLip(4);
			chara.PlayLip();
			SkinnedMeshRenderer face = chara.GetTransform("FACE").GetComponent<SkinnedMeshRenderer>();
			float a = 0f, o = 0f;
			for (int i = 0; i < 50; i++)
			{
				Player.RunFrames(1);
				Assert.True(chara.IsPlayingVoice());
				a = Mathf.Max(a, Weight(face, kF_A));
				o = Mathf.Max(o, Weight(face, kF_O));
			}
			Assert.Equal(100f, a);
			Assert.Equal(100f, o);
			Assert.Equal(0f, Weight(face, kF_A));
			Assert.Empty(Player.Exceptions);
		}
	
		/// <summary>Character 1's class-1 models, built through the actor manager as the debug scenes build one, then shown.</summary>
		static CCharacter Build(int a_iLipID = -1, int a_iMorphID = -1)
		{
			CCharacter chara = CActorManager.Instance.CreateActorComponent<CCharacter>();
			CCharacter.CSetupParameter param = new CCharacter.CSetupParameter();
			param.Create();
			param.m_iModelIDList[0] = 110411;
			param.m_iModelIDList[1] = 110111;
			param.m_iModelIDList[2] = 110211;
			param.m_iCategory = (int)CActorManager.DefaultCharacterCategory.eIDLE;
			param.m_iMotionID = 1;
			param.m_iLipID = a_iLipID;
			param.m_iMorphID = a_iMorphID;
			int handle = CActorManager.Instance.Attach(chara, param);
			Assert.True(Player.RunUntil(() => CActorManager.Instance.IsLoadEnd(handle), 60));
			chara.SetActive(true);
			return chara;
		}

		[Theory]
		[InlineData("ModelLoadTestMain", null, 157)]
		[InlineData("MotionBlendTestMain", "mot_001", 0)]
		[InlineData("AssetBundleLoadTestMain", "mot_001", 0)]
		public void AModelDebugSceneStartsAndLoadsWhatItNamesFromData(string a_sScene, string a_sMotion, int a_iLipTrack)
		{
			Assert.Equal(0, Player.Main(new[] { a_sScene, "--frames", "20" }));

			CCharacter chara = CActorManager.Instance.GetMainCharacter<CCharacter>();
			Assert.True(chara.IsLoadEnd());
			Assert.True(chara.GetTransform().gameObject.activeSelf);
			Assert.Equal(a_sMotion, chara.GetAnimator() == null ? null : chara.GetAnimator().runtimeAnimatorController.name);
			Assert.Equal(a_iLipTrack != 0, chara.GetLip().GetData().GetData(a_iLipTrack - 1) != null);
		}
}
}
