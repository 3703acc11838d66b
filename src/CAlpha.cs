/*
 * Each LateUpdate forces the alpha of every UISprite found under this object to m_Alpha; call
 * UpdateUISpriteList after child sprites are added or removed.
 */
using UnityEngine;

public class CAlpha : MonoBehaviour
{
	public float m_Alpha;
	
	private UISprite[] m_SpriteList = null;

	// Use this for initialization
	void Start ()
	{
		UpdateUISpriteList();
	}
	
	//! UIスプライトリスト更新
	public void UpdateUISpriteList()
	{
		m_SpriteList = gameObject.GetComponentsInChildren<UISprite>();
	}

	void LateUpdate()
	{
		if( m_SpriteList != null ) {
			for( int i = 0; i < m_SpriteList.Length; i++ )
			{
				m_SpriteList[i].alpha = m_Alpha;
			}
		}
	}
}
