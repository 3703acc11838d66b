/*
 * Keeps downloaded asset files on the device in step with a server resource list, with separate
 * state for normal and voice data. A public DownloadResourceList variant starts a list request
 * whose data arrives through SetResourceList, while the local list is read from an encrypted file
 * and merged with chunked temporary add, update and delete lists left by earlier progress.
 * CheckResource walks both lists, each sorted by fl_ininame, and sorts the differences into index
 * lists. DeleteOldResource then removes stale files, and DownloadNewResource followed by
 * DownloadUpdateResource fetch each file part by part, with SetResource joining the parts,
 * checking their SHA-1 hash and writing or extracting them. Every step reads m_downloadMode to
 * pick its CDownloadData, and coroutines poll shared busy, error and cancel flags; once all files
 * are done, the downloaded list replaces the local one and the temporary lists are deleted.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using System.Collections;
using JsonFx.Json;
using CielaSpike;
using UnityEngine;

/// <summary>
/// ダウンロード管理クラス
/// </summary>
public class CDownloadManager : CMonoSingleton<CDownloadManager>
{

    

    /// <summary>
    /// ファイル操作でおきうるエラー
    /// </summary>
    public enum eFile_Error_Type
    {
        /// <summary>
        /// Set by EnumSaveResourceList when serializing, encrypting or writing a list throws.
        /// </summary>
        eError_FailSaveResourceList,    // リソースリスト保存に失敗した
        /// <summary>
        /// Set by EnumLoadResourceList when reading, decrypting, parsing or merging the local or
        /// temporary lists throws.
        /// </summary>
        eError_FailLoadResourceList,    // リソースリスト読み込みに失敗した
        /// <summary>
        /// Set by SaveBinary when opening or writing the target file throws.
        /// </summary>
        eError_FailSaveBinary,          // バイナリデータ保存に失敗した
        /// <summary>
        /// Set by the SetResource coroutine when the hash does not match, when the target path
        /// resolves outside its base directory, or when saving throws.
        /// </summary>
        eError_FailSaveResource,        // リソース保存に失敗した

        eError_Max,
        /// <summary>
        /// Initialize stores this value in m_eFileErrorType, and GetFileErrorType returns it until
        /// a file operation fails.
        /// </summary>
        eError_None = -1                // エラーなし
    }

    /// <summary>
    /// データダウンロードモード
    /// </summary>
    public enum eDownload_Mode
    {
        /// <summary>
        /// Each mode value is also the index into m_DownloadData, so the two modes keep separate
        /// lists, file names and index sets.
        /// </summary>
        eDM_NORMAL,  //通常データ取得
        eDM_VOICE,   //音声データ取得

        /// <summary>
        /// eDM_MAX sizes m_DownloadData and bounds GetDownloadData, so a new mode has to be placed
        /// before it.
        /// </summary>
        eDM_MAX,
    }


    

    #region CDownloadManager構造体
    /// <summary>
    /// リソースリスト
    /// </summary>
    public class CResourceList
    {
        /// <summary>
        /// NeedUpdateResource compares this with the downloaded list's version; a freshly created
        /// empty list keeps 0, so any positive server version counts as newer.
        /// </summary>
        public int version;
        /// <summary>
        /// After loading or SetResourceList the array is sorted by fl_ininame, and CheckResource
        /// relies on that order; the index lists hold positions into this sorted array.
        /// </summary>
        public CResourceData[] file;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public CResourceList()
        {
            version = 0;
            file = null;
        }
    }



    /// <summary>
    /// リソースデータ
    /// </summary>
    public class CResourceData
    {
        /// <summary>
        /// Key for sorting, matching and merging entries; GetResourceType also classifies the entry
        /// by the "sound/", "voice/" and "html/" substrings in it.
        /// </summary>
        public string fl_ininame;   // 固有管理用フルパス名
        /// <summary>
        /// Relative save path: FormattingFilePath strips the platform and type segments before it
        /// is appended to a save directory, and its extension is compared with dl_name's to decide
        /// on zip extraction.
        /// </summary>
        public string fl_name;      // 固有管理用フルパス名
        public int fl_inisize;      // ファイルサイズ(byte)
        /// <summary>
        /// Summed for the progress sizes and added to m_LocalListSaveByteSize when the entry is
        /// recorded in a temporary list.
        /// </summary>
        public int fl_size;         // ファイルサイズ(byte)
        /// <summary>
        /// Compared with the lowercase hex SHA-1 that GetHashCode_Sha1 computes over all joined
        /// parts of the file.
        /// </summary>
        public string fl_dlhash;    // 保存ファイルのハッシュ値(sha1)
        /// <summary>
        /// CheckResource queues an update only when the local ver is strictly lower;
        /// DownloadResource with a file list sets the local ver to 0 to force a new fetch.
        /// </summary>
        public int ver;             // バージョン
        /// <summary>
        /// Sent as the file name of the file request; a "zip" extension that differs from fl_name's
        /// extension makes SetResource extract the file instead of writing it.
        /// </summary>
        public string dl_name;      // ダウンロード用ファイル


        /// <summary>
        /// コンストラクタ
        /// </summary>
        public CResourceData()
        {
            fl_ininame = string.Empty; ;
            fl_name = string.Empty; ;
            fl_inisize = 0;
            fl_size = 0;
            fl_dlhash = string.Empty; ;
            ver = 0;
            dl_name = string.Empty; ;
        }
    }

    /// <summary>
    /// テンポラリリソースリストデータ
    /// </summary>
    private class CTempResourceListData
    {
        /// <summary>
        /// Chunk number that becomes the suffix of the temporary file name, and that
        /// LoadTempResourceListCommon parses back out of the file name.
        /// </summary>
        public int m_iResourceListIndex;     // リソースデータ配列番目
        public CResourceList m_ResourceList; // リソースデータ
    }

    /// <summary>
    /// Per-mode state: both lists, the difference indices, the chunked temporary lists and the file
    /// names used to persist them.
    /// </summary>
    private class CDownloadData
    {
        /// <summary>
        /// Filled by SetResourceList; stays null until a list request delivers data.
        /// </summary>
        public CDownloadManager.CResourceList m_DownloadResourceList;//ダウンロードしたListを保存
        /// <summary>
        /// Null until LoadResourceList has run; LatestResourceList later points it at the same
        /// object as the downloaded list.
        /// </summary>
        public CDownloadManager.CResourceList m_LocalResourceList; //ローカルにあるListを保存

        /// <summary>
        /// New and update hold positions in the downloaded list, while delete holds positions in
        /// the local list; CheckResource rebuilds all three each time it runs.
        /// </summary>
        public List<int> m_NewResourceIndex = new List<int>();            // 新規データ保存
        public List<int> m_UpdateResourceIndex = new List<int>();         // 更新データ保存
        public List<int> m_DeleteResourceIndex = new List<int>();         // 削除データ保存
        /// <summary>
        /// All chunks recorded or loaded so far, each holding up to kTEMP_RESOURCELIST_SAVECOUNT
        /// entries.
        /// </summary>
        public List<CTempResourceListData> m_TempAddResourceList = new List<CTempResourceListData>();        // テンポラリ追加リソースリスト
        public List<CTempResourceListData> m_TempUpdateResourceList = new List<CTempResourceListData>();     // テンポラリ更新リソースリスト
        public List<CTempResourceListData> m_TempDeleteResourceList = new List<CTempResourceListData>();     // テンポラリ削除リソースリスト
        /// <summary>
        /// Only the chunks changed since the last flush; CheckTempResourceListSave writes these
        /// lists and not the full ones.
        /// </summary>
        public List<CTempResourceListData> m_TempAddResourceListWork = new List<CTempResourceListData>();     // テンポラリ追加リソースリストワーク
        public List<CTempResourceListData> m_TempUpdateResourceListWork = new List<CTempResourceListData>();  // テンポラリ更新リソースリストワーク
        public List<CTempResourceListData> m_TempDeleteResourceListWork = new List<CTempResourceListData>();  // テンポラリ削除リソースリストワーク


        /// <summary>
        /// Both modes get persistentDataPath plus "/", so the lists are told apart only by the file
        /// names below.
        /// </summary>
        public string m_ResourceListSavePath;                           // リソースリスト保存パス
        public string m_ResourceListFileName;                           // リソースリストファイル名
        public string m_ResourceListZipFileName;                        // リソースリストZIPファイル名
        /// <summary>
        /// Prefixes: each chunk is saved as prefix + chunk index + ".enc", and loading and deletion
        /// match prefix + "*".
        /// </summary>
        public string m_TempAddResourceListFileName;                    // テンポラリ追加リソースリストファイル名
        public string m_TempUpdateResourceListFileName;                 // テンポラリ更新リソースリストファイル名
        public string m_TempDeleteResourceListFileName;                 // テンポラリ削除リソースリストファイル名
    }
    #endregion

    #region CDownloadManager定数
    /// <summary>
    /// GetResourceType tests for these three substrings, and FormattingFilePath removes them from
    /// save paths.
    /// </summary>
    private const string kSOUND_IDENTIFICATION = "sound/";            // サウンドファイル識別文字列
    private const string kVOICE_IDENTIFICATION = "voice/";            // ボイスファイル識別文字列
    private const string kHTML_IDENTIFICATION = "html/";              // htmlファイル識別文字列
	/// <summary>
	/// The platform segments are only removed from paths and play no part in the type checks.
	/// </summary>
	private const string kANDROID_IDENTIFICATION = "android/";		// androidファイル識別文字列
	private const string kIOS_IDENTIFICATION = "ios/";				// iosファイル識別文字列
    /// <summary>
    /// Appended to the external file directory in InitializePath; the voice folder sits inside the
    /// sound folder.
    /// </summary>
    private const string kSOUND_SAVE_DIR = "Sound/External/";         // サウンド保存ディレクトリ名
    private const string kVOICE_SAVE_DIR = "Sound/External/Voice/";    // ボイス保存ディレクトリ名
    private const string kHTML_SAVE_DIR = "Html/";                    // html保存ディレクトリ名

    /// <summary>
    /// CommonSaveLocalResourceList keeps appending to the last chunk while it holds fewer than 500
    /// entries, then starts a new chunk.
    /// </summary>
    private const int kTEMP_RESOURCELIST_SAVECOUNT = 500;             // テンポラリリソースリストの最低限保存数
    /// <summary>
    /// Flush threshold in bytes of accumulated fl_size; for example, with 3,000,000-byte files the
    /// 34th recorded file reaches 102,000,000 and triggers a write, while 33 files (99,000,000) do
    /// not.
    /// </summary>
    private const int kLOCALLIST_SAVE_BYTE_SIZE = 100000000;          // リソースリストサイズ

    #endregion

    #region 変数
    private string m_ResourceSavePath;                          // リソース保存パス
    private string m_SoundSavePath;                             // サウンド保存パス
    private string m_VoiceSavePath;                             // ボイス保存パス
    private string m_HtmlSavePath;                              // Html保存パス

    /// <summary>
    /// Indexed by (int)eDownload_Mode; entries are created by Initialize.
    /// </summary>
    private CDownloadManager.CDownloadData[] m_DownloadData;

    private delegate void EndCallback();                        // 終了時のデリゲート

    private CGetResourceListRequest m_GetResourceListReq;       // リソースリスト取得リクエスト
    private CGetVoiceListRequest m_GetVoiceListReq;             // 音声リスト取得リクエスト
    private CGetFileRequest m_GetFileReq;                       // リソース取得リクエスト

    /// <summary>
    /// Set when a list or file download starts and cleared only by CompleteUpdateResource; IsEnd
    /// reads it.
    /// </summary>
    private bool m_IsConnecting;

    private enum eDownload_State
    {
        eDS_NONE,       // 何もなし
        eDS_NEW,        // 新規データダウンロード
        eDS_UPDATE,     // 更新データダウンロード
        eDS_DELETE,     // 削除データダウンロード

        eDS_MAX,
    }
    /// <summary>
    /// Tells the progress getters which phase is running; eDS_NONE and eDS_DELETE both make them
    /// count every queued file as done.
    /// </summary>
    private eDownload_State m_downloadState;                    // ダウンロード状態

    /// <summary>
    /// Position within the current phase's index list, which is also the number of files that phase
    /// has finished.
    /// </summary>
    private int m_downloadIndex;
    /// <summary>
    /// 1-based part number of the current file, sent as m_partnum; it is reset to 1 for each file.
    /// </summary>
    private int m_downloadPartsNum;
    /// <summary>
    /// Parts received for the current file, joined in arrival order by SetResource and counted by
    /// GetDownloadedSize.
    /// </summary>
    private List<byte[]> m_divideDownloadData = new List<byte[]>();
    /// <summary>
    /// Stays false while more parts are expected; SetResource sets it after the last part is saved
    /// or on failure, and EnumDownloadResource requests the next part while it is false.
    /// </summary>
    private bool m_isPartsDownloadEnd;

    /// <summary>
    /// Chosen by the public entry points and by DeleteResourceList; every private method reads it
    /// through GetDownloadData.
    /// </summary>
    private eDownload_Mode m_downloadMode;
    /// <summary>
    /// Both flags are written by SetError from outside and read by the waiting coroutines once a
    /// request ends; RequestManager clears them before each request.
    /// </summary>
    private bool m_isError;                                     // エラー発生フラグ
    private bool m_isRetry;                                     // エラー時リトライするかフラグ
    /// <summary>
    /// The four busy flags are combined by IsEndAllFileIO; download coroutines wait for all of them
    /// to be false.
    /// </summary>
    private bool m_isSavingResourceList;                        // リソースリスト保存中か
    private bool m_isLoadingResourceList;                       // リソースリスト読み込み中か
    private bool m_isDeletingResourceList;                      // リソースリスト削除中か
    private bool m_isSetResource;                               // リソースデータ保存中か

    /// <summary>
    /// Its Encrypt and Decrypt convert list JSON to and from the bytes stored on disk.
    /// </summary>
    private CComposite m_Composite = new CComposite();
    /// <summary>
    /// Running total of fl_size since the last temporary flush; zero tells the record methods to
    /// clear their work lists first.
    /// </summary>
    private int m_LocalListSaveByteSize;                        // リソースリストの保存サイズ
    /// <summary>
    /// Set by Cancel or by a failed save; it breaks the wait in EnumDownloadResource and stops the
    /// per-file callback chain.
    /// </summary>
    private bool m_isCancel;                                    // ダウンロードを中止するか

    private eFile_Error_Type m_eFileErrorType = eFile_Error_Type.eError_None;
    /// <summary>
    /// Chooses the save directory; in normal mode, entries classed as eVoice are left out of every
    /// difference list.
    /// </summary>
    private enum eResourceType
    {
        eNormal,
        eSound,
        eVoice,
        eHtml,

        eMax,
    }
    #endregion

    #region MonoBehaviourオーバーライド
    /// <summary>
    /// 初期化
    /// </summary>
    public override void OnInitialize()
    {
        // Initialize runs first because CreateDirectory dereferences the per-mode entries and the
        // paths that Initialize creates and sets.
        Initialize();
        CreateDirectory();
    }

    /// <summary>
    /// 全てのリソースリストを削除
    /// </summary>
    public void DeleteAllResourceList()
    {
        // The directory and prefixes are read now from the current m_downloadMode, before the
        // calls below change it, so only that mode's temporary files are removed, later and
        // asynchronously.
        DeleteTempResourceList();                           // テンポラリリソースリストを削除
        DeleteResourceList(eDownload_Mode.eDM_NORMAL);      // 通常リソースリストを削除
        // DeleteResourceList sets m_downloadMode, so the mode is left at eDM_VOICE after this
        // call.
        DeleteResourceList(eDownload_Mode.eDM_VOICE);       // 音声リソースリストを削除
    }
    #endregion

    #region パブリックメソッド
    /// <summary>
    /// リソースリスト取得
    /// </summary>
    private void DownloadResourceList(eDownload_Mode a_mode, EndCallback a_callback)
    {
        // The mode must be set first because GetDownloadData and GetRequestClass both read it.
        m_downloadMode = a_mode;

        CDownloadData dlData = GetDownloadData((int)a_mode);
        if (dlData.m_LocalResourceList == null)
        {
            // Loading runs in a coroutine and is not finished when this returns; the wait loop
            // below also checks the loading flag through IsEndAllFileIO.
            LoadResourceList();
        }
        m_IsConnecting = true;
        // RequestManager clears the error, retry and cancel flags, then sends the request with 2
        // retries.
        RequestManager(GetRequestClass());

        StartCoroutine(EnumDownloadResourceList(a_callback));
    }

    /// <summary>
    /// リソースリスト取得動作中のコルーチン
    /// </summary>
    private IEnumerator EnumDownloadResourceList(EndCallback a_callback)
    {
        // Polls each frame until the request has ended and no list load, save, deletion or
        // resource save is running.
        while (!GetRequestClass().IsRequestEnd() || !IsEndAllFileIO())
        {
            yield return 0;
        }

        if (m_isError == true)
        {
            // Waits for the network error handling to finish, so that m_isRetry holds its final
            // value.
            while (!CMonoSingleton<CNetworkErrorManager>.Instance.IsEnd())
            {
                yield return 0;
            }

            // On retry the same request is sent again and a new coroutine carries the callback on;
            // without a retry the callback is never called, and CompleteUpdateResource is not
            // reached through this path.
            if (m_isRetry == true)
            {
                RequestManager(GetRequestClass());
                StartCoroutine(EnumDownloadResourceList(a_callback));
            }
            yield break;
        }

        if (a_callback != null)
        {
            a_callback();
        }
    }

    /// <summary>
    /// リソースリスト取得
    /// </summary>
    public void DownloadResourceList(eDownload_Mode a_mode)
    {
        // Initialize resets the flags, error type and paths but keeps any lists already loaded for
        // each mode.
        Initialize();
        DownloadResourceList(a_mode, () =>
                                    {
                                        // Only the list is fetched; CompleteUpdateResource clears
                                        // the connection and progress state afterwards.
                                        CompleteUpdateResource();
                                    });
    }

    /// <summary>
    /// リソースリスト取得をしチェック
    /// </summary>
    public void DownloadResourceListAndCheckResource(eDownload_Mode a_mode)
    {
        Initialize();
        DownloadResourceList(a_mode, () =>
                                    {
                                        // Fills the new, update and delete index lists so that the
                                        // progress getters can report counts and sizes without
                                        // downloading anything.
                                        CheckResource();
                                        CompleteUpdateResource();
                                    });
    }

    /// <summary>
    /// リソースリスト取得をしダウンロード
    /// </summary>
    public void DownloadResourceListAndResource(eDownload_Mode a_mode)
    {
        Initialize();
        DownloadResourceList(a_mode, () =>
                                     {
                                         // Files are downloaded only when the server list version
                                         // is higher than the local one; an equal or lower version
                                         // just completes.
                                         if (NeedUpdateResource() == true)
                                         {
                                             DownloadResource(a_mode);
                                         }
                                         else
                                         {
                                             CompleteUpdateResource();
                                         }
                                     });
    }

    /// <summary>
    /// リソースダウンロード
    /// </summary>
    public void DownloadResource(eDownload_Mode a_mode)
    {
        m_downloadMode = a_mode;

        CDownloadData dlData = GetDownloadData((int)a_mode);
        // Both lists must already be present, which means one of the DownloadResourceList calls
        // has finished.
        if (dlData.m_LocalResourceList == null ||
            dlData.m_DownloadResourceList == null)
        {
            Debug.Log("CDownloadManager:DownloadResource:ResourceList is not downloaded");
            return;
        }
              
        m_IsConnecting = true;

        CheckResource();            // まず、リソースリストの未ダウンロード判定
        DeleteOldResource();        // 次に旧ファイルの削除
        // DeleteOldResource runs synchronously, while DownloadNewResource only sends the first
        // request and chains the rest through coroutine callbacks, so this method returns before
        // the files are downloaded.
        DownloadNewResource();      // 最後に更新と追加       
    }

    /// <summary>
    /// リソースダウンロード
    /// </summary>
    public void DownloadResource(eDownload_Mode a_mode, List<string> a_fileList)
    {
        // Null or empty input returns without changing m_downloadMode.
        if (a_fileList == null)
        {
            return;
        }

        if (a_fileList.Count == 0)
        {
            return;
        }

        m_downloadMode = a_mode;

        CDownloadData dlData = GetDownloadData((int)a_mode);
        CResourceList resource_list = dlData.m_LocalResourceList;

        // With no local list loaded nothing happens; DownloadResource also needs the downloaded
        // list, or it logs and returns.
        if (resource_list != null)
        {
            // バージョンチェックを行わずにダウンロードするため、ローカルのリソースのバージョンを0にする
            for (int i = 0; i < a_fileList.Count; ++i)
            {
                // Names are compared without directory and without any extension (for example
                // "img/chara.png.zip" becomes "chara"), and only the first matching local entry is
                // reset for each requested name.
                for (int j = 0; j < resource_list.file.Length; ++j)
                {
                    string resource_filename = GetFileNameWithoutExtension(resource_list.file[j].fl_name);
                    string input_filename = GetFileNameWithoutExtension(a_fileList[i]);

                    // ファイル名が一致した
                    if (resource_filename.Equals(input_filename))
                    {
                        // With ver 0, CheckResource puts the entry in the update list whenever the
                        // server ver is above 0.
                        resource_list.file[j].ver = 0;
                        break;
                    }
                }
            }

            // 先ほどのDownloadResourceにそのまま丸投げ
            DownloadResource(a_mode);     
        }
    }

    /// <summary>
    /// リソースインデックスを消去
    /// </summary>
    private void ClearResourceIndex()
    {
        // Clears the lists of the current mode only.
        CDownloadData dlData = GetDownloadData((int)m_downloadMode);
        dlData.m_NewResourceIndex.Clear();
        dlData.m_UpdateResourceIndex.Clear();
        dlData.m_DeleteResourceIndex.Clear();
    }

    /// <summary>
    /// リソースアップデートが必要か
    /// </summary>
    public bool NeedUpdateResource()
    {
        CDownloadData dlData = GetDownloadData((int)m_downloadMode);
        // Returns false when either list is missing, so a caller cannot tell a missing list from
        // an up-to-date one.
        if ((dlData.m_LocalResourceList != null &&
            dlData.m_DownloadResourceList != null) &&
            dlData.m_LocalResourceList.version < dlData.m_DownloadResourceList.version)  // リソースバージョンが異なるか
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// ダウンロードしたリソースバージョンを取得する
    /// </summary>
    public int GetDownloadResourceVersion()
    {
        // Returns -1 when no downloaded list exists for the current mode.
        int res_version = -1;
        CDownloadData dlData = GetDownloadData((int)m_downloadMode);
        if (dlData.m_DownloadResourceList != null)
        {
            res_version = dlData.m_DownloadResourceList.version;
        }
        return res_version;
    }

    /// <summary>
    /// ローカルのリソースバージョンを取得する
    /// </summary>
    public int GetLocalResourceVersion()
    {
        int res_version = -1;
        CDownloadData dlData = GetDownloadData((int)m_downloadMode);
        if (dlData.m_LocalResourceList != null)
        {
            res_version = dlData.m_LocalResourceList.version;
        }
        else
        {
            Debug.Log("CDownloadManager::GetLocalResourceVersion::Local Resource List Not Loaded.");
        }

        return res_version;
    }
    #endregion

    #region ローカルメソッド
    /// <summary>
    /// 初期化
    /// </summary>
    private void Initialize()
    {
        // The array and the per-mode entries are created only once, so repeated Initialize calls
        // keep the lists loaded earlier.
        if (m_DownloadData == null)
        {
            m_DownloadData = new CDownloadData[(int)eDownload_Mode.eDM_MAX];
        }

        if (m_GetResourceListReq == null)
        {
            m_GetResourceListReq = new CGetResourceListRequest();
        }

        if (m_GetVoiceListReq == null)
        {
            m_GetVoiceListReq = new CGetVoiceListRequest();
        }

        if (m_GetFileReq == null)
        {
            m_GetFileReq = new CGetFileRequest();
        }

        for (int i = 0; i < (int)eDownload_Mode.eDM_MAX; ++i)
        {
            if (m_DownloadData[i] == null)
            {
                m_DownloadData[i] = new CDownloadData();
            }
        }

        m_isError = false;
        m_isRetry = false;
        m_isSavingResourceList = false;
        m_isLoadingResourceList = false;
        m_isDeletingResourceList = false;
        m_isSetResource = false;
        // Restarts the flush byte count, so the next record clears the work lists.
        m_LocalListSaveByteSize = 0;
        m_isCancel = false;
        m_eFileErrorType = eFile_Error_Type.eError_None;

        // Runs after the per-mode entries exist, because it writes paths and file names into them.
        InitializePath();
    }

    /// <summary>
    /// 開放
    /// </summary>
    public void Release()
    {
        // After Release, GetDownloadData builds a fresh array whose entries are null, so
        // Initialize must run before any further use.
        if (m_DownloadData != null)
        {
            for (int i = 0; i < (int)eDownload_Mode.eDM_MAX; ++i)
            {
                m_DownloadData[i] = null;
            }
            m_DownloadData = null;
        }
        
        if (m_GetResourceListReq != null)
        {
            m_GetResourceListReq = null;
        }
        if (m_GetVoiceListReq != null)
        {
            m_GetVoiceListReq = null;
        }
        if (m_GetFileReq != null)
        {
            m_GetFileReq = null;
        }
    }

    /// <summary>
    /// パス初期化
    /// </summary>
    private void InitializePath()
    {
        // All four paths come from the same external base; the sound, voice and html folders are
        // subfolders of it.
        m_ResourceSavePath		= CResourceManager.GetResourceFullPath(CResourceManager.kEXTERNALFILE_DIR);
        m_SoundSavePath 		= CResourceManager.GetResourceFullPath(CResourceManager.kEXTERNALFILE_DIR) + kSOUND_SAVE_DIR;
		m_VoiceSavePath 		= CResourceManager.GetResourceFullPath(CResourceManager.kEXTERNALFILE_DIR) + kVOICE_SAVE_DIR;
		m_HtmlSavePath 			= CResourceManager.GetResourceFullPath(CResourceManager.kEXTERNALFILE_DIR) + kHTML_SAVE_DIR;

        if (m_DownloadData == null)
        {
            return;
        }

        // 通常データ
        if (m_DownloadData[(int)eDownload_Mode.eDM_NORMAL] != null)
        {
            m_DownloadData[(int)eDownload_Mode.eDM_NORMAL].m_ResourceListSavePath = Application.persistentDataPath + "/";
            // The fixed names keep the normal and voice lists apart inside the shared
            // persistentDataPath directory.
            m_DownloadData[(int)eDownload_Mode.eDM_NORMAL].m_ResourceListFileName = "ydpw5kn7nfrskphad833m2d49tzb_axi.enc";
            m_DownloadData[(int)eDownload_Mode.eDM_NORMAL].m_ResourceListZipFileName = "h3ky7twi2mh_n8wdcisrdt3jbwzynw6k.zip";
            m_DownloadData[(int)eDownload_Mode.eDM_NORMAL].m_TempAddResourceListFileName = "2u8323nyki_b4xj546hf_bnhkke9cr5z";
            m_DownloadData[(int)eDownload_Mode.eDM_NORMAL].m_TempUpdateResourceListFileName = "tm_7im4x2j62dkdpduh8cmumchaewese";
            m_DownloadData[(int)eDownload_Mode.eDM_NORMAL].m_TempDeleteResourceListFileName = "gdwp3ik5g2racpu_ys8k3macbd2ukbnt";
        }

        // 音声データ
        if (m_DownloadData[(int)eDownload_Mode.eDM_VOICE] != null)
        {
            m_DownloadData[(int)eDownload_Mode.eDM_VOICE].m_ResourceListSavePath = Application.persistentDataPath + "/";
            m_DownloadData[(int)eDownload_Mode.eDM_VOICE].m_ResourceListFileName = "7_3sk8nhcbes6w22tede95z895u76x_f.enc";
            m_DownloadData[(int)eDownload_Mode.eDM_VOICE].m_ResourceListZipFileName = "d_tyg6ank4476xmj4mu7zjgyn3dnun4h.zip";
            m_DownloadData[(int)eDownload_Mode.eDM_VOICE].m_TempAddResourceListFileName = "u5zc5nzanx82zsxd8966ksjgnwdh9kce";
            m_DownloadData[(int)eDownload_Mode.eDM_VOICE].m_TempUpdateResourceListFileName = "hfa8x6f8zbmys3xpantczb3fgjx29xnd";
            m_DownloadData[(int)eDownload_Mode.eDM_VOICE].m_TempDeleteResourceListFileName = "hjcct7z_g2i945auci76if79y9ienabc";
        }
    }

    /// <summary>
    /// ディレクトリ作成
    /// </summary>
    private void CreateDirectory()
    {
        // Relies on Initialize having filled both mode entries and set the paths.
        if (!Directory.Exists(m_DownloadData[(int)eDownload_Mode.eDM_NORMAL].m_ResourceListSavePath))
        {
            Directory.CreateDirectory(m_DownloadData[(int)eDownload_Mode.eDM_NORMAL].m_ResourceListSavePath);
        }

        if (!Directory.Exists(m_ResourceSavePath))
        {
            Directory.CreateDirectory(m_ResourceSavePath);
        }
        
        if (!Directory.Exists(m_DownloadData[(int)eDownload_Mode.eDM_VOICE].m_ResourceListSavePath))
        {
            Directory.CreateDirectory(m_DownloadData[(int)eDownload_Mode.eDM_VOICE].m_ResourceListSavePath);
        }
        
        if (!Directory.Exists(m_VoiceSavePath))
        {
            Directory.CreateDirectory(m_VoiceSavePath);
        }

        if (!Directory.Exists(m_HtmlSavePath))
        {
            Directory.CreateDirectory(m_HtmlSavePath);
        }
    }

    /// <summary>
    /// リクエストクラス取得
    /// </summary>
    private CRequestBase GetRequestClass()
    {
        // Returns null for any mode other than eDM_NORMAL and eDM_VOICE.
        CRequestBase res = null;

        switch(m_downloadMode)
        {
            case eDownload_Mode.eDM_NORMAL: res = m_GetResourceListReq; break;
            case eDownload_Mode.eDM_VOICE:  res = m_GetVoiceListReq; break;
        }

        return res;
    }

    /// <summary>
    /// 共通のリクエスト処理
    /// </summary>
    private void RequestManager(CRequestBase a_request, int iRetryCnt = -1)
    {
        // Clearing m_isCancel here means a cancel set before a new request is dropped when that
        // request is sent.
        m_isError = false;
        m_isRetry = false;
        m_isCancel = false;

        if (iRetryCnt != -1)
        {
            // Only -1 selects the default of 2 retries; the file requests pass 10.
            CMonoSingleton<CNetworkManager>.Instance.Request(a_request, iRetryCnt);
        }
        else
        {
            CMonoSingleton<CNetworkManager>.Instance.Request(a_request, 2);
        }
    }

    /// <summary>
    /// 保存場所を返す
    /// </summary>
    private string GetResourceSavePath(eResourceType a_resourceType)
    {
        // Voice mode always uses the voice folder, whatever the type; normal mode uses the html or
        // sound folder, or the base folder for eNormal and eVoice; other modes return an empty
        // string.
        string res = string.Empty;

        switch(m_downloadMode)
        {
            case eDownload_Mode.eDM_NORMAL:
                if (a_resourceType == eResourceType.eHtml)
                {
                    res = CheckPath(m_HtmlSavePath);
                }
                else if (a_resourceType == eResourceType.eSound)
                {
                    res = CheckPath(m_SoundSavePath);
                }
                else
                {
                    res = CheckPath(m_ResourceSavePath); 
                }
                break;
            case eDownload_Mode.eDM_VOICE: res = CheckPath(m_VoiceSavePath); break;
        }

        return res;
    }

    /// <summary>
    /// リソースデータをダウンロードしたリストに書き換える
    /// </summary>
    private void LatestResourceList()
    {
        // Makes the downloaded list the local one (same object), writes it as the full encrypted
        // list, then removes the temporary chunk files that are no longer needed.
        CDownloadData dlData = GetDownloadData((int)m_downloadMode);
        dlData.m_LocalResourceList = dlData.m_DownloadResourceList;
        SaveResourceList(GetResourceListFilePath(), dlData.m_DownloadResourceList);
        DeleteTempResourceList();
    }

    /// <summary>
    /// 更新完了
    /// </summary>
    private void CompleteUpdateResource()
    {
        // Clears connection and progress state, so the progress getters fall into their default
        // branch and IsEnd can report done once file I/O is idle.
        m_IsConnecting = false;
        m_downloadState = eDownload_State.eDS_NONE;
        m_downloadIndex = 0;
        m_downloadPartsNum = 0;
        m_isPartsDownloadEnd = false;
    }
    #endregion

    #region リソースダウンロード関連
    /// <summary>
    /// リソースリスト判定処理
    /// </summary>
    private void CheckResource()
    {
        CDownloadData dlData = GetDownloadData((int)m_downloadMode);
        if (dlData.m_LocalResourceList == null ||
            dlData.m_DownloadResourceList == null)
        {
            // Without both lists the previous index lists are left untouched.
            return;
        }

        // 各リソースインデックスクリア
        ClearResourceIndex();

        // Merge walk over two lists sorted by fl_ininame; for example, local [a,b,d] and download
        // [b,c,d] give delete local 0 (a), check b's versions, add download 1 (c) as new, then
        // check d's versions.
        int local_idx = 0;     // ローカル用インデックス
        int download_idx = 0;  // ダウンロード設置場所用インデックス

        while (local_idx < dlData.m_LocalResourceList.file.Length && download_idx < dlData.m_DownloadResourceList.file.Length)
        {
            CResourceData local_data = dlData.m_LocalResourceList.file[local_idx];
            CResourceData download_data = dlData.m_DownloadResourceList.file[download_idx];

            // Uses the same string CompareTo as the Array.Sort calls, so the walk direction agrees
            // with how both arrays were ordered.
            int fl_ininame_result = local_data.fl_ininame.CompareTo(download_data.fl_ininame);

            // 音声ファイルはローカルで取得する機構があるため削除、新規追加されないようする
            bool ignoreNewDL = m_downloadMode == eDownload_Mode.eDM_NORMAL && (GetResourceType(download_data.fl_ininame) == eResourceType.eVoice);
            bool ignoreOldDL = m_downloadMode == eDownload_Mode.eDM_NORMAL && (GetResourceType(local_data.fl_ininame) == eResourceType.eVoice);


            // 新規リソースであるかチェック
            if (fl_ininame_result > 0)
            {
                if (!ignoreNewDL)
                {
                    dlData.m_NewResourceIndex.Add(download_idx);                // 新規リストへデータを保存
                }

                download_idx++;                                             // ダウンロードデータ用のインデックスをインクリメント
            }
            else
            {
                // ファイル名が同一であるか(つまり同じリソースであるか)
                if (fl_ininame_result == 0)
                {
                    
                    // リソースのバージョンを調べる
                    if (!ignoreNewDL)
                    {
						// Only a strictly higher server version queues an update; an equal or
						// newer local version is left alone.
						if (local_data.ver < download_data.ver)
                        {
                            dlData.m_UpdateResourceIndex.Add(download_idx);     // 更新リストへデータを保存
                        }
                    }

                    local_idx++;                                            // ローカルデータ用のインデックスをインクリメント
                    download_idx++;                                         // ダウンロードデータ用のインデックスをインクリメント
                }
                else
                {
                    // 旧リソースであるかチェック
                    if (!ignoreOldDL)
                    {
                        dlData.m_DeleteResourceIndex.Add(local_idx);            // 削除リストへデータを保存
                    }

                    local_idx++;                                            // ローカルデータ用のインデックスをインクリメント
                }
            }
        }

        // Local entries left over after the download list is used up are absent from the server
        // list and become deletions.
        for (; local_idx < dlData.m_LocalResourceList.file.Length; ++local_idx)
        {
            CResourceData local_data = dlData.m_LocalResourceList.file[local_idx];
            bool ignoreOldDL = m_downloadMode == eDownload_Mode.eDM_NORMAL && (GetResourceType(local_data.fl_ininame) == eResourceType.eVoice);
            if (!ignoreOldDL)
            {
                dlData.m_DeleteResourceIndex.Add(local_idx);
            }
        }

        // Download entries left over are new; with an empty local list every entry ends up here.
        for (; download_idx < dlData.m_DownloadResourceList.file.Length; ++download_idx)
        {
            CResourceData download_data = dlData.m_DownloadResourceList.file[download_idx];
            bool ignoreNewDL = m_downloadMode == eDownload_Mode.eDM_NORMAL && (GetResourceType(download_data.fl_ininame) == eResourceType.eVoice);
            if (!ignoreNewDL)
            {
                dlData.m_NewResourceIndex.Add(download_idx);                // 新規リストへデータを保存
            }
        }
    }

    /// <summary>
    /// 新規ファイルのダウンロード
    /// </summary>
    private void DownloadNewResource()
    {
        // The state is set even when there is nothing new, so the progress getters treat the new
        // phase as passed.
        m_downloadState = eDownload_State.eDS_NEW;

        CDownloadData dlData = GetDownloadData((int)m_downloadMode);
        if (dlData.m_NewResourceIndex.Count == 0)
        {
            DownloadUpdateResource();
        }
        else
        {
            // Resets the per-file part state before the first file of the phase.
            m_downloadIndex = 0;
            m_downloadPartsNum = 1;
            m_isPartsDownloadEnd = false;
            m_divideDownloadData.Clear();
            DownloadNewResourceSub();
        }
    }

    /// <summary>
    /// 新規ファイルのダウンロード
    /// </summary>
    private void DownloadNewResourceSub()
    {
        CDownloadData dlData = GetDownloadData((int)m_downloadMode);
        int index = dlData.m_NewResourceIndex[m_downloadIndex];
        CResourceData resData = dlData.m_DownloadResourceList.file[index];
        // m_index carries the file's position in the sorted download list, which is the position
        // SetResource uses to look up its hash and paths.
        m_GetFileReq.m_index = index;
        m_GetFileReq.m_fileName = resData.dl_name;
        m_GetFileReq.m_version = resData.ver;
        m_GetFileReq.m_partnum = m_downloadPartsNum;
        
        Debug.LogWarning("DownloadNewResource:filename:" + m_GetFileReq.m_fileName);
        Debug.LogWarning("DownloadNewResource:version:" + m_GetFileReq.m_version);
        Debug.LogWarning("DownloadNewResource:partsnum:" + m_GetFileReq.m_partnum);
        // File requests use 10 retries, unlike the 2 used for the list request.
        RequestManager(m_GetFileReq, 10);

        // The callback runs once all parts of this file are saved, and it moves the chain to the
        // next file.
        StartCoroutine(EnumDownloadResource(() =>
                    {
                        // A cancel ends the whole chain without replacing the local list; files
                        // already recorded stay in the temporary lists.
                        if (m_isCancel == true)
                        {
                            CompleteUpdateResource();
                            return;
                        }

                        // Recording the finished file lets a later LoadResourceList merge it back
                        // in if the run stops before LatestResourceList.
                        AddSaveLocalResourceList(resData);

                        ++m_downloadIndex;
                        m_downloadPartsNum = 1;
                        m_divideDownloadData.Clear();
                        m_isPartsDownloadEnd = false;
                        // After the last new file the chain moves on to the update phase.
                        if (m_downloadIndex < dlData.m_NewResourceIndex.Count)
                        {
                            DownloadNewResourceSub();
                        }
                        else
                        {
                            DownloadUpdateResource();
                        }
                    })
        );
    }

    /// <summary>
    /// 更新ファイルのダウンロード
    /// </summary>
    private void DownloadUpdateResource()
    {
        m_downloadState = eDownload_State.eDS_UPDATE;

        CDownloadData dlData = GetDownloadData((int)m_downloadMode);
        if (dlData.m_UpdateResourceIndex.Count == 0)
        {
            // With nothing to update, the list is swapped right away, even after new files were
            // just downloaded.
            LatestResourceList();
            CompleteUpdateResource();
        }
        else
        {
            m_downloadIndex = 0;
            m_downloadPartsNum = 1;
            m_isPartsDownloadEnd = false;
            m_divideDownloadData.Clear();
            DownloadUpdateResourceSub();
        }
    }

    /// <summary>
    /// 更新ファイルのダウンロード
    /// </summary>
    private void DownloadUpdateResourceSub()
    {
        CDownloadData dlData = GetDownloadData((int)m_downloadMode);
        int index = dlData.m_UpdateResourceIndex[m_downloadIndex];
        CResourceData resData = dlData.m_DownloadResourceList.file[index];
        m_GetFileReq.m_index = index;
        m_GetFileReq.m_fileName = resData.dl_name;
        m_GetFileReq.m_version = resData.ver;
        m_GetFileReq.m_partnum = m_downloadPartsNum;

        Debug.LogWarning("DownloadUpdateResource:filename:" + m_GetFileReq.m_fileName);
        Debug.LogWarning("DownloadUpdateResource:version:" + m_GetFileReq.m_version);
        Debug.LogWarning("DownloadUpdateResource:partnum:" + m_GetFileReq.m_partnum);
        RequestManager(m_GetFileReq, 10);

        StartCoroutine(EnumDownloadResource(() =>
                    {
                        if (m_isCancel == true)
                        {
                            CompleteUpdateResource();
                            return;
                        }

                        // Recorded in the temporary update list, which the merge applies only to
                        // entries already present.
                        UpdateSaveLocalResourceList(resData);

                        ++m_downloadIndex;
                        m_downloadPartsNum = 1;
                        m_divideDownloadData.Clear();
                        m_isPartsDownloadEnd = false;

                        if (m_downloadIndex < dlData.m_UpdateResourceIndex.Count)
                        {
                            DownloadUpdateResourceSub();
                        }
                        else
                        {
                            // Only after the last update is the downloaded list saved as the local
                            // list.
                            LatestResourceList();
                            CompleteUpdateResource();
                        }
                    })
        );
    }

    /// <summary>
    /// リソースダウンロード動作中のコルーチン
    /// </summary>
    private IEnumerator EnumDownloadResource(EndCallback a_callback)
    {
        // Waits for the request to end and for the SetResource save to finish; on cancel it also
        // asks the network manager to cancel the request before leaving the loop.
        while (!m_GetFileReq.IsRequestEnd() || !IsEndAllFileIO())
        {
            if (m_isCancel == true)
            {
                CMonoSingleton<CNetworkManager>.Instance.RequestCancel(m_GetFileReq);
                break;
            }
            yield return 0;
        }

        if (m_isError == true)
        {
            while (!CMonoSingleton<CNetworkErrorManager>.Instance.IsEnd())
            {
                yield return 0;
            }

            if (m_isRetry == true)
            {
                // A retry sends the same part number again, since m_partnum is unchanged.
                RequestManager(m_GetFileReq, 10);
                StartCoroutine(EnumDownloadResource(a_callback));
            }
            yield break;
        }

        // 分割データが残っている場合は次のパートを取得
        if (m_isPartsDownloadEnd == false && m_isCancel == false)
        {
            m_downloadPartsNum++;
            m_GetFileReq.m_partnum = m_downloadPartsNum;
            RequestManager(m_GetFileReq, 10);
            StartCoroutine(EnumDownloadResource(a_callback));
            yield break;
        }

        if (a_callback != null)
        {
            a_callback();
        }
    }

    /// <summary>
    /// 旧ファイルの削除
    /// </summary>
    private void DeleteOldResource()
    {
        m_downloadState = eDownload_State.eDS_DELETE;

        CDownloadData dlData = GetDownloadData((int)m_downloadMode);
        // Runs synchronously on the calling thread, one file at a time.
        foreach (int index in dlData.m_DeleteResourceIndex)
        {
            CResourceData resData = dlData.m_LocalResourceList.file[index];
            // The base directory comes from the entry's type under the current mode, the same way
            // SetResource chose it when the file was saved.
            string deleteBasePath = GetResourceSavePath(GetResourceType(resData.fl_ininame));
            string deleteTargetPath = deleteBasePath + FormattingFilePath(resData.fl_name);

            // GetFullPath resolves ".." segments, so a name that would land outside the base
            // directory is skipped instead of deleted.
            if (!IsPathInsideDirectory(deleteTargetPath, deleteBasePath))
            {
                Debug.LogError("DeleteOldResource:invalid path." + deleteTargetPath);
                continue;
            }

            // Only files that exist are deleted and recorded in the temporary delete list; a
            // missing file is just logged.
            if (File.Exists(deleteTargetPath))
            {
                File.Delete(deleteTargetPath);
                DeleteSaveLocalResourceList(resData);
                Debug.LogWarning("DeleteOldResource:filename:" + deleteTargetPath);
            }
            else
            {
                Debug.LogError("DeleteOldResource:file not found." + deleteTargetPath);
            }

        }
    }

    /// <summary>
    /// リソースリストを保存
    /// </summary>
    private void SaveResourceList(string a_filePath, CResourceList a_data)
    { 
        // Each save is its own coroutine; m_isSavingResourceList lets only one write proceed at a
        // time.
        this.StartCoroutineAsync(EnumSaveResourceList(a_filePath, a_data));
    }

    /// <summary>
    /// リソースリスト保存処理
    /// </summary>
    private IEnumerator EnumSaveResourceList(string a_filePath, CResourceList a_data)
    {

        // Waits for any save already in progress before claiming the flag.
        while (m_isSavingResourceList == true)
        {
            yield return null;
        }

        m_isSavingResourceList = true;

        try
        {
            // JSON is converted by m_Composite and written whole, replacing any existing file.
            string json = JsonWriter.Serialize(a_data);
            byte[] byteData = m_Composite.Encrypt(json);
            File.WriteAllBytes(a_filePath, byteData);

            // On failure the flag is cleared in the catch block as well.
            m_isSavingResourceList = false;
        }
        catch (Exception e)
        {
            m_eFileErrorType = eFile_Error_Type.eError_FailSaveResourceList;
            Debug.LogError(e);
            m_isSavingResourceList = false;
            yield break;
        }
        yield break;
    }

    /// <summary>
    /// リソースリストを削除する
    /// </summary>
    public void DeleteResourceList(eDownload_Mode a_mode)
    {
        // Changes m_downloadMode as a side effect, so later calls act on this mode.
        m_downloadMode = a_mode;
        // リストを削除
        string filePath = GetResourceListFilePath();
        // File.Delete does nothing when the file is missing, but throws if the directory does not
        // exist.
        File.Delete(filePath);
    }

    /// <summary>
    /// テンポラリリソースリストを削除する
    /// </summary>
    private void DeleteTempResourceList()
    {
        // The directory and prefixes are captured from the current mode before the coroutine
        // starts.
        string filePath = GetResourceListDirPath();
        string addListFileName = GetTempAddResourceListFileName();
        string updateListFileName = GetTempUpdateResourceListFileName();
        string deleteListFileName = GetTempDeleteResourceListFileName();

        this.StartCoroutineAsync(EnumDeleteTempResourceList(filePath, addListFileName, updateListFileName, deleteListFileName));
    }

    /// <summary>
    /// テンポラリリストの削除
    /// </summary>
    private IEnumerator EnumDeleteTempResourceList(string a_path, string a_addListName, string a_updListName, string a_delListName)
    {
        // Waits until no load, save, deletion or resource save is running before removing files.
        while (IsEndAllFileIO() == false)
        {
            yield return null;
        }

        m_isDeletingResourceList = true;

        // The prefix plus "*" matches every chunk file of that kind, in subfolders too.
        string[] fs = Directory.GetFiles(a_path, a_addListName +"*", SearchOption.AllDirectories);
        for (int i = 0; i < fs.Length; ++i)
        {
            File.Delete(fs[i]);
        }

        fs = Directory.GetFiles(a_path, a_updListName + "*", SearchOption.AllDirectories);
        for (int i = 0; i < fs.Length; ++i)
        {
            File.Delete(fs[i]);
        }

        fs = Directory.GetFiles(a_path, a_delListName + "*", SearchOption.AllDirectories);
        for (int i = 0; i < fs.Length; ++i)
        {
            File.Delete(fs[i]);
        }

        m_isDeletingResourceList = false;
    }
    #endregion

    #region ローカルリソース関連Private
    /// <summary>
    /// リソースリストをロード
    /// </summary>
    private void LoadResourceList()
    {
        // Runs asynchronously; m_isLoadingResourceList is set inside the coroutine, not here.
        this.StartCoroutineAsync(EnumLoadResourceList());
    }

    /// <summary>
    /// データ読み込み
    /// </summary>
    private IEnumerator EnumLoadResourceList()
    {
        // Waits for any load already in progress.
        while (m_isLoadingResourceList == true)
        {
            yield return null;
        }

        m_isLoadingResourceList = true;

        try
        {
            // リソースリスト読み込み
            string path = GetResourceListFilePath();
            CDownloadData dlData = GetDownloadData((int)m_downloadMode);
            if (File.Exists(path))
            {
                byte[] byteData = File.ReadAllBytes(path);
                string json = m_Composite.Decrypt(byteData);
                dlData.m_LocalResourceList = JsonReader.Deserialize<CResourceList>(json);
            }
            else
            {
                // もしリソースリストが存在しない場合は空のリソースリストを作成しておくことで全てのリソースのダウンロード判定を行うようにする
                dlData.m_LocalResourceList = new CResourceList();
                // An empty list with version 0 makes every server entry new and makes
                // NeedUpdateResource true for any positive server version.
                dlData.m_LocalResourceList.file = new CResourceData[0];
            }

            // テンポラリのリソースリスト読み込み
            LoadTempAddResourceList();
            LoadTempUpdateResourceList();
            LoadTempDeleteResourceList();

            // リソースリストへ統合
            MergeTempResourceListToLocalResourceList();
            Array.Sort(dlData.m_LocalResourceList.file, (CResourceData a, CResourceData b) =>
            {
                return a.fl_ininame.CompareTo(b.fl_ininame);
            });

            // ロード完了したらバージョン保存
            if ((int)m_downloadMode == (int)eDownload_Mode.eDM_NORMAL)
            {
                // The loaded version is published to CAppSetting for the mode just loaded.
                CMonoSingleton<CAppSetting>.Instance.ResDataVersion = dlData.m_LocalResourceList.version;
            }
            else
            {
                CMonoSingleton<CAppSetting>.Instance.ResVoiceVersion = dlData.m_LocalResourceList.version;
            }

            m_isLoadingResourceList = false;
        }
        catch (Exception e)
        {
            // A missing temporary chunk index, a failed decryption or a parse error all end up
            // here.
            m_eFileErrorType = eFile_Error_Type.eError_FailLoadResourceList;
            Debug.LogError(e);
            m_isLoadingResourceList = false;
            yield break;
        }
        yield break;
    }

    /// <summary>
    /// テンポラリ追加データ読み込み
    /// </summary>
    private void LoadTempAddResourceList()
    {
        CDownloadData dlData = GetDownloadData((int)m_downloadMode);
        LoadTempResourceListCommon(dlData.m_TempAddResourceList, GetTempAddResourceListFileName());
    }

    /// <summary>
    /// テンポラリ更新データ読み込み
    /// </summary>
    private void LoadTempUpdateResourceList()
    {
        CDownloadData dlData = GetDownloadData((int)m_downloadMode);
        LoadTempResourceListCommon(dlData.m_TempUpdateResourceList, GetTempUpdateResourceListFileName());
    }

    /// <summary>
    /// テンポラリ削除データ読み込み
    /// </summary>
    private void LoadTempDeleteResourceList()
    {
        CDownloadData dlData = GetDownloadData((int)m_downloadMode);
        LoadTempResourceListCommon(dlData.m_TempDeleteResourceList, GetTempDeleteResourceListFileName());
    }

    /// <summary>
    /// テンポラリリソースリスト読み込み共通処理
    /// </summary>
    private void LoadTempResourceListCommon(List<CTempResourceListData> a_list, string a_fileName)
    {
        string filePath = GetResourceListDirPath();
        // Matches every file whose name starts with the prefix, whatever chunk index follows it.
        string[] files = Directory.GetFiles(filePath, a_fileName + "*", SearchOption.AllDirectories);

        for (int i = 0; i < files.Length; ++i)
        {
            byte[] byteData = File.ReadAllBytes(files[i]);
            string json = m_Composite.Decrypt(byteData);

            CTempResourceListData add_data = new CTempResourceListData();

            // リストインデックス番号を取得
            Regex regex = new Regex(a_fileName+ "(?<index>[0-9]*)");
            Match mc = regex.Match(files[i]);
            add_data.m_iResourceListIndex = int.Parse(mc.Groups["index"].Value);

            // リストデータを取得
            add_data.m_ResourceList = JsonReader.Deserialize<CResourceList>(json);

            // データ追加
            a_list.Add(add_data);
        }
    }

    /// <summary>
    /// テンポラリリストとローカルリストの内容を調整
    /// </summary>
    private void MergeTempResourceListToLocalResourceList()
    {
        CDownloadData dlData = GetDownloadData((int)m_downloadMode);
        List<CResourceData> workList = new List<CResourceData>();
        workList.AddRange(dlData.m_LocalResourceList.file);

        // 追加データ反映
        foreach (CTempResourceListData addData in dlData.m_TempAddResourceList)
        {
            foreach (CResourceData resData in addData.m_ResourceList.file)
            {
                bool isAdd = false;
                for (int i = 0; i < workList.Count; ++i)
                {
                    if (workList[i].fl_ininame.CompareTo(resData.fl_ininame) == 0)
                    {
                        workList[i] = resData;
                        isAdd = true;
                        break;
                    }
                }

                if (isAdd == false)
                {
                    workList.Add(resData);
                }
            }
        }

        // 更新データ反映
        foreach (CTempResourceListData updData in dlData.m_TempUpdateResourceList)
        {
            foreach (CResourceData resData in updData.m_ResourceList.file)
            {
                for (int i = 0; i < workList.Count; ++i)
                {
                    if (workList[i].fl_ininame.CompareTo(resData.fl_ininame) == 0)
                    {
                        workList[i] = resData;
                        break;
                    }
                }
            }
        }

        // 削除データ反映
        foreach (CTempResourceListData deleteData in dlData.m_TempDeleteResourceList)
        {
            foreach (CResourceData resData in deleteData.m_ResourceList.file)
            {
                workList.Remove(resData);
            }
        }

        // 作業リストと通常リストを同期
        dlData.m_LocalResourceList.file = workList.ToArray();
    }
    #endregion


    #region ダウンロードリソース関連Private
    /// <summary>
    /// リソースリスト更新
    /// </summary>
    public void SetResourceList(byte[] a_data)
    {
        // Null data leaves the downloaded list as it was.
        if (a_data == null)
        {
            return;
        }

        // The bytes are turned into a string by CZip.DecompressionString and parsed as a
        // CResourceList.
        string json = CZip.DecompressionString(a_data);
        CDownloadData dlData = GetDownloadData((int)m_downloadMode);
        dlData.m_DownloadResourceList = JsonReader.Deserialize<CResourceList>(json);
        // Sorted the same way as the local list so that CheckResource can walk both; indices
        // stored later refer to this order.
        Array.Sort(dlData.m_DownloadResourceList.file, (CResourceData a, CResourceData b) =>
        {
            return a.fl_ininame.CompareTo(b.fl_ininame);
        });
    }

    /// <summary>
    /// ダウンロードデータ保存
    /// </summary>
    public void SetResource(byte[] a_byte, int a_index, bool a_isLastData)
    {
        // Every non-null part is kept, in arrival order; a null part on the last call still
        // triggers the save.
        if (a_byte != null)
        {
            m_divideDownloadData.Add(a_byte);
        }

        if (a_isLastData == true)
        {
            // Set before the coroutine starts, so the waiting EnumDownloadResource sees the save
            // as pending right away.
            m_isSetResource = true;
            // The coroutine joins all parts collected in m_divideDownloadData; a_byte by itself is
            // not what gets saved.
            this.StartCoroutineAsync(SetResource(a_byte, a_index));
        }
    }

    /// <summary>
    /// ダウンロードデータ保存処理
    /// </summary>
    private IEnumerator SetResource(byte[] a_byte, int a_index)
    {
        CDownloadData data = GetDownloadData((int)m_downloadMode);
        // Parts are joined in the order they were received.
        byte[] comb_data = CombinationData(m_divideDownloadData.ToArray());
        string hash_code = GetHashCode_Sha1(comb_data);
        // A mismatch cancels the download and marks the parts as done, so no further part is
        // requested and the chain stops.
        if (hash_code != data.m_DownloadResourceList.file[a_index].fl_dlhash)
        {
            m_eFileErrorType = eFile_Error_Type.eError_FailSaveResource;
            m_isCancel = true;
            m_isPartsDownloadEnd = true;
            m_isSetResource = false;
            yield break;
        }

        string dl_extension = Path.GetExtension(data.m_DownloadResourceList.file[a_index].dl_name);
        string fl_extension = Path.GetExtension(data.m_DownloadResourceList.file[a_index].fl_name);

        bool isZipDecompress = false;
        // For example, dl_name "a.zip" with fl_name "a.png" is extracted, while "a.zip" with
        // "a.zip" is written as is.
        if (dl_extension.Contains("zip") && dl_extension.CompareTo(fl_extension) != 0)
        {
            isZipDecompress = true;
        }

        string fileName = FormattingFilePath(data.m_DownloadResourceList.file[a_index].fl_name);
        eResourceType type = GetResourceType(data.m_DownloadResourceList.file[a_index].fl_ininame);
        // Html resources are always extracted, whatever their extensions.
        if (type == eResourceType.eHtml)
        {
            isZipDecompress = true;
        }

        string saveBasePath = GetResourceSavePath(type);
        string filePath = saveBasePath + fileName;
        // Rejects a save path that resolves outside its base folder, with the same cancel handling
        // as a hash mismatch.
        if (!IsPathInsideDirectory(filePath, saveBasePath))
        {
            Debug.LogError("SetResource:invalid path." + filePath);
            m_eFileErrorType = eFile_Error_Type.eError_FailSaveResource;
            m_isCancel = true;
            m_isPartsDownloadEnd = true;
            m_isSetResource = false;
            yield break;
        }

        string formatPath = Path.GetFileName(fileName);
        try
        {
            // Removes the file name to get the folder, for example ".../External/chara/a.png"
            // becomes ".../External/chara/".
            string directory = filePath.Replace(formatPath, string.Empty);
            if (!Directory.Exists(directory))
            {
                Directory.CreateDirectory(directory);
            }

            if (isZipDecompress == true)
            {
                // Zip content is extracted into the entry's folder and not written under fl_name.
                CZip.Decompression(comb_data, directory);                
            }
            else
            {
                // SaveBinary has already recorded the error type; the download is only marked
                // cancelled.
                if (!SaveBinary(comb_data, filePath))
                {
                    m_isCancel = true;
                }
            }

            // Clearing m_isSetResource lets the waiting download coroutine move on. On the
            // exception path the download is cancelled and the flag is cleared as well.
            m_isSetResource = false;
            // Marks the file complete so that EnumDownloadResource runs the per-file callback
            // instead of requesting another part.
            m_isPartsDownloadEnd = true;
        }
        catch (Exception e)
        {
            m_eFileErrorType = eFile_Error_Type.eError_FailSaveResource;
            Debug.LogError(e);
            m_isCancel = true;
            m_isPartsDownloadEnd = true;
            m_isSetResource = false;
            yield break;
        }
        yield break;
    }
    #endregion

    #region ユーティリティ関数
    /// <summary>
    /// 指定のファイルパスを保存
    /// </summary>
    private bool SaveBinary(byte[] a_data, string a_path)
    {
        try
        {
            // FileMode.Create overwrites any existing file at this path.
            FileStream fs = new FileStream(a_path, FileMode.Create, FileAccess.Write);
            BinaryWriter bw = new BinaryWriter(fs);
            bw.Write(a_data);
            bw.Close();
            fs.Close();
        }
        catch (Exception e)
        {
            m_eFileErrorType = eFile_Error_Type.eError_FailSaveBinary;
            Debug.LogError(e);
            return false;
        }

        return true;
    }

    /// <summary>
    /// パスが指定ディレクトリ内に収まっているか
    /// </summary>
    private bool IsPathInsideDirectory(string a_path, string a_baseDir)
    {
        try
        {
            // An empty base means the current directory.
            string basePath = Path.GetFullPath(string.IsNullOrEmpty(a_baseDir) ? "." : a_baseDir);
            // Adds a trailing separator so that a base ".../ext" does not accept ".../extra/x".
            char last = basePath[basePath.Length - 1];
            if (last != Path.DirectorySeparatorChar && last != Path.AltDirectorySeparatorChar)
            {
                basePath += Path.DirectorySeparatorChar;
            }
            string fullPath = Path.GetFullPath(a_path);
            // After both paths are resolved, the check is an ordinal prefix test; a path
            // containing "../" that climbs out of the base fails it, and invalid paths that throw
            // return false.
            return fullPath.StartsWith(basePath, StringComparison.Ordinal);
        }
        catch (Exception)
        {
            return false;
        }
    }

    /// <summary>
    /// パスの最後に'/'をつける
    /// </summary>
    private string CheckPath(string a_path)
    {
        string res = a_path;
        // An empty path is returned unchanged, without a slash added.
        if (a_path != string.Empty)
        {
            if (a_path[a_path.Length - 1] != '/')
            {
                res += '/';
            }
        }

        return res;
    }

    /// <summary>
    /// リソースリスト保存ディレクトリへのパスを返す
    /// </summary>
    public string GetResourceListDirPath()
    {
        CDownloadData dlData = GetDownloadData((int)m_downloadMode);
        return CheckPath(dlData.m_ResourceListSavePath);
    }

    /// <summary>
    /// リソースリスト保存ファイルへのパスを返す
    /// </summary>
    public string GetResourceListFilePath()
    {
        CDownloadData dlData = GetDownloadData((int)m_downloadMode);
        // Directory from CheckPath plus the mode's fixed list file name.
        return GetResourceListDirPath() + dlData.m_ResourceListFileName;
    }

    /// <summary>
    /// リソースリストZIP保存ファイルへのパスを返す
    /// </summary>
    public string GetResourceListZipFilePath()
    {
        CDownloadData dlData = GetDownloadData((int)m_downloadMode);
        return GetResourceListDirPath() + dlData.m_ResourceListZipFileName;
    }

    /// <summary>
    /// テンポラリ追加リストファイル名を返す
    /// </summary>
    public string GetTempAddResourceListFileName()
    {
        CDownloadData dlData = GetDownloadData((int)m_downloadMode);
        return dlData.m_TempAddResourceListFileName;
    }

    /// <summary>
    /// テンポラリ更新リストファイル名を返す
    /// </summary>
    public string GetTempUpdateResourceListFileName()
    {
        CDownloadData dlData = GetDownloadData((int)m_downloadMode);
        return dlData.m_TempUpdateResourceListFileName;
    }

    /// <summary>
    /// テンポラリ削除リストファイル名を返す
    /// </summary>
    public string GetTempDeleteResourceListFileName()
    {
        CDownloadData dlData = GetDownloadData((int)m_downloadMode);
        return dlData.m_TempDeleteResourceListFileName;
    }

    /// <summary>
    /// ファイルエラータイプ取得
    /// </summary>
    public eFile_Error_Type GetFileErrorType()
    {
        return m_eFileErrorType;
    }

    /// <summary>
    /// 全て終了処理が終了したか
    /// </summary>
    public bool IsEnd()
    {
        // Load and resource-save flags are not part of this check, only connection, list saving
        // and temporary list deletion.
        return (!m_IsConnecting && !m_isSavingResourceList && !m_isDeletingResourceList);
    }

    /// <summary>
    /// 全データ数を返す
    /// </summary>
    public int GetDownloadSumNum()
    {
        // Because GetWillDownloadNum subtracts GetDownloadedNum, this always equals the new plus
        // update counts; for example, 3 new and 2 updates give 5 in any phase.
        return GetDownloadedNum() + GetWillDownloadNum();
    }

    /// <summary>
    /// 全データサイズを返す
    /// </summary>
    public ulong GetDownloadSumSize()
    {
        // As with the count, the downloaded part cancels out, leaving the listed sizes of all new
        // and updated entries.
        return GetDownloadedSize() + GetWillDownloadSize();
    }

    /// <summary>
    /// 済みデータ数を返す
    /// </summary>
    public int GetDownloadedNum()
    {
        int res = 0;

        CDownloadData dlData = GetDownloadData((int)m_downloadMode);
        // In the new phase only finished new files count; in the update phase all new files plus
        // finished updates; any other state counts every queued file.
        switch (m_downloadState)
        {
            case eDownload_State.eDS_NEW:
                res += m_downloadIndex;
                break;
            case eDownload_State.eDS_UPDATE:
                res += dlData.m_NewResourceIndex.Count;
                res += m_downloadIndex;
                break;
            default:
                res += dlData.m_NewResourceIndex.Count;
                res += dlData.m_UpdateResourceIndex.Count;
                break;
        }

        return res;
    }

    /// <summary>
    /// ダウンロード済みデータサイズを返す
    /// </summary>
    public ulong GetDownloadedSize()
    {
        ulong res = 0;

        CDownloadData dlData = GetDownloadData((int)m_downloadMode);
        if (dlData.m_DownloadResourceList != null)
        {
            switch (m_downloadState)
            {
                case eDownload_State.eDS_NEW:
                    // Adds the listed fl_size of the finished files of each phase, following the
                    // same phase rules as GetDownloadedNum.
                    res += GetNewDownloadResourceSize(m_downloadIndex);
                    break;
                case eDownload_State.eDS_UPDATE:
                    res += GetNewDownloadResourceSize(dlData.m_NewResourceIndex.Count);
                    res += GetUpdateDownloadResourceSize(m_downloadIndex);
                    break;
                default:
                    res += GetNewDownloadResourceSize(dlData.m_NewResourceIndex.Count);
                    res += GetUpdateDownloadResourceSize(dlData.m_UpdateResourceIndex.Count);
                    break;
            }
        }

        // Adds the bytes of the parts already received for the file in progress, so the size grows
        // during a multi-part download.
        foreach (byte[] divData in m_divideDownloadData.ToArray())
        {
            if (divData != null)
            {
                res += (ulong)divData.Length;
            }
        }

        return res;
    }

    /// <summary>
    /// これからダウンロードするデータ数を返す
    /// </summary>
    public int GetWillDownloadNum()
    {
        CDownloadData dlData = GetDownloadData((int)m_downloadMode);
        return dlData.m_NewResourceIndex.Count + dlData.m_UpdateResourceIndex.Count
                                - GetDownloadedNum();
    }

    /// <summary>
    /// これからダウンロードするデータサイズの合算を返す
    /// </summary>
    public ulong GetWillDownloadSize()
    {
        CDownloadData dlData = GetDownloadData((int)m_downloadMode);
        // For example, files of 10 and 20 bytes with 4 bytes of the first received give 30 minus
        // 4, or 26 bytes left.
        return GetNewDownloadResourceSize(dlData.m_NewResourceIndex.Count) + GetUpdateDownloadResourceSize(dlData.m_UpdateResourceIndex.Count)
                                - GetDownloadedSize();
    }

    /// <summary>
    /// 新規ダウンロードリソースサイズ取得
    /// </summary>
    private ulong GetNewDownloadResourceSize(int a_index)
    {
        ulong size = 0;

        CDownloadData dlData = GetDownloadData((int)m_downloadMode);
        // Sums the first a_index queued entries; the bounds check caps a_index at the queue
        // length.
        for (int i = 0; i < a_index; ++i)
        {
            if (i < dlData.m_NewResourceIndex.Count)
            {
                size += (ulong)dlData.m_DownloadResourceList.file[dlData.m_NewResourceIndex[i]].fl_size;
            }
        }

        return size;
    }

    /// <summary>
    /// 更新ダウンロードリソースサイズ取得
    /// </summary>
    private ulong GetUpdateDownloadResourceSize(int a_index)
    {
        ulong size = 0;

        CDownloadData dlData = GetDownloadData((int)m_downloadMode);
        for (int i = 0; i < a_index; ++i)
        {
            if (i < dlData.m_UpdateResourceIndex.Count)
            {
                size += (ulong)dlData.m_DownloadResourceList.file[dlData.m_UpdateResourceIndex[i]].fl_size;
            }
        }

        return size;
    }

    /// <summary>
    /// 追加データをローカルリソースリストへ保存
    /// </summary>
    private void AddSaveLocalResourceList(CResourceData a_data)
    {
        CDownloadData dlData = GetDownloadData((int)m_downloadMode);
        // A zero byte count means a flush just happened or nothing has been recorded yet, so only
        // chunks changed from now on will be written.
        if (m_LocalListSaveByteSize == 0)
        {
            dlData.m_TempAddResourceListWork.Clear();
        }

        CommonSaveLocalResourceList(dlData.m_TempAddResourceList, dlData.m_TempAddResourceListWork, a_data);
    }

    /// <summary>
    /// 更新データをローカルリソースリストへ保存
    /// </summary>
    private void UpdateSaveLocalResourceList(CResourceData a_data)
    {
        CDownloadData dlData = GetDownloadData((int)m_downloadMode);
        if (m_LocalListSaveByteSize == 0)
        {
            dlData.m_TempUpdateResourceListWork.Clear();
        }

        CommonSaveLocalResourceList(dlData.m_TempUpdateResourceList, dlData.m_TempUpdateResourceListWork, a_data);
    }

    /// <summary>
    /// 削除データをローカルリソースリストへ保存
    /// </summary>
    private void DeleteSaveLocalResourceList(CResourceData a_data)
    {
        CDownloadData dlData = GetDownloadData((int)m_downloadMode);
        if (m_LocalListSaveByteSize == 0)
        {
            dlData.m_TempDeleteResourceListWork.Clear();
        }

        CommonSaveLocalResourceList(dlData.m_TempDeleteResourceList, dlData.m_TempDeleteResourceListWork, a_data);
    }

    /// <summary>
    /// ローカルリソースリスト保存処理
    /// </summary>
    private void CommonSaveLocalResourceList(List<CTempResourceListData> a_list, List<CTempResourceListData> a_work, CResourceData a_data)
    {
        // The last chunk gets the entry while it holds fewer than kTEMP_RESOURCELIST_SAVECOUNT
        // entries; otherwise a new chunk is made.
        int saveTargetIndex = a_list.Count - 1;
        int resourceListIndex = -1;
        CResourceList resList = null;
        if ((saveTargetIndex >= 0) && (a_list[saveTargetIndex].m_ResourceList.file.Length < kTEMP_RESOURCELIST_SAVECOUNT))
        {
            resourceListIndex = saveTargetIndex;
        }

        if (resourceListIndex == -1)
        {
            // The new chunk's index is the chunk count; for example, with two chunks and the last
            // one full, the new chunk gets index 2.
            saveTargetIndex = a_list.Count;
            resList = new CResourceList();
            resList.file = new CResourceData[1];
            resList.file[0] = a_data;

            CTempResourceListData resListData = new CTempResourceListData();
            resListData.m_iResourceListIndex = saveTargetIndex;
            resListData.m_ResourceList = resList;

            a_list.Add(resListData);
            a_work.Add(resListData);
        }
        else
        {
            resList = a_list[resourceListIndex].m_ResourceList;
            // The array is rebuilt with one more entry on every record.
            List<CResourceData> workList = new List<CResourceData>();
            workList.AddRange(resList.file);
            workList.Add(a_data);
            resList.file = workList.ToArray();

            // ワークにまだ登録されていない場合は、ワークへ追加する
            bool isWorkAlreadyRegistered = false;
            // A chunk already in the work list is pointed at the grown array; otherwise it is
            // added, so each changed chunk is written once per flush.
            for (int i=0; i < a_work.Count; ++i)
            {
                if (a_work[i].m_iResourceListIndex == a_list[resourceListIndex].m_iResourceListIndex)
                {
                    a_work[i].m_ResourceList = resList;
                    isWorkAlreadyRegistered = true;
                    break;
                }
            }

            if (isWorkAlreadyRegistered == false)
            {
                CTempResourceListData resListData = new CTempResourceListData();
                resListData.m_iResourceListIndex = resourceListIndex;
                resListData.m_ResourceList = resList;
                a_work.Add(resListData);
            }
        }

        CheckTempResourceListSave(a_data);
    }

    /// <summary>
    /// テンポラリリストの保存のチェック
    /// </summary>
    private bool CheckTempResourceListSave(CResourceData a_data)
    {
        bool isSave = false;
        // Deleted entries add their fl_size too, so deletions also count toward the flush
        // threshold.
        m_LocalListSaveByteSize += a_data.fl_size;            // リソースリストのサイズ計算
        if (m_LocalListSaveByteSize >= kLOCALLIST_SAVE_BYTE_SIZE)
        {
            CDownloadData dlData = GetDownloadData((int)m_downloadMode);
            string saveDirPath = GetResourceListDirPath();

            // File names follow the prefix + index + ".enc" pattern that
            // LoadTempResourceListCommon reads back; each chunk is saved by its own coroutine.
            foreach (CTempResourceListData data in dlData.m_TempAddResourceListWork)
            {
                SaveResourceList(saveDirPath + GetTempAddResourceListFileName() + data.m_iResourceListIndex.ToString() +".enc", data.m_ResourceList);
            }

            foreach (CTempResourceListData data in dlData.m_TempUpdateResourceListWork)
            {
                SaveResourceList(saveDirPath + GetTempUpdateResourceListFileName() + data.m_iResourceListIndex.ToString() +".enc", data.m_ResourceList);
            }

            foreach (CTempResourceListData data in dlData.m_TempDeleteResourceListWork)
            {
                SaveResourceList(saveDirPath + GetTempDeleteResourceListFileName() + data.m_iResourceListIndex.ToString() + ".enc", data.m_ResourceList);
            }

            isSave = true;
            // Resetting to zero makes the next record clear the work lists.
            m_LocalListSaveByteSize = 0;
        }

        return isSave;
    }

    /// <summary>
    /// ファイル名から拡張子を除いたファイル名を返す
    /// </summary>
    private string GetFileNameWithoutExtension(string a_filename)
    {
        string res = string.Empty;
        string filename = a_filename;

        // Calls itself until nothing changes, for example "dir/a.png.zip" becomes "a.png", then
        // "a", which stays "a" and ends the recursion.
        res = Path.GetFileNameWithoutExtension(a_filename);
        if (res.CompareTo(filename) != 0)
        {
            res = GetFileNameWithoutExtension(res);
        }

        return res;
    }

    /// <summary>
    /// エラー時のフラグを立てる
    /// </summary>
    public void SetError(bool a_bFlag, bool a_bRetry)
    {
        m_isError = a_bFlag;
        m_isRetry = a_bRetry;
    }

    /// <summary>
    /// エラー中であるかどうかを返す
    /// </summary>
    public bool GetError()
    {
        return m_isError;
    }

    /// <summary>
    /// ダウンロードを中止する
    /// </summary>
    public void Cancel()
    {
        // Observed by EnumDownloadResource and the per-file callbacks; RequestManager clears the
        // flag when the next request is sent.
        m_isCancel = true;
    }

    /// <summary>
    /// 不要な文字をパスから取り除く
    /// </summary>
    private string FormattingFilePath(string a_path)
    {
        string res = a_path;

		// Every occurrence anywhere in the path is removed, in this order; for example,
		// "android/sound/voice/v01.ogg" becomes "v01.ogg".
		res = res.Replace(kANDROID_IDENTIFICATION, string.Empty);
		res = res.Replace(kIOS_IDENTIFICATION, string.Empty);
        res = res.Replace(kSOUND_IDENTIFICATION, string.Empty);
        res = res.Replace(kVOICE_IDENTIFICATION, string.Empty);
        res = res.Replace(kHTML_IDENTIFICATION, string.Empty);

        return res;
    }

    /// <summary>
    /// リソースの種類を取得する
    /// </summary>
    private eResourceType GetResourceType(string a_fl_ininame)
    {
        eResourceType res = eResourceType.eNormal;

        // "voice/" counts only inside a "sound/" name, for example "sound/voice/a" is eVoice,
        // "sound/bgm/a" is eSound, and "voice/a" alone is eNormal.
        if (a_fl_ininame.Contains(kSOUND_IDENTIFICATION))
        {
            if (a_fl_ininame.Contains(kVOICE_IDENTIFICATION))
            {
                res = eResourceType.eVoice;
            }
            else
            {
                res = eResourceType.eSound;
            }
        }
        else if (a_fl_ininame.Contains(kHTML_IDENTIFICATION))
        {
            res = eResourceType.eHtml;
        }

        return res;
    }

    /// <summary>
    /// CDownloadDataを返す
    /// </summary>
    private CDownloadData GetDownloadData(int a_mode)
    {
        CDownloadData res = null;

        // Creates an empty array if none exists, so after Release the entries returned are null.
        if (m_DownloadData == null)
        {
            m_DownloadData = new CDownloadData[(int)eDownload_Mode.eDM_MAX];
        }

        // Modes at or above eDM_MAX return null.
        if (a_mode < (int)eDownload_Mode.eDM_MAX)
        {
            res = m_DownloadData[a_mode];
        }

        return res;
    }

    /// <summary>
    /// 全てのファイル処理が終了したか
    /// </summary>
    private bool IsEndAllFileIO()
    {
        // True only when no list load, save, temporary deletion or resource save is pending.
        return (m_isLoadingResourceList == false && m_isSavingResourceList == false && m_isDeletingResourceList == false && m_isSetResource == false);
    }

    /// <summary>
    /// 多重配列を結合し、一つの配列を返す
    /// </summary>
    private byte[] CombinationData(byte[][] a_Data)
    {
        if (a_Data == null)
        {
            Debug.LogError("CombinationData:a_Data is Null!!");
            return null;
        }

        // For example, parts of 3 and 2 bytes produce one 5-byte array, with the second part
        // copied starting at offset 3.
        int size = 0;
        for (int i = 0; i < a_Data.Length; ++i)
        {
            size += a_Data[i].Length;
        }

        byte[] resData = new byte[size];      
        int num = 0;
        for (int i = 0; i < a_Data.Length; ++i)
        {
            a_Data[i].CopyTo(resData, num);
            num += a_Data[i].Length;
        }

        return resData;
    }

    /// <summary>
    /// ハッシュ値を算出
    /// </summary>
    private string GetHashCode_Sha1(byte[] a_src)
    {
        if (a_src == null)
        {
            return string.Empty;
        }

        SHA1 sha = new SHA1CryptoServiceProvider();
        byte[] bytResult = sha.ComputeHash(a_src);
        StringBuilder buf = new StringBuilder();
        foreach (byte b in bytResult)
        {
            // "x2" gives two lowercase hex digits per byte, so the 20-byte SHA-1 becomes a
            // 40-character string to compare with fl_dlhash.
            buf.Append(b.ToString("x2"));
        }

        return buf.ToString();
    }
    #endregion
}
