/*
 * Unity component that shows an embedded web view over a rectangle given by this object's
 * transform and a width and height. On Start it adds a WebViewObject, hooks its message callback,
 * loads m_url if set, computes margins and applies the initial visibility. The position and size
 * setters recompute the margins from a reference screen width. Messages from the page are matched
 * against regex patterns and either fire the scene-change events or fire the close events and hide
 * the view. URLs become local file URLs or server URLs before loading.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text.RegularExpressions;

public class CWebView : MonoBehaviour
{
	private enum eHtmlMessageType
	{
		eHMT_CHANGE_SCENE = 0,		// シーン遷移
		eHMT_CLOSE,					// ビューを閉じる
		eHMT_MAX
	}

	/// <summary>
	/// Inserted under the external file directory when building the path of local HTML.
	/// </summary>
	private	const	string	c_localHtmlFolder = "Html/";
	
	// 公開用インスペクタ項目
	public	string	m_url		= null;			// 読み込み先URL
	public	bool	m_InitVisible	= false;	// 起動時のON(表示)/OFF(非表示)
	public	float	m_Width		= 0f;			// 表示幅
	public	float	m_Height	= 0f;			// 表示高さ

	//--------------------------------------------
	// 以下、非公開メンバ
	//--------------------------------------------	
	WebViewObject	web_obj			= null;		// 本体
	bool			m_WebViewVisible= false;	// 現在の表示状態(ON/OFF)
	/// <summary>
	/// Together with m_IsFixedHTML, decides how FormatUrl builds the address.
	/// </summary>
	public bool		m_IsServerHTML	= false;	// サーバ上にあるHTMLか(ローカルにあるか)
	public bool		m_IsFixedHTML	= false;	// 固定HTMLか(サーバURLを付けずに指定URLをそのまま使う)
					
	// HTML上からこのクラスへ通知するメッセージ文字列
	// "to(1)"はシーン1へ遷移する、という意味
	string[]	m_HtmlMessageString		=	{ @"to\((?<sceneNo>[0-9])\)",			// 指定シーンへシーン遷移
												@"close" };							// WebViewを閉じる
	
	/// <summary>
	/// Before Execute runs, the first parameter of the first delegate in each list receives this
	/// component, so that entry needs at least one parameter.
	/// </summary>
	public List<EventDelegate>	m_SceneChangeEvent	= new List<EventDelegate>();		// シーン遷移時に呼ぶ関数をインスペクタから設定
	public List<EventDelegate>	m_CloseWebViewEvent	= new List<EventDelegate>();		// WebViewを閉じる時に呼ぶ関数をインスペクタから設定

	/// <summary>
	/// UpdateView converts transform units to pixels with the ratio of m_ScaleWidth to the actual
	/// screen width.
	/// </summary>
	public	float	m_ScaleWidth	= 1136f;	// 基準画面幅
	public	float	m_ScaleHeight	= 640f;		// 基準画面高さ
	
	//  シーン遷移先のシーン番号を設定
	//	到達するシーン遷移先はWebViewを開いた元のシーンIDと同じになるはず
	//	開いた元のシーンIDを記録するのはここでは無理なので(thisを保持してるから)
	//	サーバ上で判断して欲しい
	[HideInInspector]
	public	int		m_ToSceneNo			=	-1;
	
	void Start()
    {
		if( web_obj == null )
		{
	        // The view exists only from here on; earlier calls that need it do nothing, though
	        // LoadUrl still records the URL loaded just below.
	        web_obj = gameObject.AddComponent<WebViewObject>();
	        web_obj.Init( ( msg ) =>
	        {
				CallbackHtmlMessage( msg );
	        });

			if( !string.IsNullOrEmpty( m_url ) )
			{
				LoadUrl( m_url );
			}

			// Margins are set before showing so the view appears in its final place.
			UpdateView();
			SetVisible( m_InitVisible );
		}
	}

	/// <summary>
	/// 表示座標設定
	/// </summary>
	public void SetPosition( int a_posX, int a_posY )
	{
		// The z coordinate is kept; only x and y affect the margins.
		transform.localPosition = new Vector3( a_posX, a_posY, transform.localPosition.z );
		UpdateView();
	}
	
	/// <summary>
	/// 表示ピクセルサイズの設定
	/// </summary>
	public void SetSize( int a_width, int a_height )
	{
		m_Width		= a_width;
		m_Height	= a_height;
        UpdateView();
	}

	/// <summary>
	/// サイズの更新
	/// (WebViewの表示サイズはGameObject側で設定する)
	/// </summary>
	void UpdateView()
	{
    	if( web_obj != null )
		{
			// Both axes use this width-based ratio. Example: a 1136 reference on a 2272-pixel
			// screen gives 0.5, so local x 100 becomes 200 pixels and width 568 at scale 1 becomes
			// 1136; left = (2272 - 1136) / 2 + 200 = 768 and right = 568 - 200 = 368.
			float rate = m_ScaleWidth / ( float )Screen.width;
			
			int posX = ( int )( transform.localPosition.x / rate );
			int posY = ( int )( transform.localPosition.y / rate );
			
			int width = ( int )( m_Width * transform.localScale.x / rate );
			int height = ( int )( m_Height * transform.localScale.y / rate );
			
			// Margins centre the rectangle on screen and shift it by the offset; transform y grows
			// upward, so a positive posY shrinks top and grows bottom.
			int left	= ( ( Screen.width - width ) / 2 ) + posX;
			int right	= ( ( Screen.width - width ) / 2 ) - posX;
			int top		= ( ( Screen.height - height ) / 2 ) - posY;
			int bottom	= ( ( Screen.height - height ) / 2 ) + posY;
			
			// Negative margins are clamped to 0, so a rectangle larger than the screen or past its
			// edge is cut to the screen.
			if( 0 > left ) left = 0;
			if( 0 > right ) right = 0;
			if( 0 > top ) top = 0;
			if( 0 > bottom ) bottom = 0;
			
            web_obj.SetMargins( left, top, right, bottom );
		}
	}

	//-------------------------------------------------
	//	HTML上から送られてくるメッセージ解釈
	//-------------------------------------------------	
	void CallbackHtmlMessage( string a_msg )
	{
		// Stays -1 when nothing matches, which falls to the default case.
		int hitIndex = -1;
		
		for( int i = 0; i < m_HtmlMessageString.Length; i++ )
		{
			// Regex.Match searches anywhere in the message, so text around a command still
			// matches; patterns are tried in order, the first match wins, and its index must equal
			// the eHtmlMessageType value it stands for.
			Match m = Regex.Match( a_msg, m_HtmlMessageString[ i ] );
			
			if( m.Success )
			{
				// コールバックされた文字列にメッセージが含まれていた
				hitIndex = i;
				
				// Only the scene pattern has a sceneNo group and it captures one digit, so
				// m_ToSceneNo ends up 0 to 9 and keeps its old value for other messages.
				if( m.Groups[ "sceneNo" ] != null && !string.IsNullOrEmpty( m.Groups[ "sceneNo" ].Value ) )
				{
					m_ToSceneNo = int.Parse( m.Groups[ "sceneNo" ].Value );
				}
				break;
			}
		}
		
		// 引っかかったメッセージ番号に応じて処理
		switch( hitIndex )
		{
			case ( int )eHtmlMessageType.eHMT_CHANGE_SCENE:

				if( m_SceneChangeEvent.Count > 0 )
				{
					//  イベントにデータを渡す
					EventDelegate.Parameter	arg = m_SceneChangeEvent[0].parameters[0];
					arg.obj	= this;
					
					// 登録されてる関数を呼ぶ
					EventDelegate.Execute( m_SceneChangeEvent );
				}
	        	break;
			
			case ( int )eHtmlMessageType.eHMT_CLOSE:

				if( m_CloseWebViewEvent.Count > 0 )
				{
					//  イベントにデータを渡す
					EventDelegate.Parameter	arg = m_CloseWebViewEvent[0].parameters[0];
					arg.obj	= this;
					
					// 登録されてる関数を呼ぶ
					EventDelegate.Execute( m_CloseWebViewEvent );
				}

				// The view is hidden whether or not any close event is registered.
				SetVisible( false );
				break;
			
			default:
				// 何もしない
				break;
		}
		
	}

	public void SetVisible( bool a_bFlag )
	{
		// Before Start has created the view this does nothing, and the stored state is left
		// unchanged too.
		if( web_obj != null )
		{
			// 表示する際は念の為にURLを読み直す
			if( a_bFlag ) ReloadUrl();
			
			web_obj.SetVisibility( a_bFlag );
			m_WebViewVisible = a_bFlag;
		}
	}

	public bool GetVisible()
	{
		return m_WebViewVisible;
	}
	
	/// <summary>
	/// Runs the given script in the page; ignored until the view exists.
	/// </summary>
	public void SetJS( string a_str )
	{
		if( web_obj != null )
		{
			web_obj.EvaluateJS( a_str );
		}
	}
	
	/// <summary>
	/// 指定のURLをWebViewで表示
	/// </summary>
	public void LoadUrl( string a_url )
	{
		// Stored first so ReloadUrl and Start can use it even if the view does not exist yet.
		m_url = a_url;
		if( web_obj != null )
		{
			web_obj.LoadURL( FormatUrl( m_url ) );
		}
	}
	
	public void ReloadUrl()
	{
		LoadUrl( m_url );
	}

	//-------------------------------------------------
	// 呼び出しURL成形
	//-------------------------------------------------
	string FormatUrl( string a_url )
	{
		string	formatedUrl = a_url;
		
		// Local HTML becomes a file URL from the resource full path; server HTML gets the common
		// server URL prefixed unless it is fixed, in which case it is used as given.
		if( !m_IsServerHTML )
		{
			// ローカルのHTMLを使用する
			//	外部ファイルフォルダのフルパスを付けてファイルURLにする
			formatedUrl = CResourceManager.GetResourceFullPath( CResourceManager.kEXTERNALFILE_DIR + c_localHtmlFolder + a_url );
			formatedUrl = "file:///" + formatedUrl;
		}
		else
		{
			if( !m_IsFixedHTML )
			{
				// サーバ上のHTMLを使用する(可変URL)
				// 末尾にはすでに"/"が送られて来ている
				formatedUrl = CAppSetting.CommonServerUrl + a_url;
			}
		}
		
		return formatedUrl;
	}
	
	//--------------------------------------------

	void OnDrawGizmos()
	{
		// Draws the view's rectangle in yellow in the editor, scaled by the parent's world scale,
		// centred on the local position and flat at z 0.
		Vector3 parentScale = Vector3.one;
		if( this.transform.parent != null )
		{
			parentScale = this.transform.parent.lossyScale;
		}
		
		Gizmos.color = Color.yellow;
		
		float posx = this.transform.localPosition.x * parentScale.x;
		float posy = this.transform.localPosition.y * parentScale.y;
		float lossWidth = m_Width * this.transform.localScale.x * parentScale.x;
		float lossHeight = m_Height * this.transform.localScale.y * parentScale.y;
		
		Vector3 leftBottom	= new Vector3( posx - lossWidth / 2f, posy - lossHeight / 2f, 0.0f );
		Vector3 rightBottom	= new Vector3( posx + lossWidth / 2f, posy - lossHeight / 2f, 0.0f );
		Vector3 leftTop		= new Vector3( posx - lossWidth / 2f, posy + lossHeight / 2f, 0.0f );
		Vector3 rightTop	= new Vector3( posx + lossWidth / 2f, posy + lossHeight / 2f, 0.0f );
		
		Gizmos.DrawLine( leftBottom, rightBottom );
		Gizmos.DrawLine( rightBottom, rightTop );
		Gizmos.DrawLine( rightTop, leftTop );
		Gizmos.DrawLine( leftTop, leftBottom );
	}
	
}
