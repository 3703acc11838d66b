/*
 * Gives each component type one shared instance through Instance, which runs OnInitialize before
 * first returning it.
 */
using UnityEngine;

/// <summary>
/// シーンに一つだけ置かれるコンポーネントの基底。Instance は既にある T を探し、無ければ
/// シーンを跨いで残る新しいオブジェクトに作り、OnInitialize を一度だけ呼ぶ。
/// </summary>
public class CMonoSingleton<T> : MonoBehaviour where T : CMonoSingleton<T>
{
	private static T m_Instance;

	private bool m_bInitialized;

	public static T Instance
	{
		get
		{
			if (m_Instance == null)
			{
				m_Instance = (T)FindObjectOfType(typeof(T));
				if (m_Instance == null)
				{
					GameObject obj = new GameObject(typeof(T).Name);
					DontDestroyOnLoad(obj);
					m_Instance = obj.AddComponent<T>();
				}
			}
			// The flag is kept on the instance, so a component found in the scene is also
			// initialised on its first access through Instance.
			if (!m_Instance.m_bInitialized)
			{
				m_Instance.m_bInitialized = true;
				m_Instance.OnInitialize();
			}
			return m_Instance;
		}
	}

	/// <summary>
	/// 初期化処理。Instance から最初に取得された時に一度だけ呼ばれる。
	/// </summary>
	public virtual void OnInitialize()
	{
	}
}
