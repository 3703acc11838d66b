using System.IO;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class CharacterTests : GameTest
	{
		const string kF_A = "blend_03_FACE.F_a";
		const string kF_I = "blend_03_FACE.F_i";
		internal const string kF_O = "blend_03_FACE.F_o";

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

		internal static float Weight(SkinnedMeshRenderer skin, string shape)
		{
			for (int i = 0; i < skin.sharedMesh.blendShapeCount; i++)
				if (skin.sharedMesh.GetBlendShapeName(i) == shape) return skin.GetBlendShapeWeight(i);
			return -1f;
		}

		static float Round(SkinnedMeshRenderer skin, string shape) { return Mathf.Round(Weight(skin, shape) * 100f) / 100f; }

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

		[Fact]
		public void ADataCharacterIsBuiltPlaysAMotionChangesACostumePartAndMovesItsLipsWhileItsVoicePlays()
		{
			Downloaded("FileList/tablelist.unity3d", "FileList/soundlist.unity3d", "Table/mst_character.enc", "Table/mst_wear.enc", "Table/mst_wear_resource.enc");
			// the resident managers, as the first scene starts them
			_ = CSoundManager.Instance;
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

			// Space: the lip scene plays its lips with the voice, the motion scenes change motion
			Input.SetKey(KeyCode.Space, true);
			Player.RunFrames(2);
			Assert.Empty(Player.Exceptions);
			Assert.Equal(a_iLipTrack != 0, chara.IsPlayingVoice());
		}

		[Fact]
		public void LipShapesFollowTheTrackEAtHalfAWithoutClosingAndAOverAThirdOfItsFrames()
		{
			CCharacter chara = Build(1);
			SkinnedMeshRenderer face = chara.GetTransform("FACE").GetComponent<SkinnedMeshRenderer>();

			// track 5: 4 silent frames, 8 of E, 8 of A, 4 silent
			chara.ChangeLip(5);
			chara.PlayLip();
			float[] a = new float[24];
			for (int i = 0; i < a.Length; i++)
			{
				Player.RunFrames(1);
				a[i] = Round(face, kF_A);
			}
			// E (half of F_a) from silence within a frame; A after 12 frames over 30% of its 8 frames (0.04 s); silence after 20 over 0.02 s
			Assert.Equal(new float[] { 0f, 0f, 0f, 0f, 50f, 50f }, a[..6]);
			Assert.Equal(new float[] { 50f, 50f, 70.83f, 91.67f, 100f }, a[10..15]);
			Assert.Equal(new float[] { 100f, 100f, 16.67f, 0f }, a[18..22]);
		}

		[Fact]
		public void PausedLipsHoldTheMouthAndTheVoiceAndStoppedLipsShutItAtOnceAndEndTheVoice()
		{
			_ = CSoundManager.Instance;
			CCharacter chara = Build(1);
			SkinnedMeshRenderer face = chara.GetTransform("FACE").GetComponent<SkinnedMeshRenderer>();
			chara.SetVoiceID(9);
			chara.ChangeLip(5);
			chara.PlayLip();
			Player.RunFrames(8);

			chara.PauseLip(true);
			Player.RunFrames(30);
			Assert.Equal(50f, Weight(face, kF_A));
			Assert.True(chara.IsPlayingVoice());
			Assert.True(CSoundManager.Instance.IsPause(CSoundManager.eSoundType.eST_VOICE, 0));

			// the rest of E, then A
			chara.PauseLip(false);
			Player.RunFrames(10);
			Assert.Equal(100f, Weight(face, kF_A));

			chara.StopLip();
			Assert.Equal(0f, Weight(face, kF_A));
			Assert.False(chara.IsPlayingVoice());
			Player.RunFrames(5);
			Assert.Equal(0f, Weight(face, kF_A));
		}

		[Fact]
		public void AnExpressionBlendsFromTheFaceOverItsTimeIsHeldAndPackZeroLeavesTheFaceAlone()
		{
			CCharacter chara = Build(-1, 1);
			SkinnedMeshRenderer face = chara.GetTransform("FACE").GetComponent<SkinnedMeshRenderer>();

			// morph 1, pack 2: F_i 1, F_o 0.5 over 0.5 s, from the weights the face has
			face.SetBlendShapeWeight(0, 40f);
			Assert.True(chara.m_MorphFace.Set(2, 0.5f));
			Player.RunFrames(16);
			Assert.Equal(new float[] { 20f, 50f, 25f }, new[] { Round(face, kF_A), Round(face, kF_I), Round(face, kF_O) });
			Player.RunFrames(20);
			Assert.True(chara.m_MorphFace.IsEnd());
			Assert.Equal(new float[] { 0f, 100f, 50f }, new[] { Round(face, kF_A), Round(face, kF_I), Round(face, kF_O) });

			// held against whatever else moves the face
			face.SetBlendShapeWeight(1, 0f);
			Player.RunFrames(1);
			Assert.Equal(100f, Weight(face, kF_I));

			// pack 0 is neutral: the face keeps what it is given
			Assert.True(chara.m_MorphFace.Set(0, 0f));
			face.SetBlendShapeWeight(1, 30f);
			Player.RunFrames(3);
			Assert.Equal(30f, Weight(face, kF_I));
		}

		[Fact]
		public void AnActorMovesOverItsTimeAndLandsANewMoveTakesOverFromWhereItIsAndAMovedEyeIsHeld()
		{
			CCharacter chara = Build();
			chara.SetPosition(3f, 0f, 0f, 0.5f);
			Player.RunFrames(16);
			Assert.Equal(1.5f, chara.GetPosition().x, 3);

			chara.SetPosition(0f, 0f, 3f, 0.5f);
			Player.RunFrames(16);
			Assert.Equal(new Vector3(0.75f, 0f, 1.5f), chara.GetPosition());
			Player.RunFrames(20);
			Assert.Equal(new Vector3(0f, 0f, 3f), chara.GetPosition());

			// the eye locator goes where it is sent and is put back there against the motion
			chara.m_EyeController.MoveLeft(10f, 5f, 0.25f);
			Player.RunFrames(20);
			Transform eye = chara.GetTransform("locatorUV_l_eye");
			Vector3 sent = new Vector3(10f, 5f, 0f) * 0.01f;
			Assert.Equal(sent, eye.localPosition);
			eye.localPosition = Vector3.zero;
			Player.RunFrames(1);
			Assert.Equal(sent, eye.localPosition);
		}
}
}
