/*
 * Plain holder for session state: the constructor starts the session and player IDs as empty
 * strings and both versions and the sequence counter at zero.
 */
using System;

/**
 * セッションクラス
 */
public class CAsSession
{
    // セッションID    
    public String session_id;
    // ユーザID
    public String usr_player_id;
    // アプリバージョン
    public int app_version;
    // リソースバージョン
    public int res_version;
    // シーケンス
    public int sequence;

    //*********************************************
    // コンストラクタ
    //*********************************************

    public CAsSession()
    {
        session_id = String.Empty;
        usr_player_id = String.Empty;
        app_version = 0;
        res_version = 0;
        sequence = 0;
    }
}
