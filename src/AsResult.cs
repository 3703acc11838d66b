/*
 * Plain data holders for a server request's reply: a result with code, time, message, value and
 * request count, plus an optional title-and-summary notification. The constructors start every
 * string empty, the code at -1 and the notification null.
 */
using System;

public class CAsNotification
{
    public string title;
    public string summary;

    public CAsNotification()
    {
        title = string.Empty;
        summary = string.Empty;
    }
}

/**
 * サーバリクエストの戻り値
 */
public class CAsResult
{
    public int code;                                    // 結果コード
    public DateTime time;                               // 時間が入る
    public string message;                              // コメントが入る
    public System.Object value;                         // 戻り値
    public int sequence;                                // リクエスト回数
    public CAsNotification notification;                // 通知

    public CAsResult()
    {
        code = -1;
        time = new DateTime(0);
        message = string.Empty;
        value = null;
        sequence = 0;
        notification = null;
    }
}
