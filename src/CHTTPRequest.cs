/// <summary>
/// HTTP通信の結果コード。値は StatusCodes のもの。
/// </summary>
public class CHTTPRequest
{
	public static class HTTPRESPONSE_STATUS_CODES
	{
		public const int SUCCEED					= StatusCodes.kStatusNormal;				// 成功
		public const int MAINTENANCE_START			= StatusCodes.kStatusMaintenance;			// メンテナンス中
		public const int APP_UPDATE					= StatusCodes.kStatusVersionUp;				// アプリ更新
		public const int INVALID_TAKE_OVER_PARAM	= StatusCodes.kStatusDataTransAuthError;	// 不正な引継ぎパラメータ
	}
}
