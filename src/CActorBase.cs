/*
 * Wraps one model instance for an actor component. Create stores the setup parameter, and
 * subclasses start loading there. The loaded data becomes m_Object, and IsLoadEnd needs both
 * m_bCreate and the motion's own load state. The per-frame Update drives the motion and the
 * position and rotation interpolation that SetPosition and SetRotate feed under two fixed ids.
 * Most helpers work on m_Object and its descendants and skip their work while it is null. Release
 * stops loading, unloads each valid load index, destroys the model and clears the layer backup, so
 * the actor can be created again.
 */
using UnityEngine;
using System.Collections.Generic;
//----------------------------------------------
//	CActorBase.cs
//      アクター(3Dオブジェクト)制御ベース
//----------------------------------------------

/// <summary>
/// Base of every actor the CActorManager holds: a component on its own object, owning the model
/// instance m_Object built from resources (category + ids in CSetupParameter), its motion, and
/// helpers to place, show, attach and retexture that model.
/// </summary>
public class CActorBase : MonoBehaviour
{
	/// <summary>
	/// Marks a slot of m_iLoadIndex that holds no loaded resource; Release skips such slots when
	/// unloading.
	/// </summary>
	public const int kINVALID_RESOURCE_INDEX = -1;		// ロードインデックス無効値
	public const int kINVALID_RESOURCE_CATEGORY = -1;	// カテゴリ無効値
	/// <summary>
	/// Model ids are compared with "greater than" this value, so 0 and any negative id are never
	/// loaded.
	/// </summary>
	public const int kINVALID_RESOURCE_ID = 0;			// リソースID無効値(0はロードしない)
	public const int kINVALID_MOTIONID = -1;			// モーション無し

	/// <summary>
	/// 生成パラメータ。Create() でモデルIDリストを用意してから各値を入れる。
	/// </summary>
	public class CSetupParameter
	{
		/// <summary>
		/// A fresh parameter has no category and no model list; a subclass Create that reads the
		/// list fails until Create() has been called on the parameter.
		/// </summary>
		public CSetupParameter()
		{
			m_iCategory = kINVALID_RESOURCE_CATEGORY;
			m_iMotionID = kINVALID_MOTIONID;
			m_iModelIDList = null;
		}

		public int m_iCategory
		{
			get;
			set;
		}
		public int[] m_iModelIDList
		{
			get;
			set;
		}
		public int m_iMotionID
		{
			get;
			set;
		}

		/// <summary>
		/// モデルIDリストの生成(基底は1パーツ)
		/// </summary>
		public virtual void Create()
		{
			// The one slot starts at -1, and any model id of 0 or below is skipped when loading,
			// so the caller must write a real id before the actor is created.
			m_iModelIDList = new int[1];
			for (int i = 0; i < m_iModelIDList.Length; i++)
			{
				m_iModelIDList[i] = kINVALID_RESOURCE_INDEX;
			}
		}
	}

	protected CSetupParameter m_SetupParam = null;
	/// <summary>
	/// One entry per model id, holding the resource manager's load handle or
	/// kINVALID_RESOURCE_INDEX; the array is null until a subclass Create allocates it.
	/// </summary>
	protected int[] m_iLoadIndex = null;
	/// <summary>
	/// Root of the instantiated model; the transform, attach, layer, material and mesh helpers all
	/// search from here.
	/// </summary>
	protected GameObject m_Object = null;
	protected CMotion m_Motion = new CMotion();
	protected CTransformCompletion m_TransCompletion = new CTransformCompletion();

	/// <summary>
	/// Set by a subclass once the model is built and cleared by Release; IsLoadEnd stays false
	/// while it is false.
	/// </summary>
	[HideInInspector]
	public bool m_bCreate = false;

	// レイヤーのバックアップ
	private Dictionary<GameObject, int> m_BackupLayer = new Dictionary<GameObject, int>();

	/// <summary>
	/// Separate ids keep the position transition and the rotation transition apart inside
	/// m_TransCompletion.
	/// </summary>
	private const int kTRANS_ID_POS = 0;
	private const int kTRANS_ID_ROT = 1;

	/// <summary>
	/// 生成(ロード開始)。基底はパラメータを保持するだけ
	/// </summary>
	public virtual bool Create(CSetupParameter a_SetupParam)
	{
		// A null parameter keeps the earlier one and reports failure; CActorManager.Attach only
		// logs this and still returns the handle.
		if (a_SetupParam == null)
		{
			return false;
		}
		m_SetupParam = a_SetupParam;
		return true;
	}

	/// <summary>
	/// ロード終了したか(モデルとモーション)
	/// </summary>
	public virtual bool IsLoadEnd()
	{
		return m_bCreate && m_Motion.IsLoadEnd();
	}

	/// <summary>
	/// 初期化(ロード済みリソースから組み直す)
	/// </summary>
	public virtual void Setup(CSetupParameter a_SetupParam)
	{
		// The base only swaps the parameter; rebuilding the model is left to subclasses.
		m_SetupParam = a_SetupParam;
	}

	/// <summary>
	/// 解放。モーションとロードしたリソースを返し、モデルを破棄する
	/// </summary>
	public virtual bool Release()
	{
		// ロード中なら止める
		StopAllCoroutines();
		m_Motion.Release();

		// Null when no subclass Create ran, and then there is nothing to unload.
		if (m_iLoadIndex != null)
		{
			CResourceManager res = CResourceManager.Instance;
			for (int i = 0; i < m_iLoadIndex.Length; i++)
			{
				if (m_iLoadIndex[i] != kINVALID_RESOURCE_INDEX)
				{
					res.Unload(m_iLoadIndex[i]);
					// Resetting the slot means a second Release does not unload the same handle
					// again.
					m_iLoadIndex[i] = kINVALID_RESOURCE_INDEX;
				}
			}
		}

		if (m_Object != null)
		{
			// Object.Destroy takes effect at the end of the frame, so m_Object is cleared now to
			// make the helpers stop using it at once.
			Object.Destroy(m_Object);
			m_Object = null;
		}
		// The backup keys point into the destroyed model, so they are dropped with it.
		m_BackupLayer.Clear();
		m_bCreate = false;
		return true;
	}

	/// <summary>
	/// 更新(モーションと移動補完)
	/// </summary>
	public void Update()
	{
		// Unity calls this each frame while the component is enabled: the motion first, then the
		// interpolation.
		m_Motion.Update();
		m_TransCompletion.Update();
	}

	#region Motion
	public CMotion GetMotion()
	{
		return m_Motion;
	}

	/// <summary>
	/// モーションの読み込み開始(モデル生成後)
	/// </summary>
	public void LoadMotion(int a_iMotionID)
	{
		// Without a model there is nothing to carry an Animator, so the request is dropped.
		if (m_Object == null)
		{
			return;
		}
		// モーションはAnimatorに乗せるので無ければ付ける
		if (m_Object.GetComponent<Animator>() == null)
		{
			m_Object.AddComponent<Animator>();
		}
		m_Motion.LoadMotion(m_Object, a_iMotionID);
	}

	public bool IsLoadMotionEnd()
	{
		return m_Motion.IsLoadEnd();
	}

	public Animator GetAnimator()
	{
		return m_Motion.GetAnimator();
	}
	#endregion

	#region Object
	/// <summary>
	/// 表示切替
	/// </summary>
	public void SetActive(bool a_bActive)
	{
		if (m_Object != null)
		{
			m_Object.SetActive(a_bActive);
		}
	}

	/// <summary>
	/// モデルのトランスフォーム
	/// </summary>
	public Transform GetTransform()
	{
		return m_Object == null ? null : m_Object.transform;
	}

	/// <summary>
	/// モデル内の指定名ノードのトランスフォーム
	/// </summary>
	public Transform GetTransform(string a_sName)
	{
		GameObject obj = SearchObj(m_Object, a_sName);
		return obj == null ? null : obj.transform;
	}

	/// <summary>
	/// モデルについているコンポーネント(子も探す)
	/// </summary>
	public T GetObjComponent<T>() where T : Component
	{
		if (m_Object == null)
		{
			return null;
		}
		// The model's own component wins; otherwise the first match among its children, inactive
		// ones included, is returned.
		T comp = m_Object.GetComponent<T>();
		if (comp == null)
		{
			comp = m_Object.GetComponentInChildren<T>(true);
		}
		return comp;
	}

	/// <summary>
	/// 名前で子孫(自身を含む)を探す。非アクティブも対象
	/// </summary>
	public GameObject SearchObj(GameObject a_Root, string a_sName)
	{
		if (a_Root == null || a_sName == null)
		{
			return null;
		}
		// Depth-first with the root checked first and children in transform order, so the earliest
		// match wins. Example: root A with children B (which holds X) and X returns B's X.
		if (a_Root.name == a_sName)
		{
			return a_Root;
		}
		foreach (Transform child in a_Root.transform)
		{
			GameObject found = SearchObj(child.gameObject, a_sName);
			if (found != null)
			{
				return found;
			}
		}
		return null;
	}
	#endregion

	#region Transform
	/// <summary>
	/// 位置設定。時間指定があれば補完移動
	/// </summary>
	public void SetPosition(float a_fX, float a_fY, float a_fZ, float a_fTime = 0.0f, int a_iType = 0)
	{
		Vector3 vPos = new Vector3(a_fX, a_fY, a_fZ);
		if (m_Object == null)
		{
			return;
		}
		// 時間0は即反映(動いている補完は上書きで止める)
		if (a_fTime < 0.0f)
		{
			a_fTime = 0.0f;
		}
		// The lambda always returns the captured vPos, so the transition has a fixed target.
		m_TransCompletion.SetTransitionPosInfo(kTRANS_ID_POS, m_Object, a_fTime, (a_info) => { return vPos; }, a_iType, null, 1.0f, false, true);
		// A zero time also writes the position directly instead of waiting for the interpolation.
		if (a_fTime == 0.0f)
		{
			m_Object.transform.localPosition = vPos;
		}
	}

	public Vector3 GetPosition()
	{
		// Local position, relative to whatever parent Attach gave the model; Vector3.zero when
		// there is no model.
		return m_Object == null ? Vector3.zero : m_Object.transform.localPosition;
	}

	/// <summary>
	/// 回転設定。時間指定があれば補完回転
	/// </summary>
	public void SetRotate(Quaternion a_qRot, float a_fTime = 0.0f, int a_iType = 0)
	{
		if (m_Object == null)
		{
			return;
		}
		if (a_fTime < 0.0f)
		{
			a_fTime = 0.0f;
		}
		// Same scheme as SetPosition: the captured rotation is the fixed target, and zero time
		// also writes it directly.
		m_TransCompletion.SetTransitionRotInfo(kTRANS_ID_ROT, m_Object, a_fTime, (a_info) => { return a_qRot; }, a_iType, null, 1.0f, false, true);
		if (a_fTime == 0.0f)
		{
			m_Object.transform.localRotation = a_qRot;
		}
	}

	public Quaternion GetRotate()
	{
		return m_Object == null ? Quaternion.identity : m_Object.transform.localRotation;
	}
	#endregion

	#region Attach
	/// <summary>
	/// 指定ノードの下へモデルを付ける。a_Rootがnullならシーン全体から名前で探す
	/// </summary>
	public bool Attach(GameObject a_Root, string a_sNodeName)
	{
		if (m_Object == null || string.IsNullOrEmpty(a_sNodeName))
		{
			return false;
		}

		GameObject node = null;
		// With a root, only its subtree (itself included) is searched. Without one,
		// GameObject.Find searches the whole scene but finds only active objects.
		if (a_Root != null)
		{
			node = SearchObj(a_Root, a_sNodeName);
		}
		else
		{
			node = GameObject.Find(a_sNodeName);
		}
		if (node == null)
		{
			Debug.LogWarning("CActorBase::Attach Node Not Found : " + a_sNodeName);
			return false;
		}
		// worldPositionStays false keeps the local position, rotation and scale, so the model
		// takes its place relative to the new parent.
		m_Object.transform.SetParent(node.transform, false);
		return true;
	}

	/// <summary>
	/// 指定トランスフォームの下へモデルを付ける
	/// </summary>
	public bool Attach(Transform a_Parent)
	{
		if (m_Object == null || a_Parent == null)
		{
			return false;
		}
		m_Object.transform.SetParent(a_Parent, false);
		return true;
	}

	/// <summary>
	/// 自分のモデル内の指定ノードへ別のオブジェクトを付ける(ローカル値は維持)
	/// </summary>
	public bool AttachToOwn(Transform a_Target, string a_sNodeName)
	{
		if (a_Target == null)
		{
			return false;
		}
		// With no model SearchObj returns null, so this also fails before anything is parented.
		GameObject node = SearchObj(m_Object, a_sNodeName);
		if (node == null)
		{
			return false;
		}
		a_Target.SetParent(node.transform, false);
		return true;
	}
	#endregion

	#region Layer
	/// <summary>
	/// モデル全体のレイヤー設定
	/// </summary>
	public void SetLayer(int a_iLayer)
	{
		if (m_Object == null)
		{
			return;
		}
		// Includes the root and inactive descendants.
		foreach (Transform t in m_Object.GetComponentsInChildren<Transform>(true))
		{
			t.gameObject.layer = a_iLayer;
		}
	}

	/// <summary>
	/// 今のレイヤーを覚えておく
	/// </summary>
	public void BackupLayerNum()
	{
		// Each backup replaces the previous one; with no model the backup is left empty.
		m_BackupLayer.Clear();
		if (m_Object == null)
		{
			return;
		}
		foreach (Transform t in m_Object.GetComponentsInChildren<Transform>(true))
		{
			m_BackupLayer[t.gameObject] = t.gameObject.layer;
		}
	}

	/// <summary>
	/// 覚えておいたレイヤーへ戻す
	/// </summary>
	public void RestoreLayerNum()
	{
		foreach (KeyValuePair<GameObject, int> pair in m_BackupLayer)
		{
			// Objects destroyed since the backup compare equal to null in Unity and are skipped.
			if (pair.Key != null)
			{
				pair.Key.layer = pair.Value;
			}
		}
		// Cleared after restoring, so a second restore changes nothing.
		m_BackupLayer.Clear();
	}
	#endregion

	#region Renderer
	/// <summary>
	/// スキンメッシュのボーン影響数設定
	/// </summary>
	public void SetSkinQuality(GameObject a_Obj, SkinQuality a_Quality)
	{
		if (a_Obj == null)
		{
			return;
		}
		foreach (SkinnedMeshRenderer skin in a_Obj.GetComponentsInChildren<SkinnedMeshRenderer>(true))
		{
			skin.quality = a_Quality;
		}
	}

	/// <summary>
	/// 指定名のマテリアルのテクスチャを差し替える
	/// </summary>
	public void ChangeTexture(string a_sMaterialName, Texture a_Texture)
	{
		if (m_Object == null)
		{
			return;
		}
		foreach (Renderer render in m_Object.GetComponentsInChildren<Renderer>(true))
		{
			// Renderer.material gives each renderer its own material instance, so only this model
			// changes. Only the first material of each renderer is checked, and every matching
			// renderer is changed.
			Material mat = render.material;
			if (mat != null && IsMaterialName(mat, a_sMaterialName))
			{
				mat.mainTexture = a_Texture;
			}
		}
	}

	/// <summary>
	/// 指定名のオブジェクト(無ければ指定名のマテリアル)のマテリアル
	/// </summary>
	public Material GetMaterial(string a_sName)
	{
		// An object of that name with a Renderer takes priority; otherwise the first renderer
		// whose material name matches is used.
		GameObject obj = SearchObj(m_Object, a_sName);
		if (obj != null && obj.GetComponent<Renderer>() != null)
		{
			return obj.GetComponent<Renderer>().material;
		}
		if (m_Object == null)
		{
			return null;
		}
		foreach (Renderer render in m_Object.GetComponentsInChildren<Renderer>(true))
		{
			Material mat = render.material;
			if (mat != null && IsMaterialName(mat, a_sName))
			{
				return mat;
			}
		}
		return null;
	}

	public Texture GetMaterialTexture(string a_sName)
	{
		Material mat = GetMaterial(a_sName);
		return mat == null ? null : mat.mainTexture;
	}

	/// <summary>
	/// テクスチャの切り出し範囲(UV左下-右上)を設定。_MainTex_ST = (スケールx, スケールy, オフセットx, オフセットy)
	/// </summary>
	public void SetTextureUV(string a_sName, float a_fU0, float a_fV0, float a_fU1, float a_fV1)
	{
		Material mat = GetMaterial(a_sName);
		if (mat == null)
		{
			return;
		}
		// Example: U 0.25 to 0.75 and V 0.5 to 1.0 give scale (0.5, 0.5) and offset (0.25, 0.5),
		// showing the upper-right quarter.
		mat.SetVector("_MainTex_ST", new Vector4(a_fU1 - a_fU0, a_fV1 - a_fV0, a_fU0, a_fV0));
	}

	/// <summary>
	/// 指定名オブジェクトのメッシュ頂点
	/// </summary>
	public Vector3[] GetVertices(string a_sName)
	{
		Mesh mesh = GetMesh(a_sName);
		if (mesh == null || mesh.vertices == null)
		{
			return new Vector3[0];
		}
		// A copy, so changes by the caller reach the mesh only through SetVertices.
		return (Vector3[])mesh.vertices.Clone();
	}

	public void SetVertices(string a_sName, Vector3[] a_Vertices)
	{
		Mesh mesh = GetMesh(a_sName);
		if (mesh == null || a_Vertices == null)
		{
			return;
		}
		// Copied so later edits to the caller's array do not reach the mesh.
		Vector3[] copy = new Vector3[a_Vertices.Length];
		a_Vertices.CopyTo(copy, 0);
		mesh.vertices = copy;
	}

	/// <summary>
	/// 基準サイズ(a_fBaseW x a_fBaseH)で作られた板を、テクスチャの大きさ(a_fW x a_fH)に合わせて伸縮
	/// </summary>
	public void SetTextureSize(string a_sName, float a_fBaseW, float a_fBaseH, float a_fW, float a_fH)
	{
		Mesh mesh = GetMesh(a_sName);
		// A zero base size would divide by zero, so nothing is changed.
		if (mesh == null || mesh.vertices == null || a_fBaseW == 0.0f || a_fBaseH == 0.0f)
		{
			return;
		}
		float sx = a_fW / a_fBaseW;
		float sy = a_fH / a_fBaseH;
		// Example: base 100x50 and texture 200x25 give sx 2 and sy 0.5, so vertex (50, 25, 0)
		// becomes (100, 12.5, 0). Z is untouched, and the current vertices are scaled, so a second
		// call scales again.
		Vector3[] vertices = (Vector3[])mesh.vertices.Clone();
		for (int i = 0; i < vertices.Length; i++)
		{
			vertices[i].x *= sx;
			vertices[i].y *= sy;
		}
		mesh.vertices = vertices;
	}

	private Mesh GetMesh(string a_sName)
	{
		GameObject obj = SearchObj(m_Object, a_sName);
		if (obj == null)
		{
			return null;
		}
		// A MeshFilter is preferred, and its mesh property gives this object its own copy; a
		// skinned renderer's sharedMesh is used as it is.
		MeshFilter filter = obj.GetComponent<MeshFilter>();
		if (filter != null)
		{
			return filter.mesh;
		}
		SkinnedMeshRenderer skin = obj.GetComponent<SkinnedMeshRenderer>();
		return skin == null ? null : skin.sharedMesh;
	}

	// Unityの実体化マテリアルは " (Instance)" が付くので両方で比べる
	private static bool IsMaterialName(Material a_Mat, string a_sName)
	{
		if (a_Mat.name == a_sName)
		{
			return true;
		}
		string name = a_Mat.name;
		const string kInstance = " (Instance)";
		// Repeated suffixes are all stripped: "Body (Instance) (Instance)" compares as "Body".
		while (name.EndsWith(kInstance))
		{
			name = name.Substring(0, name.Length - kInstance.Length);
		}
		return name == a_sName;
	}
	#endregion
}
