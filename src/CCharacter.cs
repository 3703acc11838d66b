/*
 * Builds a character by instantiating separately loaded hip, body, head and up to two accessory
 * prefabs and merging them onto one root, `m_Object`. It then sets up motion, morph, lip, eye and
 * head control. `SetUpObject` picks each part by its slot in `m_iLoadIndex`. It hands the body and
 * head to `AttachHip` and `Attach`, and parents accessories to nodes chosen by accessory type. It
 * then destroys the body and head instances it made and ends with `LoadEndProc`. `LoadEndProc`
 * records each material's main texture by name so `RestoreDefaultTex` can put them back later.
 * `Update` and `LateUpdate` reach the base only while the update flag is set, but `LateUpdate`
 * always runs the head and eye controllers.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

// 汎用キャラクター
public class CCharacter : CCharacterBase
{
	/// <summary>
	/// Adds an idol master ID and class number used by `AccScale`, and an optional node name that
	/// `LoadEndProc` passes to `Attach`.
	/// </summary>
	public class CSetupParameter : CCharacterBase.CSetupParameter
	{
		public CSetupParameter() : base()
		{

		}

		/// <summary>
		/// A value of 0 makes `AccScale` leave accessories unscaled; any other value is a 1-based
		/// row of `CDefine.IdolDefScale`.
		/// </summary>
		public int m_iMstIdolID { get; set; }
		public uint m_uiClassNum { get; set; }
		public string m_sAttachNodeName { get; set; }
	}

	public CEyeController m_EyeController = new CEyeController();
	public CHeadController m_HeadController = new CHeadController();
	/// <summary>
	/// Keyed by material name; when several renderers share a name, only the first texture seen is
	/// kept.
	/// </summary>
	private Dictionary<string, Texture> m_BackupDefTex = new Dictionary<string, Texture>();
	/// <summary>
	/// While false, `Update` skips the base entirely and `LateUpdate` skips only the base call.
	/// </summary>
	private bool m_bUpdateFlag = true;

	/// <summary>
	/// `GetAccAttachNodeName` maps accessory types onto these names, and `SetUpObject` compares
	/// against index 3 to decide whether an accessory needs the shoulder rotation.
	/// </summary>
	private static string[] AttachNodeName = new string[] { "head", "spine01" , "hip" , "R_ellbow" };

	// コライダー設置
	public void AttachCollider()
	{
		// Adds a thin capsule collider, radius 0.01, to every object under `m_Object` that has a
		// `SkinnedMeshRenderer`, so `m_Object` must already exist.
		SkinnedMeshRenderer[] skins = m_Object.GetComponentsInChildren<SkinnedMeshRenderer>();
		foreach (SkinnedMeshRenderer skin in skins)
		{
			CapsuleCollider collider = skin.gameObject.AddComponent<CapsuleCollider>();
			collider.radius = 0.01f;
		}
	}

	// 更新
	public void Update()
	{
		if (!m_bUpdateFlag)
		{
			return;
		}
		base.Update();
	}

	public void LateUpdate()
	{
		if (m_bUpdateFlag)
		{
			base.LateUpdate();
		}
		// The head and eye controllers run even when the flag is false, so eye and head
		// transitions keep moving while the base update is paused.
		m_HeadController.Update();
		m_EyeController.Update();
	}

	public void SetUpdateFlag(bool a_bFlag)
	{
		m_bUpdateFlag = a_bFlag;
	}

	private void AccScale(GameObject a_Obj)
	{

		// Sets a uniform scale on an accessory from the idol ID and class in the setup parameters.
		int idolID = ((CSetupParameter)m_SetupParam).m_iMstIdolID;
		int idolClass = (int)((CSetupParameter)m_SetupParam).m_uiClassNum;

		if (idolID == 0)
		{
			return;
		}
		// The ID is 1-based, so for example ID 3 with class 1 reads `IdolDefScale[2, 1]`, and that
		// one value is written to x, y and z.
		idolID = idolID - 1;
		var scale = CDefine.IdolDefScale[idolID, idolClass];
		Vector3 s = a_Obj.transform.transform.localScale;
		s.x = scale;
		s.y = scale;
		s.z = scale;
		a_Obj.transform.transform.localScale = s;
	}

	// 汎用キャラクター固有の初期化
	protected override void SetUpObject(int a_HeadID, int a_BodyID, int a_HipID, int a_Acc1, int a_Acc2, int a_ShadowID = -1)
	{
		// リソースマネージャ取得
		CResourceManager resMgr = CMonoSingleton<CResourceManager>.Instance;

		GameObject headObject = null;
		GameObject hipObject = null;
		GameObject accessory1 = null;
		GameObject accessory2 = null;

		int loadIndex = 0;
		string[] AccAttachNodeName = new string[2];

		// Hip
		loadIndex = m_iLoadIndex[(int)ResID.Hip];

		if (loadIndex != -1)
		{
			// The hip prefab becomes the root `m_Object` named "root_hip"; the shadow, accessory
			// and attach steps below all look up nodes under it.
			m_Object = UnityEngine.Object.Instantiate(resMgr.GetData( loadIndex ) as GameObject) as GameObject;
			m_Object.name = "root_hip";
		}

		if (a_Acc1 > 0)
		{
			// Acc1
			loadIndex = m_iLoadIndex[ (int)ResID.Accessory1 ];
			accessory1 = UnityEngine.Object.Instantiate( resMgr.GetData( loadIndex ) as GameObject ) as GameObject;
			accessory1.SetActive( true );

			AccScale( accessory1 );
			// アクセサリに適用するノード名を指定
			AccAttachNodeName[0] = GetAccAttachNodeName(m_iAccPartsID[0]);

			// A head-type accessory takes the place of the head prefab, so the head load below is
			// skipped; if both accessories are head type, the second one wins.
			if( m_iAccPartsID[0] == (int)eAccessoryType.Head )
			{
				headObject = accessory1;
			}
		}
		if (a_Acc2 > 0)
		{
			// Acc2
			loadIndex = m_iLoadIndex[ (int)ResID.Accessory2 ];
			accessory2 = UnityEngine.Object.Instantiate( resMgr.GetData( loadIndex ) as GameObject ) as GameObject;
			accessory2.SetActive( true );

			AccScale(accessory2);
			// アクセサリに適用するノード名を指定
			AccAttachNodeName[1] = GetAccAttachNodeName(m_iAccPartsID[1]);

			if( m_iAccPartsID[1] == (int)eAccessoryType.Head )
			{
				headObject = accessory2;
			}
		}

		// Body
		loadIndex = m_iLoadIndex[ (int)ResID.Body ];
		
		if (loadIndex != -1)
		{
			hipObject = UnityEngine.Object.Instantiate( resMgr.GetData( loadIndex ) as GameObject ) as GameObject;
			// The body instance is kept inactive and serves only as the source for `AttachHip`; it
			// is destroyed once attached.
			hipObject.SetActive( false );
		}

		if( headObject == null )
		{
			// Head
			loadIndex = m_iLoadIndex[ (int)ResID.Head ];
			
			if (loadIndex != -1)
			{
				headObject = UnityEngine.Object.Instantiate( resMgr.GetData( loadIndex ) as GameObject ) as GameObject;
				headObject.SetActive( false );
			}
		}

		if (a_ShadowID != -1)
		{
			loadIndex = m_iLoadIndex[ (int)ResID.CloudShadow ];
			if ( loadIndex != -1 )
			{
				// 雲影ロード
				GameObject cloud = UnityEngine.Object.Instantiate( resMgr.GetData( loadIndex ) as GameObject ) as GameObject;
				cloud.name = "shadow";

				// 雲影の移動
				CShadow cs = cloud.AddComponent<CShadow>();
				// The shadow component follows the "core" node and is parented at zero offset
				// under the "root" node of `m_Object`.
				cs.m_Root = m_Object.FindDeep("core", true);

				GameObject root = m_Object.FindDeep("root", true);
				cloud.transform.parent = root.transform;
				cloud.transform.localPosition = Vector3.zero;
				cloud.transform.localRotation = Quaternion.identity;
			}
		}

		// 腰位置
		SetupHipBone();

		// 各パーツを結合する
		AttachHip(hipObject, headObject);

		// `Attach` runs after `AttachHip` so that the merged hip, body and head end up under this
		// component's own game object.
		Attach(base.gameObject, base.gameObject.name);


		if(!string.IsNullOrEmpty(AccAttachNodeName[0]))
		{
			// Accessories on the elbow node take the world rotation of "R_shoulder" with its z
			// angle mirrored as 360 - z; for example a shoulder z of 30 becomes 330. This replaces
			// the accessory's previous local rotation entirely.
			if( AccAttachNodeName[0] == AttachNodeName[3] ) {
				// 手はひじの方向を加算する
				GameObject shoulder = SearchObj(m_Object, "R_shoulder");

				Vector3 v = shoulder.transform.rotation.eulerAngles;
				v.z = 360 - v.z;

				Quaternion q = accessory1.transform.localRotation;
				q.eulerAngles = v;
				accessory1.transform.localRotation = q;
			}
			// Parents the first accessory to its chosen node; an empty node name, from an unmapped
			// type or no accessory, skips the block.
			AttachToOwn(accessory1.transform, AccAttachNodeName[0]);
		}

		if(!string.IsNullOrEmpty(AccAttachNodeName[1]))
		{
			if( AccAttachNodeName[1] == AttachNodeName[3] ) {
				// 手はひじの方向をたす

				GameObject shoulder = SearchObj(m_Object, "R_shoulder");

				Vector3 v = shoulder.transform.rotation.eulerAngles;
				v.z = 360 - v.z;

				Quaternion q = accessory2.transform.localRotation;
				q.eulerAngles = v;
				accessory2.transform.localRotation = q;
			}
			AttachToOwn(accessory2.transform, AccAttachNodeName[1]);
		}


		// Hierarchy状にいるオブジェクトを破棄
		if (hipObject != null)
		{
			// Only the body and head instances made in this method are destroyed here; accessories
			// stay attached.
			GameObject.Destroy(hipObject);
		}
		if (headObject != null)
		{
			GameObject.Destroy(headObject);
		}

		// SkinnedMeshRenderer
		SetSkinQuality(base.gameObject, SkinQuality.Bone4);

		// とりあえず表示しない
		SetActive(false);

		// Motion is loaded only when a motion ID is given; `OffsetDefaultPositionY` relies on the
		// same -1 check.
		if( m_SetupParam.m_iMotionID != -1 )
		{
			// モーションセットアップ
			LoadMotion(m_SetupParam.m_iMotionID);
		}

		// モーフ初期化
		m_MorphFace.Setup();
		m_MorphHand.Setup();

		// モーフ指定があるときはロードを開始
		if( ((CSetupParameter)m_SetupParam).m_iMorphID != -1 ) {
			LoadMorph( ((CSetupParameter)m_SetupParam).m_iMorphID );
		}
		m_MorphFace.SetTargetObj( m_Object );
		m_MorphHand.SetTargetObj( m_Object );

		// リップ
		m_Lip.Setup();

		if( ((CSetupParameter)m_SetupParam).m_iLipID != -1 ) {
			LoadLip( ((CSetupParameter)m_SetupParam).m_iLipID );
		}
		// ロード終了フラグを立てる
		m_bCreate = true;


		// Runs last, after `m_bCreate` is set, so node attachment, eye and head setup and texture
		// backup all see the fully built `m_Object`.
		LoadEndProc();
	}

	protected override void LoadEndProc()
	{
		// Re-attaches by node name when one is given, sets up the eye and head controllers, and
		// then rebuilds the default-texture backup from scratch.
		CSetupParameter param = m_SetupParam as CSetupParameter;

		// 指定された部位で結合する
		if (param.m_sAttachNodeName != null && param.m_sAttachNodeName.Length > 0)
		{
			Attach(null, param.m_sAttachNodeName);
		}

		// セットアップ
		SetupEye();
		SetupHead();
		SetupShadow();

		m_BackupDefTex.Clear();
		// Inactive children are included, so hidden parts also get their textures backed up.
		List<GameObject> children = m_Object.GetChildren(true);

		foreach(GameObject child in children)
		{
			SkinnedMeshRenderer[] skinnedMeshRenderers = child.GetComponentsInChildren<SkinnedMeshRenderer>(true);

			foreach (SkinnedMeshRenderer render in skinnedMeshRenderers)
			{
				// Keys are the names returned by `render.material`; in Unity, reading `.material`
				// gives the renderer's own material instance.
				if( !m_BackupDefTex.ContainsKey( render.material.name ) )
				{
					m_BackupDefTex.Add( render.material.name, render.material.mainTexture );
				}
				// Only skinned renderers get `updateWhenOffscreen`, which keeps their bounds
				// updated as the mesh moves.
				render.updateWhenOffscreen = true;
			}
			
			MeshRenderer[] meshRenderers = child.GetComponentsInChildren<MeshRenderer>(true);
			foreach (MeshRenderer render in meshRenderers)
			{
				if( !m_BackupDefTex.ContainsKey( render.material.name ) )
				{
					m_BackupDefTex.Add( render.material.name, render.material.mainTexture );
				}
			}
		}
	}

	public void RestoreDefaultTex()
	{
		// Reapplies every backed-up default texture through `ChangeTexture`, matching by material
		// name; the key list is copied before the loop runs.
		List<string> Keys = new List<string>(m_BackupDefTex.Keys);
		for( int i = 0 ; i < Keys.Count ; ++i )
		{
			string key = Keys[ i ];
			ChangeTexture( key, m_BackupDefTex[ key ] );
		}
	}

	public void SetScale(float a_fX, float a_fY, float a_fZ)
	{
		Vector3 vScale = m_Object.transform.localScale;
		vScale.x = a_fX;
		vScale.y = a_fY;
		vScale.z = a_fZ;

		m_Object.transform.localScale = vScale;
	}

	// シチュエーション演出用のオフセット(Y軸)
	public void OffsetDefaultPositionY( uint a_uiClassNum )
	{
		// Returns early only when there is neither a motion ID nor an animator.
		if( m_SetupParam.m_iMotionID == -1 && m_Motion.GetAnimator() == null )
		{
			return;
		}

		// Raises or lowers the object by how far the "core" node sits above the class default. For
		// example, a core y of 1.05 against a default of 1.0 adds 0.05 to the object's y.
		float fDefaultCorePos = CDefine.DefaultCorePos[ a_uiClassNum ];

		// オブジェクトの位置を取得
		Vector3 vPos = m_Object.transform.localPosition;
		
		// コア位置
		GameObject obj_core = m_Object.FindDeep("core", true);
		// コアの高さを取得 
		float base_core_height = obj_core.transform.localPosition.y - fDefaultCorePos;

		// コアの高さに合わせてオフセット 
		vPos.y += base_core_height;

		// オフセット設定
		m_Object.transform.localPosition = vPos;
	}

	// 眼関連のセットアップ
	private void SetupEye()
	{
		if( m_Object == null )
		{
			return;
		}
		// The order must match `CEyeController.eOBJECT_TYPE`: left locator, right locator, left
		// eye, right eye.
		GameObject[] obj = new GameObject[4];

		obj[0] = m_Object.FindDeep("locatorUV_l_eye", true);
		obj[1] = m_Object.FindDeep("locatorUV_r_eye", true);
		obj[2] = m_Object.FindDeep("l_eye", true);
		obj[3] = m_Object.FindDeep("r_eye", true);

		m_EyeController.Setup( obj );
	}

	// 頭関連のセットアップ
	private void SetupHead()
	{
		if( m_Object == null )
		{
			return;
		}

		GameObject head;
		GameObject body;

		// Gives the head controller the "head" and "head_body" nodes; a missing node comes through
		// as whatever `FindDeep` returns.
		head = m_Object.FindDeep("head", true);
		body = m_Object.FindDeep("head_body", true);

		m_HeadController.Setup( head, body );
	}

	// 雲のセットアップ
	private void SetupShadow()
	{
		if( m_Object == null )
		{
			return ;
		}
	}

	// RenderTexture時のキャラクタ位置調整用にパスを登録しておく
	public void SetRenderTexObj( CRenderTexture a_RenderTex ) {
		// Hands the root object to the render texture so it can adjust the character's position.
		a_RenderTex.SetRenderObject(m_Object);
	}

	// 頭の位置を取得する
	public Vector3 GetHeadPos() {
		// Returns the world position of the "head" node.
		GameObject head;
		head = m_Object.FindDeep("head", true);

		return head.transform.position;
	}

	/// <summary>
	/// Maps an accessory type to its attach node: necklace, earring and headdress go to head, glove
	/// to elbow, floating eye to spine, wing to hip. Any other ID gives an empty string, which
	/// `SetUpObject` treats as no attachment.
	/// </summary>
	public string GetAccAttachNodeName(int a_iID)
	{
		string ret = string.Empty;
		switch(a_iID)
		{
			case (int)eAccessoryType.Necklace:
			case (int)eAccessoryType.Earring:
			case (int)eAccessoryType.Headdress:
				ret = AttachNodeName[0];
				break;
			case (int)eAccessoryType.BothGlove:
				ret = AttachNodeName[3];
				break;
			case (int)eAccessoryType.FloatingEye:
				ret = AttachNodeName[1];
				break;
			case (int)eAccessoryType.Wing:
				ret = AttachNodeName[2];
				break;
		}
		return ret;
	}
}
