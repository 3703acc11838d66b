using UnityEngine;

/// <summary>
/// アドベンチャー画面のフェード。
/// A colour overlay that the script fades over the scene, under the text window. Its priority says
/// which overlay a fade uses: the scene's (CFadeManager, over everything; its value is
/// CFadeManager's plain alpha fade) or the script's own (this one). FadeIn covers the screen
/// (alpha 0 to 1) and FadeOut uncovers it, as CFadeManager does.
/// </summary>
public class CFade
{
	public enum eFADE_PRIORITY
	{
		eFADE_PRIORITY_SCENE = 0,	// シーンのフェード (CFadeManager)
		eFADE_PRIORITY_SCRIPT,		// スクリプトのフェード (テキストウィンドウの下)
		eFADE_PRIORITY_MAX,
	}

	UIWidget	m_Target;			// 覆いのウィジェット
	Color		m_Color = new Color( 0.0f, 0.0f, 0.0f, 0.0f );
	float		m_fFrom;
	float		m_fTo;
	float		m_fTime;
	float		m_fTimer;
	bool		m_bFade;

	public void Create( UIWidget a_Target )
	{
		m_Target = a_Target;
		m_bFade = false;
		SetAlpha( 0.0f );
	}

	/// <summary>
	/// 画面を覆う
	/// </summary>
	public void FadeIn( float a_fTime )
	{
		StartFade( m_Color.a, 1.0f, a_fTime );
	}

	/// <summary>
	/// 覆いを外す
	/// </summary>
	public void FadeOut( float a_fTime )
	{
		StartFade( m_Color.a, 0.0f, a_fTime );
	}

	/// <summary>
	/// 色 (0-255)。アルファはそのまま
	/// </summary>
	public void SetColor( int a_iR, int a_iG, int a_iB )
	{
		m_Color.r = a_iR / 255.0f;
		m_Color.g = a_iG / 255.0f;
		m_Color.b = a_iB / 255.0f;
		Apply();
	}

	public bool IsFade()
	{
		return m_bFade;
	}

	public float GetAlpha()
	{
		return m_Color.a;
	}

	public Color GetColor()
	{
		return m_Color;
	}

	public void Update( float a_fDeltaTime )
	{
		if( !m_bFade )
		{
			return;
		}
		m_fTimer += a_fDeltaTime;
		if( m_fTimer >= m_fTime )
		{
			m_bFade = false;
			SetAlpha( m_fTo );
			return;
		}
		SetAlpha( Mathf.Lerp( m_fFrom, m_fTo, m_fTimer / m_fTime ) );
	}

	void StartFade( float a_fFrom, float a_fTo, float a_fTime )
	{
		m_fFrom = a_fFrom;
		m_fTo = a_fTo;
		m_fTime = a_fTime;
		m_fTimer = 0.0f;
		m_bFade = true;
		// 時間0は即座に
		if( a_fTime <= 0.0f )
		{
			m_bFade = false;
			SetAlpha( a_fTo );
		}
	}

	void SetAlpha( float a_fAlpha )
	{
		m_Color.a = a_fAlpha;
		Apply();
	}

	void Apply()
	{
		if( m_Target != null )
		{
			m_Target.color = m_Color;
			m_Target.gameObject.SetActive( m_Color.a > 0.0f );
		}
	}
}
