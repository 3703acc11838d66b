/*
 * Loads the music master tables and turns the player's unlocked music list into display data.
 * Update runs a three-step sequence: it queues the five table loads, waits until the table manager
 * stops loading, copies the table references and stops at eEND, which IsLoadEnd reports.
 * SetMusicList must be called only after that, because it reads those tables to build one entry
 * per unlocked record and stores it in the shared music list parameter.
 */
using UnityEngine;

public class CMusicList : MonoBehaviour
{

    private CMstGenre m_Genre;
    private CMstMusic m_Music;
    private CMstPlayRank m_PlayRank;
    private CMstStyle m_Style;
    private CMstMusicStamina m_Stamina;
    private CMstMusicScoreLevel m_Level;

    private int m_Step;
    // テーブルリスト
    public CTableManager.eTABLE_TYPE[] m_JsonList = new CTableManager.eTABLE_TYPE[]
    {
        CTableManager.eTABLE_TYPE.eMST_MUSIC,
        CTableManager.eTABLE_TYPE.eMST_PLAY_RANK,
        CTableManager.eTABLE_TYPE.eMST_STYLE,
        CTableManager.eTABLE_TYPE.eMST_MUSIC_STAMINA,
        CTableManager.eTABLE_TYPE.eMST_MUSIC_SCORE_LEVEL,
    };

    void Update()
    {
        switch (m_Step)
        {
            // JSONリスト
            case (int)eSTEP.eLOAD:
                {
                    for (int i = 0; i < m_JsonList.Length; i++)
                    {
                        CMonoSingleton<CTableManager>.Instance.LoadRequest(m_JsonList[i]);
                    }
                    // Moving from eLOAD to eLOAD_WAIT in the same frame the requests are queued
                    // means the load requests are sent only once.
                    m_Step++;
                }
                break;

            // ロード待ち
            case (int)eSTEP.eLOAD_WAIT:
                {
                    // The tables count as ready on the first frame isLoad returns false; that same
                    // frame copies them and advances to eEND.
                    bool endFlag = true;

                    // ロードの終了を確認.
                    if (CMonoSingleton<CTableManager>.Instance.isLoad())
                    {
                        endFlag = false;
                    }
                    // 終了
                    if (endFlag)
                    {
                        // ロードしたテーブルデータを取得
                        SetJsonData();

                        // 次へ
                        m_Step++;
                    }
                }
                break;

            // 終了
            case (int)eSTEP.eEND:
                {
                    // ロード終了

                }
                break;
        }

    }

    // ロード終了かチェック.
    public bool IsLoadEnd()
    {
        // 次ならロード終了
        if ( m_Step >= (int)eSTEP.eEND )
        {
            return true;
        }

        return false;
    }

    // ロードしたデータをそれぞれに渡す
    private void SetJsonData()
    {
        m_Genre = CMonoSingleton < CTableManager >.Instance.m_MstGenre;
        m_Music = CMonoSingleton < CTableManager >.Instance.m_MstMusic;
        m_PlayRank = CMonoSingleton < CTableManager >.Instance.m_MstPlayRank;
        m_Style = CMonoSingleton < CTableManager >.Instance.m_MstStyle;
        m_Stamina = CMonoSingleton < CTableManager >.Instance.m_MstMusicStamina;
        m_Level = CMonoSingleton < CTableManager >.Instance.m_MstMusicScoreLevel;
    }


    public void SetMusicList()
    {
        // パラメータを取得
        CMusicListParam param = CMonoSingleton < CParamManager >.Instance.m_MusicListParam;

        // すでに登録情報があるならクリア
        param.Clear();

        // 楽曲一覧を取得し、一曲ずつスタイルチェック
        for (int i = 0; i < param.m_MusicOpenList.Count; ++i)
        {
            // スタイルの分のみループ
            for (int j = 0; j < m_Style.mst_style.Length; j++)
            {
                // データの作成
                CMusicListParam.CMusicData data = new CMusicListParam.CMusicData();

                // Every field comes from unlocked record i, not from style j, and the break at the
                // end of the inner loop leaves after the first pass. So the inner loop runs at
                // most once per record, and not at all if the style table is empty.
                int musicID = param.m_MusicOpenList[i].mst_music_id;
                int diffID = param.m_MusicOpenList[i].mst_rhythm_difficulty_id;
                int styleID = param.m_MusicOpenList[i].mst_style_id;

                data.m_MusicID = musicID;
                data.m_Difficulty = diffID;
                data.m_Style = styleID;

                // Linear search of the music table without a break. A later row with the same id
                // overwrites an earlier one, and with no match the title and resource fields keep
                // their defaults.
                for (int k = 0; k < m_Music.mst_music.Length; k++)
                {
                    if (m_Music.mst_music[k].id == param.m_MusicOpenList[i].mst_music_id)
                    {
                        data.m_GenreID = m_Music.mst_music[k].mst_genre_id;
                        data.m_Title = m_Music.mst_music[k].name;

                        data.m_BGresourceID = m_Music.mst_music[k].bg_resource_id;

                        data.m_BGMotRerouceID = m_Music.mst_music[k].bg_motion_resource_id;

                        data.m_EffectResourceID = m_Music.mst_music[k].effect_resource_id;

                        data.m_BGMresourceID = m_Music.mst_music[k].sound_pack_resource_id;
                        data.m_BGMCueID = m_Music.mst_music[k].bgm_resource_id;

                        data.m_JacketID = m_Music.mst_music[k].resource_id;
                        data.m_JacketName = m_Music.mst_music[k].sprite_name;

                        data.m_Bpm = m_Music.mst_music[k].bpm;
                    }
                }

                data.m_Genre = m_Genre.GetGenreName(data.m_GenreID);

                // Stamina cost and level are looked up by the record's music, style and difficulty
                // ids together.
                data.m_UseGenki = m_Stamina.GetStamina(musicID, styleID, diffID);

                data.m_Rank = param.m_MusicOpenList[i].best_mst_play_rank_id;

                if (param.m_MusicOpenList[i].full_combo_flag == 0)
                {
                    data.m_FullCombo = false;
                }
                else
                {
                    data.m_FullCombo = true;
                }
                data.m_HiScore = param.m_MusicOpenList[i].best_score;
                data.m_Level = m_Level.GetLevel(musicID, styleID, diffID);

                // 情報の設定
                param.SetData( musicID, data );
                break;
            }
        }
    }

   
    // ロードのステップ.
    private enum eSTEP
    {
        /// <summary>
        /// eLOAD must be 0, because m_Step starts at the int default and the steps advance by
        /// increment in this order.
        /// </summary>
        eLOAD = 0,
        eLOAD_WAIT,
        eEND,
    }
}
