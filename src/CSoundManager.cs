/*
 * Routes play, stop, pause, volume and fade requests to one of three sound groups (BGM, SE,
 * voice), chosen by sound type through GetSound. Before a file plays, its CRI cue sheet is
 * registered under the file path from GetFilePath and recorded for later removal. Volumes passed
 * in and read back are relative to the user's option level, which SetVolume and GetVolume apply
 * and remove. Fades and BGM changes run as coroutines that step once per frame. Start must run
 * before any play call, because it finds the CRI component and creates the three groups.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CSoundManager : CMonoSingleton<CSoundManager>
{
    /// <summary>
    /// eST_MAX is a count only. GetSound returns null for it, so any routing call made with it
    /// throws NullReferenceException.
    /// </summary>
    public enum eSoundType
    {
        eST_BGM = 0,
        eST_SE,
        eST_VOICE,
        eST_MAX,
    }

    // 無効なハンドル (CSoundBase の空きスロット無しと同じ -1)
    public const int kINVALID_SOUND_HANDLE = -1;

    // SEのファイルID
    public enum eSe
    {
        eSE_SE = 8,         // システムSE (キュー 1:決定 2:タップ 12:ウィンドウを開く 13:閉じる)
    }

    // Play の3番目 (キューID) に渡す番号
    public enum eSoundChannel
    {
        eSC_SE_GRP1 = 1,    // eSe.eSE_SE の決定音
    }

    // ライブ (楽曲) の音
    public enum eSoundID
    {
        eSI_BGM_MUSIC = 0,  // 楽曲を鳴らすBGMのライン (ハンドル)。歌声は 1
        eSI_SE_MUSIC = 7,   // ライブのSEのファイルID (ノーツ、判定、演出)
    }

    // BGMのファイルID
    public enum eBGM
    {
        eBGM_SCENARIO = 5,  // シナリオのBGMが入ったファイル (メニューBGMと同じ)
    }

    // eBGM のキューID
    public enum eVoice
    {
        eVoice_Scenario = 1,    // シナリオのBGM
    }

    // BGMのライン
    public enum eCueSheet
    {
        eCS_ADV = 0,        // ADV のBGM。メインのラインなので前のシーンのBGMと入れ替わる
    }

    /// <summary>
    /// Run once when a fade reaches its target volume.
    /// </summary>
    private delegate void fadeEndFunc();

    public GameObject m_SoundPrefab;
    /// <summary>
    /// Found under the child named CRIWARE; every cue sheet is added to it and removed from it.
    /// </summary>
    private CriAtom m_CriAtom;
    private GameObject m_SoundAnchor;
    /// <summary>
    /// Result of the last request for the external sound category; GetFilePath uses it to choose
    /// which category to read paths from.
    /// </summary>
    private bool m_IsUseExternalSoundList = false;

    /// <summary>
    /// One slot group per sound type, all created under the Sound anchor in Start.
    /// </summary>
    private CSoundBGM m_Bgm = new CSoundBGM();
    private CSoundSE m_Se = new CSoundSE();
    private CSoundVoice m_Voice = new CSoundVoice();

	void Start ()
	{
        // Requires children named CRIWARE and Sound; without them, Start throws.
        m_CriAtom = transform.FindChild("CRIWARE").GetComponent<CriAtom>();
        m_CriAtom.dontRemoveExistsCueSheet = true;
        m_SoundAnchor = transform.FindChild("Sound").gameObject;
        m_Bgm.Create(m_SoundPrefab, m_SoundAnchor.transform);
        m_Se.Create(m_SoundPrefab, m_SoundAnchor.transform);
        m_Voice.Create(m_SoundPrefab, m_SoundAnchor.transform);

        // Category lists are requested here, and again on every GetFilePath call.
        RequestCategoryList();
	}

	/// <summary>
	/// Stops the three groups and then removes every cue sheet this class registered.
	/// </summary>
	public void Release ()
	{
        m_Bgm.Release();
        m_Se.Release();
        m_Voice.Release();
        DeleteAllCueSheet();
	}

    public void RequestCategoryList()
    {
        CMonoSingleton<CResourceManager>.Instance.RequestLoadCategoryList(m_iFixedSoundCategory);
        // The fixed list is requested first. Only the second request's result sets whether
        // external paths are used.
        m_IsUseExternalSoundList = CMonoSingleton<CResourceManager>.Instance.RequestLoadCategoryList(m_iSoundCategory);
    }

    /// <summary>
    /// For BGM, a_BgmLine is used as the handle and is returned at once, even though playback
    /// starts later in a coroutine. For SE and voice, the handle comes from the channel itself.
    /// Without a_CueID the file's first cue (1) plays.
    /// </summary>
    public int Play(eSoundType a_type, int a_FileID, int a_CueID = 1, bool a_Loop = false, int a_StartTime = 0, bool a_isLowLatency = false, int a_BgmLine = 0)
    {
        // Starts as -1, the same value as kINVALID_SOUND_HANDLE.
        int iPlayHandle = -1;

        CSoundBase sound = GetSound(a_type);
        if (eSoundType.eST_BGM == a_type)
        {
            // When this line is already set to the same file and cue, nothing restarts, and the
            // line handle is still returned.
            if (false == sound.IsSame(a_BgmLine, a_FileID, a_CueID))
            {
                // Otherwise the change runs over several frames, so this call returns before the
                // new BGM starts.
                StartCoroutine(EnumStopPlay(a_type, a_BgmLine, a_FileID, a_CueID, a_Loop, a_StartTime, false));
            }
            iPlayHandle = a_BgmLine;
        }
        else
        {
            // The file's cue sheet is registered before the group plays from it.
            EntryCueSheet(a_FileID);
            iPlayHandle = sound.
                Play(a_FileID, a_CueID, GetFilePath(a_FileID),
                     GetVolumeSetting(a_type), a_Loop, a_StartTime, -1, a_isLowLatency);
        }
        return iPlayHandle;
    }

    private IEnumerator EnumStopPlay(CSoundManager.eSoundType a_type, int a_StopHandle,
        int a_PlayFileID, int a_PlayCueID, bool a_PlayLoop = false, int a_StartTime = 0, bool a_isLowLatency = false)
    {
        // The current sound on this handle fades to 0 over 10 frames and is then stopped by the
        // fade.
        if (IsPlaying(a_type, a_StopHandle) == true)
        {
            VolumeFadeOut(a_type, a_StopHandle, 10f, 0f, true);
        }

        // Waits one frame at a time until that handle has stopped.
        while (IsPlaying(a_type, a_StopHandle))
        {
            yield return 0;
        }

        EntryCueSheet(a_PlayFileID);

        CSoundBase sound = GetSound(a_type);
        // Plays on the handle that was stopped, so the BGM line keeps its handle. Low latency
        // stays off for BGM, whatever was passed to Play.
        int iRet = sound.
            Play(a_PlayFileID, a_PlayCueID, GetFilePath(a_PlayFileID),
                 GetVolumeSetting(a_type), a_PlayLoop, a_StartTime, a_StopHandle, a_isLowLatency);
    }

    public bool IsPlaying(eSoundType a_type, int a_Handle)
    {
        CSoundBase sound = GetSound(a_type);
        return sound.IsPlaying(a_Handle);
    }

    public bool IsPlayEnd(eSoundType a_type, int a_Handle)
    {
        CSoundBase sound = GetSound(a_type);
        return sound.IsPlayEnd(a_Handle);
    }
    public System.Int64 GetTime(eSoundType a_type, int a_Handle)
    {
        CSoundBase sound = GetSound(a_type);
        return sound.GetTime(a_Handle);
    }

    public void Stop(eSoundType a_type, int a_Handle)
    {
        //念のためポーズを解除してから止める
        Pause(a_type, a_Handle, false);

        CSoundBase sound = GetSound(a_type);
        sound.Stop(a_Handle);
    }

    // その種類の鳴っているものを全て止める
    public void Stop(eSoundType a_type)
    {
        // Stops each handle the group reports as playing, each through the handle overload.
        foreach (int handle in GetSound(a_type).GetPlayingHandle())
        {
            Stop(a_type, handle);
        }
    }

    /// <summary>
    /// Stops by file and cue instead of by handle, with no unpause first.
    /// </summary>
    public void Stop(eSoundType a_type, int a_FileID, int a_CueID)
    {
        CSoundBase sound = GetSound(a_type);
        sound.Stop(a_FileID, a_CueID);
    }

    public void Pause(eSoundType a_type, int a_Handle, bool a_bPause)
    {
        CSoundBase sound = GetSound(a_type);
        sound.Pause(a_Handle, a_bPause);
    }

    public void Pause(eSoundType a_type, int a_Handle)
    {
        CSoundBase sound = GetSound(a_type);
        sound.Pause(a_Handle);
    }

    /// <summary>
    /// Removes the file's cue sheet registration; nothing else is done to its sounds here.
    /// </summary>
    public void Clear(int a_FileID)
    {
        DeleteCueSheet(a_FileID);
    }

    public bool IsPause(eSoundType a_type, int a_Handle)
    {
        CSoundBase sound = GetSound(a_type);
        return sound.IsPause(a_Handle);
    }

    public void SetVolume(eSoundType a_type, int a_Handle, float a_fVol, bool a_isRefOption = true)
    {
        if (a_isRefOption == true)
        {
            float refVolume = GetVolumeSetting(a_type);
            // The volume is relative. With option level 7 the factor is 0.7, so 0.5 is set as
            // 0.35.
            a_fVol *= refVolume;
        }

        CSoundBase sound = GetSound(a_type);
        sound.SetVolume(a_Handle, a_fVol);
    }

    public void SetVolume(eSoundType a_type, int a_FileID, int a_CueID, float a_fVol, bool a_isRefOption = true)
    {
        if (a_isRefOption == true)
        {
            float refVolume = GetVolumeSetting(a_type);
            a_fVol *= refVolume;
        }

        CSoundBase sound = GetSound(a_type);
        sound.SetVolume(a_FileID, a_CueID, a_fVol);
    }

    public float GetVolume(eSoundType a_type, int a_Handle, bool a_isRefOption = true)
    {
        CSoundBase sound = GetSound(a_type);
        float volume = sound.GetVolume(a_Handle);
        // Without the option factor, the raw volume is divided back out. 0.35 at option 7 reads as
        // 0.5, and option 0 reads as 0, which avoids dividing by zero.
        if (a_isRefOption == false)
        {
            float refVol = GetVolumeSetting(a_type);
            if (refVol <= 0.0f)
            {
                volume = 0.0f;
            }
            else
            {
                volume = volume / refVol;
            }
        }
        return volume;
    }

    public float GetVolume(eSoundType a_type, int a_FileID, int a_CueID, bool a_isRefOption = true)
    {
        CSoundBase sound = GetSound(a_type);
        // Same conversion as the handle overload, for a sound addressed by file and cue.
        float volume = sound.GetVolume(a_FileID, a_CueID);
        if (a_isRefOption == false)
        {
            float refVol = GetVolumeSetting(a_type);
            if (refVol <= 0.0f)
            {
                volume = 0.0f;
            }
            else
            {
                volume = volume / refVol;
            }
        }
        return volume;
    }

    /// <summary>
    /// Maps a sound type to its group; unlisted types give null.
    /// </summary>
    private CSoundBase GetSound(eSoundType a_type)
    {
        CSoundBase ret = null;
        switch (a_type)
        {
            case eSoundType.eST_BGM:
                ret = m_Bgm;
                break;
            case eSoundType.eST_SE:
                ret = m_Se;
                break;
            case eSoundType.eST_VOICE:
                ret = m_Voice;
                break;
        }
        return ret;
    }

    //-----------------------------------------------------------
    //CueSheet管理
    //-----------------------------------------------------------
    private List<string> m_EntrySheetFileName = new List<string>();
    /// <summary>
    /// Registration is checked against CriAtom by file path. m_EntrySheetFileName keeps the paths
    /// this class added, so DeleteAllCueSheet can remove them.
    /// </summary>
    private bool IsEntryCueSheet(int a_FileID)
    {
        string filename = GetFilePath(a_FileID);
        return !(null == m_CriAtom.GetCueSheetInternal(filename));
    }

    private void DeleteCueSheet(int a_FileID)
    {
        // Files that were never registered are skipped.
        if (IsEntryCueSheet(a_FileID))
        {
            string filename = GetFilePath(a_FileID);
            m_CriAtom.RemoveCueSheetInternal(filename);
            m_EntrySheetFileName.Remove(filename);
        }
    }

    public void DeleteAllCueSheet()
    {
        // Removes only the sheets recorded here.
        foreach (string sheet_filename in m_EntrySheetFileName)
        {
            m_CriAtom.RemoveCueSheetInternal(sheet_filename);
        }
        m_EntrySheetFileName.Clear();
    }

    private void EntryCueSheet(int a_FileID)
    {
        if (IsEntryCueSheet(a_FileID) == false)
        {
            string filename = GetFilePath(a_FileID);
            // The acb and awb files are expected next to each other, sharing the file path as
            // their base name.
            string acb_filename = filename + ".acb";
            string awb_filename = filename + ".awb";
            m_CriAtom.AddCueSheetInternal(filename, acb_filename, awb_filename, null);
            m_EntrySheetFileName.Add(filename);
        }
    }
    //-----------------------------------------------------------
    //private
    //-----------------------------------------------------------
    private int m_iSoundCategory = (int)CDefine.FILE_CATEGORY.kSOUND;
    private int m_iFixedSoundCategory = (int)CDefine.FILE_CATEGORY.kFIXEDSOUND;
    private string GetFilePath(int a_iFileID)
    {
        CResourceManager refRM = CMonoSingleton<CResourceManager>.Instance;
        
        // Requests the category lists again before each lookup, so the external-or-fixed choice
        // follows the latest result.
        RequestCategoryList();
        int category = m_IsUseExternalSoundList ? m_iSoundCategory : m_iFixedSoundCategory;

        //---------------------------
        //総合でデータを読み込んだとき用の特殊処理
        //---------------------------
        string result = refRM.GetFilePath(category, a_iFileID);
        // Asset bundle entries are turned into full paths; other entries keep the path the
        // resource manager returned.
        if (true == refRM.IsAssetBundleData(category, a_iFileID))
        {
            result = CResourceManager.GetResourceFullPath(result);
        }
        //---------------------------

        return result;
    }

    //---------------------------------------
    //フェードイン
    //---------------------------------------
    public void VolumeFadeIn(eSoundType a_type, int a_Handle, float a_frame, float a_volume = 1.0f, bool a_bEndStop = false)
    {
        // The fade steps by an equal amount each frame. From 1.0 to 0 over 10 frames, the step is
        // −0.1. A frame count of 0 becomes 1, a single step.
        float startVolume = GetVolume(a_type, a_Handle, false);
        if (a_frame == 0f) a_frame = 1f;
        float v = (a_volume - startVolume) / a_frame;

        fadeEndFunc func = null;
        if (a_bEndStop == true)
        {
            // With a_bEndStop, the sound is stopped by handle once the target volume is reached.
            func = () => Stop(a_type, a_Handle);
        }
        StartCoroutine(EnumVolumeFade(a_type, a_Handle, v, a_volume, func));
    }

    /// <summary>
    /// Same as VolumeFadeIn, but it addresses the sound by file and cue and stops by them.
    /// </summary>
    public void VolumeFadeInFromID(eSoundType a_type, int a_FileID, int a_CueID, float a_frame, float a_volume = 1.0f, bool a_bEndStop = false)
    {
        float startVolume = GetVolume(a_type, a_FileID, a_CueID, false);
        if (a_frame == 0f) a_frame = 1f;
        float v = (a_volume - startVolume) / a_frame;

        fadeEndFunc func = null;
        if (a_bEndStop == true)
        {
            func = () => Stop(a_type, a_FileID, a_CueID);
        }
        StartCoroutine(EnumVolumeFade(a_type, a_FileID, a_CueID, v, a_volume, func));
    }

    //---------------------------------------
    //フェードアウト
    //---------------------------------------
    public void VolumeFadeOut(eSoundType a_type, int a_Handle, float a_frame, float a_volume = 0.0f, bool a_bEndStop = false)
    {
        float startVolume = GetVolume(a_type, a_Handle, false);
        if (a_frame == 0f) a_frame = 1f;
        float v = (a_volume - startVolume) / a_frame;

        fadeEndFunc func = null;
        if (a_bEndStop == true)
        {
            func = () => Stop(a_type, a_Handle);
        }
        StartCoroutine(EnumVolumeFade(a_type, a_Handle, v, a_volume, func));
    }

    public void VolumeFadeOutFromID(eSoundType a_type, int a_FileID, int a_CueID, float a_frame, float a_volume = 0.0f, bool a_bEndStop = false)
    {
        float startVolume = GetVolume(a_type, a_FileID, a_CueID, true);
        if (a_frame == 0f) a_frame = 1f;
        float v = (a_volume - startVolume) / a_frame;

        fadeEndFunc func = null;
        if (a_bEndStop == true)
        {
            func = () => Stop(a_type, a_FileID, a_CueID);
        }
        StartCoroutine(EnumVolumeFade(a_type, a_FileID, a_CueID, v, a_volume, func));
    }

    /// <summary>
    /// Starts a separate fade for each handle the group reports playing, all with the same frame
    /// count and target.
    /// </summary>
    public void VolumeFadeOutAll(eSoundType a_type, float a_frame, float a_volume = 0.0f, bool a_bEndStop = false)
    {
        CSoundBase sound = GetSound(a_type);
        var playingHandle = sound.GetPlayingHandle();
        for (int i = 0; i < playingHandle.Count; ++i)
        {
            VolumeFadeOut(a_type, (int)playingHandle[i], a_frame, a_volume, a_bEndStop);
        }
    }

    //---------------------------------------
    //フェード処理。
    //---------------------------------------
    private IEnumerator EnumVolumeFade(eSoundType a_type, int a_Handle, float a_addVol, float a_endVol, fadeEndFunc a_func)
    {
        // The loop runs once per frame until the volume reaches a_endVol exactly. It is clamped
        // there so float steps cannot overshoot and loop forever. The level is kept here, as a
        // muted option reads back 0 and the fade would never move.
        float vol = GetVolume(a_type, a_Handle, false);
        while (true)
        {
            vol += a_addVol;
            if (a_addVol < 0f)
            {
                if (vol <= a_endVol) vol = a_endVol;
            }
            else
            {
                if (vol >= a_endVol) vol = a_endVol;
            }
            // vol is relative, so SetVolume applies the option factor again. A relative 0.5 under
            // option 6 sets 0.3.
            SetVolume(a_type, a_Handle, vol, true);
            if (vol == a_endVol)
            {
                // The end callback runs only once, on the frame the target is reached, before the
                // coroutine ends.
                if (a_func != null) a_func();
                yield break;
            }
            yield return 0;
        }
    }

    /// <summary>
    /// Same stepping as the handle overload, for a sound addressed by file and cue.
    /// </summary>
    private IEnumerator EnumVolumeFade(eSoundType a_type, int a_FileID, int a_CueID, float a_addVol, float a_endVol, fadeEndFunc a_func)
    {
        float vol = GetVolume(a_type, a_FileID, a_CueID, false);
        while (true)
        {
            vol += a_addVol;
            if (a_addVol < 0f)
            {
                if (vol <= a_endVol) vol = a_endVol;
            }
            else
            {
                if (vol >= a_endVol) vol = a_endVol;
            }
            SetVolume(a_type, a_FileID, a_CueID, vol, true);
            if (vol == a_endVol)
            {
                if (a_func != null) a_func();
                yield break;
            }
            yield return 0;
        }
    }


    //--レイテンシチェック--
    private bool	is_initialized = false;
    /// <summary>
    /// The flag keeps the latency estimator from being initialized or finalized twice.
    /// </summary>
    public void DelayCheckStart()
    {
        if (is_initialized == false)
        {
            CriAtomExLatencyEstimator.InitializeModule();
            is_initialized = true;
        }
    }

    public void DelayCheckEnd()
    {
        if (is_initialized == true)
        {
            CriAtomExLatencyEstimator.FinalizeModule();
            is_initialized = false;
        }
    }

    public bool IsDelayStatus ()
    {
        // True only when the estimator reports an estimate as available.
        CriAtomExLatencyEstimator.Info info = CriAtomExLatencyEstimator.GetCurrentInfo ();
        if (info.status == CriAtomExLatencyEstimator.Status.Available)
        {
            return true;
        }
        return false;
    }

    public uint GetDelaymSec ()
    {
        CriAtomExLatencyEstimator.Info info = CriAtomExLatencyEstimator.GetCurrentInfo();
        // Returns the estimator's current estimated_latency as is.
        return info.estimated_latency;
    }

    //-----------------------------------------------------------
    //ユーザパラメータ参照
    //-----------------------------------------------------------
    private float GetVolumeSetting(eSoundType a_type)
    {
        // Option levels are divided by 10, so level 10 gives 1.0 and level 0 gives 0. Any unlisted
        // type gets 1.0.
        float refVol = 1.0f;
        switch (a_type)
        {
            case eSoundType.eST_BGM:
                refVol = CMonoSingleton<CParamManager>.Instance.m_OptionParam.VolumeBGM / 10f;
                break;
            case eSoundType.eST_SE:
                refVol = CMonoSingleton<CParamManager>.Instance.m_OptionParam.VolumeSe / 10f;
                break;
            case eSoundType.eST_VOICE:
                refVol = CMonoSingleton<CParamManager>.Instance.m_OptionParam.VolumeVoice / 10f;
                break;
        }
        return refVol;
    }
}
