/*
 * Maps server status codes to user messages and to a screen to jump to. The request classes call
 * getMenuKindByStatusCode when their error dialog closes, and they resend on any result other than
 * kTitle or kAppStore.
 */
using UnityEngine;

public class CNetworkError {

	public const int NO_ERROR			= StatusCodes.kStatusNormal;		// 正常
	public const int TIME_OUT			= StatusCodes.kStatusNetworkError;	// タイムアウト
	public const int REQUEST_ERROR		= StatusCodes.kStatusServerError;	// 通信エラー
	public const int APP_VERSION_ERROR	= StatusCodes.kStatusNotAvailable;	// アプリのバージョンが古い
	
	public enum ErrorJump
	{
		kTitle,
		kAppStore,
		kMax
	}


	public CNetworkError(){

	}

	static public string getDefaultMessage( int code )
	{
		string msg = string.Empty;
		switch( code ){
        case 30001:   // 不明
                msg = "エラーが発生しました。\n時間をおいて再度お試しいただくか、\n通信環境の良いところで\n再度お試しください。";
           
			break;

			case 30000:     // 通信エラー
                msg = "サーバーとの通信がタイムアウトしました。\n通信環境の良いところで\n再度お試しください。";
            break;

			case -10010:    // 応答なし
				msg = "エラーが発生しました。\nリトライしますか？";

				break;

		}

		// Codes without a case, such as 10000, return an empty string.
		return( msg );
	}

	static public ErrorJump getMenuKindByStatusCode( int code )
	{
		switch( code )
		{
		case 20000:
		case 20003:	
		case 20004:
		case 30002:
		case 30004: // move to title view
			CMonoSingleton<CNetworkDebug>.Instance.Log( "ToDo タイトル画面に遷移。理由 " + code );
			return( ErrorJump.kTitle );

		case 20001: // go to the url
			CMonoSingleton<CNetworkDebug>.Instance.Log( "ToDo AppStoreのアプリページに遷移" );
			return( ErrorJump.kAppStore );
	
		}

		// kMax means no jump. Any code outside the six listed values returns it.
		return( ErrorJump.kMax );
	}
}
