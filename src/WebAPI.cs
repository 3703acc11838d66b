/// <summary>
/// サーバAPIの定数。Result はリクエストの結果コード(CAsResult.code / EndCallBack の ID、StatusCodes と同じ値)、
/// Id はリクエストの指定。
/// </summary>
public class WebAPI
{
	public enum Result
	{
		SUCCESS								= StatusCodes.kStatusNormal,					// 成功

		// プレゼントボックス(中身は返ってくる)
		PRESENTBOX_POSSESSION_EXCESS		= StatusCodes.kStatusAcceptPresentWearMax,		// 衣装の所持上限(一部受け取れなかった)
		PRESENTBOX_CANNOT_ACCEPT_LONGTERM	= StatusCodes.kStatusAcceptPresentWearMaxAll,	// 衣装の所持上限(受け取れない状態が続く)
		PRESENTBOX_EXCESS_PRESENT			= StatusCodes.kStatusAcceptPresentMax,			// ボックスの上限(一部受け取れなかった)
		PRESENTBOX_CLOSED					= StatusCodes.kStatusAcceptPresentMaxAll,		// ボックスの上限(全て受け取れなかった)
	}

	public enum Id
	{
		// エラーダイアログからのリトライ。CNetworkManager.Request の最大リトライ回数として渡す(既定と同じ回数)
		ASYNC_RETRY = 2,
	}
}
