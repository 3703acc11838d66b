/*
 * Loads a character model asynchronously and attaches it under m_AttachRoot. LoadRequest captures
 * this object's Animator and starts a resource load. Update polls that load each frame; when it
 * completes, Update replaces any earlier model, resets the new model's local transform and gives
 * it an AnimatorOverrideController wrapping this object's controller, so the model runs the same
 * state machine. IsLoad turns false once the model exists, after which GetAnim returns the model's
 * Animator. Release unloads the handle and destroys the model.
 */
using UnityEngine;
using JsonFx.Json;

/// <summary>
/// チュートリアルキャラクター
/// </summary>
public class CTutorialChara : MonoBehaviour {

	public GameObject	m_AttachRoot;

	private bool m_bLoad = false;
	/// <summary>
	/// -1 means no handle is held.
	/// </summary>
	private int m_iLoadTarget = -1;
	private Animator m_Anim;		// チュートリアルステートを切り替える

	/// <summary>
	/// オブジェクト
	/// </summary>
	private GameObject	m_Object;
	private Animator m_ObjectAnim;		// オブジェクトに持たせるアニメーター
		
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		// Polled every frame while a load is pending; the model is built on the first frame the
		// handle reports done.
		if( m_bLoad == true )
		{
			if( CMonoSingleton<CResourceManager>.Instance.IsLoadEnd( m_iLoadTarget ) )
			{
				// オブジェクトを削除
				if ( m_Object != null )
				{
					DestroyImmediate( m_Object );
					m_Object = null;
					m_ObjectAnim = null;
				}
				
				// オブジェクトを作る
				var obj = Instantiate( CMonoSingleton<CResourceManager>.Instance.GetData( m_iLoadTarget ) ) as GameObject;
				obj.name = "CharaModel";
				// The local transform is reset after parenting so the model sits exactly at the
				// attach point.
				obj.transform.parent = m_AttachRoot.transform;
				obj.transform.localPosition = Vector3.zero;
				obj.transform.localRotation = Quaternion.identity;
				obj.transform.localScale = Vector3.one;

				// アニメータチェック
				var Anim = obj.GetComponent<Animator>();
				if(Anim == null)
				{
					Anim = obj.AddComponent<Animator>();
				}
				
				// アニメータを差し替え
				var OverrideAnim = new AnimatorOverrideController();
				// m_Anim is set only in LoadRequest, so that call must come before the load
				// completes.
				OverrideAnim.runtimeAnimatorController = m_Anim.runtimeAnimatorController;
				Anim.runtimeAnimatorController = OverrideAnim;

				// レイヤー設定
				obj.SetLayer( LayerMask.NameToLayer( "Front_3D" ), true );
				m_Object = obj;
				m_ObjectAnim = Anim;
				
				m_bLoad = false;				
			}
		}
	}

	/// <summary>
	/// ロード開始
	/// </summary>
	public bool LoadRequest()
	{
		
		m_Anim = GetComponent<Animator>();
		m_iLoadTarget = CMonoSingleton<CResourceManager>.Instance.Load((int)CDefine.FILE_CATEGORY.kCHARA, 21);
		m_bLoad = true;
		return true;
	}
	
	/// <summary>
	/// 破棄
	/// </summary>
	public void Release()
	{
		// ロードが終わっていなかった場合
		if( m_iLoadTarget != -1 )
		{
			// m_iLoadTarget is not reset when loading finishes, so this also unloads the handle of
			// a completed load.
			CMonoSingleton<CResourceManager>.Instance.Unload( m_iLoadTarget );
			m_iLoadTarget = -1;
		}
		
		if ( m_Object != null )
		{
			DestroyImmediate( m_Object );
			m_Object = null;
			m_ObjectAnim = null;
		}		
	}
	
	/// <summary>
	/// ロード中かどうか
	/// </summary>
	public bool IsLoad()
	{
		return m_bLoad;
	}
	
	/// <summary>
	/// アニメーター返す
	/// </summary>
	public Animator GetAnim()
	{
		return m_ObjectAnim;
	}
}
