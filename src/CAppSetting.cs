/*
 * Holds app-wide settings on a singleton: build constants, server URLs, session and version
 * values, and a running server clock. The URL getters are static, yet the AppType instance setter
 * rewrites the backing fields when kAppTypeReview is chosen. setCurrentTime anchors the clock to a
 * server time and to the local time of the call. Each Update then adds the whole local seconds
 * that have passed. Until a change is found, Update also compares the current day with the last
 * login day and raises IsDateChanged.
 */
using UnityEngine;
using System;

public class CAppSetting : CMonoSingleton<CAppSetting> {

	/// <summary>
	/// App type.
	/// </summary>
	public enum AppTypes {
		kAppTypeRelease,
		kAppTypeReview,
		kAppTypeDebugReview,
		
	};
	
	public const string 		kAPP_DISP_VERSION = "1.0.0";
	public const int			appVer = 1;
	public const int 			os = 2; //1:iOS 2;Android
	public const string			model = "Android";

	// review
    private const string RevCommonServerUrl = "http://rev.gameserver.example/api/";
    private const string RevCommonResourceServerUrl = "http://rev.gameserver.example/res/";

    private const string RevServerUrl = "http://rev.gameserver.example/api/Amfphp/index.php";
	private const string RevResourceServerUrl = "http://rev.gameserver.example/res/Amfphp/index.php";

	// release
	private static string _CommonServerUrl = "https://api.gameserver.example/";
	private static string _CommonResourceServerUrl = "http://res.gameserver.example/";

	// Unityサーバーパラメーター
	private static string _server_url = CommonServerUrl + "Amfphp/index.php";
	private static string _resource_server_url = CommonResourceServerUrl + "Amfphp/index.php";

	public static string CommonServerUrl
	{
		get{ return _CommonServerUrl;}

	}

    public static string CommonResourceServerUrl
    {
        get { return _CommonResourceServerUrl; }

    }

	public static string ServerUrl
	{
		get{ return _server_url;}
		
	}

	public static string ResourceServerUrl
	{
		get{ return _resource_server_url;}
	}

	public  int account_seq = 1;
	public 	int player_seq = 1;

	/// <summary>
	/// The server app version.
	/// </summary>
	private int _server_app_version = 0;
	public int ServerAppVersion
	{
		get{ return _server_app_version;}
		set{ _server_app_version = value;}
	}

	/// <summary>
	/// The session identifier.
	/// </summary>
	private int _session_id = 0;
	public int SessionId
	{
		get{ return _session_id;}
		set{ _session_id = value;}
	}

	/// <summary>
	/// The sequence.
	/// </summary>
	private int _sequence = 0;
	public int Sequence{
		get{ return ( _sequence );}
		set{ _sequence = value;}

	}

	private string _AppStoreURL = string.Empty;
	public string AppStoreURL{
		get{ return _AppStoreURL;}
		set{ _AppStoreURL = value;}
	}


	private AppTypes _appType = AppTypes.kAppTypeRelease;
	/// <summary>
	/// Gets or sets the type of the app.
	/// </summary>
	/// <value>The type of the app.</value>
	public AppTypes AppType{
		get{ return _appType; }
		set{ _appType = value; 
			// Only kAppTypeReview switches the API, resource and common API URLs. Any other value,
			// kAppTypeDebugReview included, leaves them as they are.
			if( _appType == AppTypes.kAppTypeReview ){
				_server_url 		   = RevServerUrl;
				_resource_server_url = RevResourceServerUrl;
                _CommonServerUrl = RevCommonServerUrl;
                
			}
		}
	}

	private int 	_resVersion 		= 1;
	public 	int ResVersion{
		get{ return _resVersion; }
		set{ _resVersion = value; }

	}
	private int		_resDataVersion = 0;
	public int ResDataVersion{
		get{ return _resDataVersion; }
		set{ _resDataVersion = value;}
	}
	private int		_resVoiceVersion = 0;
	public int ResVoiceVersion{
		get{ return _resVoiceVersion; }
		set{ _resVoiceVersion = value;}
	}

	/// <summary>
	/// A DateTime of zero ticks marks a time that has not been set yet; checkDateChanged compares
	/// against this value and returns early.
	/// </summary>
	private DateTime _currentTime = new DateTime( 0 );
	private DateTime _prevTime;
	private DateTime _lastLoginTime = new DateTime( 0 );
	private Boolean _isDateChanged = false;
	public void setCurrentTime( DateTime time )
	{
		_currentTime = time;
		// Storing the local time next to the server time lets Update move the server time forward
		// by the seconds that pass locally.
		_prevTime = DateTime.Now;
	}
	public DateTime LastLoginTime{
		set{ _lastLoginTime = value; }

	}
	public Boolean IsDateChanged{
		get{ return _isDateChanged; }
		set{ _isDateChanged = value; }
	}

	protected int 	_pushIdStatus = 0;
	public int PushIdStatus{
		get{ return _pushIdStatus;}
		set{ _pushIdStatus = value;}
	}

	private string PushId{ get; set; }

	public void Update()
	{
		// 現在時刻の更新
		DateTime now = DateTime.Now;
		TimeSpan diff = now - _prevTime;
	
		// Only whole seconds are added and _prevTime moves only then, so sub-second remainders
		// carry over. The total elapsed whole seconds are used, so a gap of 61 s adds 61 s.
		if( diff.TotalSeconds >= 1 ){
			int secs = (int)diff.TotalSeconds;
			_currentTime = _currentTime.Add( new TimeSpan( 0,0,secs ) );
			_prevTime = _prevTime.AddSeconds( secs );
		}

		// Once IsDateChanged is true the check stops running; only an outside assignment to
		// IsDateChanged can reset it.
		if( !IsDateChanged ) {
			checkDateChanged();
		}
	}

	/// <summary>
	/// 日付が変わったかどうかのチェック .
	/// </summary>
	private void checkDateChanged()
	{
		// Skips the check until setCurrentTime and LastLoginTime have both supplied non-zero
		// times.
		if( _currentTime == new DateTime( 0 ) || _lastLoginTime == new DateTime( 0 ) ){
			return;
		}
		// 最終ログイン日を更新日時が超えていたら変化したとみなす

		DateTimeOffset cd = (DateTimeOffset)getCurrentDateTime();
		int year = cd.Year;
		int day = cd.DayOfYear;

		DateTimeOffset ld = (DateTimeOffset)getLastLoginDateTime();
		int lastYear = ld.Year;
		int lastDay = ld.DayOfYear;

		// The year is compared first, then the day of the year. A last login on day 365 of one
		// year and a current day 1 of the next gives year > lastYear, so the flag is set. In the
		// same year, day 40 against day 40 stays false.
		if( year > lastYear || ( year == lastYear && day > lastDay )){
			IsDateChanged = true;
		}
	}

	public DateTime getCurrentDateTime()
	{
		return _currentTime;
	}

	public DateTime getLastLoginDateTime()
	{
		return _lastLoginTime;
	}
}
