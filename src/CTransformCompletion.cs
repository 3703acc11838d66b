/*
 * Drives per-frame tweens of a GameObject's local position and local rotation. A caller registers
 * a transition with a target, duration, end-value delegate, move type and id, and each
 * registration becomes its own entry in a position list or a rotation list. The owner must call
 * Update every frame; it runs CalcPos then CalcRot, which derive a progress ratio from elapsed
 * time, write the value from CalcVec or CalcQua, and on completion either drop the entry or keep
 * it to pin the target at its end value. Removal is deferred: entries are only flagged, then swept
 * out at the end of each pass. Ids group entries so they can be queried, skipped, overwritten or
 * unlooped together.
 */
using System.Collections.Generic;
using UnityEngine;

public class CTransformCompletion
{
    //--------------------------------------------
    // イージング関数の入った構造体の群
    //--------------------------------------------
    #region 構造体

    #region 共通
    public class stTransitionCommonInfo
    {
        public bool				m_isForce;				// 強制終了するか
        public bool				m_isTrans;				// 動いてるかのフラグ
        public GameObject		m_targetObject;			// 対象
        public float			m_time;					// 経過時間
        public float			m_totalTime;			// 合計時間
        /// <summary>
        /// Holds an eMOVE_TYPE value cast to int; CalcVec and CalcQua choose their formula from it,
        /// and any other value yields a default-constructed result.
        /// </summary>
        public int				m_moveType;				// 処理タイプ
        /// <summary>
        /// Read only by the shake types, as the radius of the random offset; the two lerp types
        /// ignore it.
        /// </summary>
        public float			m_coeff;				// 補完するときとかのための係数
        /// <summary>
        /// Not unique: several entries may share an id, and queries, skips, deletes and the
        /// forced-pin cleanup act on every entry with that id.
        /// </summary>
        public int				m_id;					// 識別子
        /// <summary>
        /// Used instead of removing at once so the list does not change during the per-frame loop;
        /// the sweep at the end of CalcPos or CalcRot removes flagged entries.
        /// </summary>
        public bool				m_isDelete;				// 削除フラグ
        /// <summary>
        /// Invoked once when the transition reaches its end, after the finish flags are set;
        /// clearing it with SetUnloop stops the call without stopping the transition.
        /// </summary>
        public LoopFunc			m_loopFunc;				// 補完処理が終わったときに呼ばれる
    }
    #endregion

    #region ポジション
    /// <summary>
    /// m_forceVec is filled only when a forced transition finishes, from m_calcEnd at that moment.
    /// </summary>
    public class stTransitionPosInfo
    {
        public Vector3			m_startVec;				// 初めの値
        public Vector3			m_forceVec;				// 終了時の値
        /// <summary>
        /// Called with the entry itself on every frame while the transition runs, so the end point
        /// can follow a moving target; it is invoked with no null check.
        /// </summary>
        public CalcVectorFunc	m_calcEnd;				// 終わりのベクトルを計算
        public stTransitionCommonInfo m_commonInfo;		// 共通情報
    }
    #endregion

    #region 回転
    /// <summary>
    /// Rotation counterpart of the position entry; m_forceQua is likewise filled only when a forced
    /// transition finishes.
    /// </summary>
    public class stTransitionRotInfo
    {
        public Quaternion		m_startQua;				// 初めの値
        public Quaternion		m_forceQua;				// 終了時の値
        public CalcQuaternionFunc m_calcEnd;			// 終わりのベクトルを計算
        public stTransitionCommonInfo m_commonInfo;		// 共通情報
    }
    #endregion

    #endregion
	
    #region 関数型

    // 終了時のVector3計算用
    public delegate Vector3 CalcVectorFunc(stTransitionPosInfo a_info);
    // 終了時のQuaternion計算用
    public delegate Quaternion CalcQuaternionFunc(stTransitionRotInfo a_info);
    // 補完処理が終わったときに呼ばれるデリゲート
    public delegate void LoopFunc();

    #endregion

    #region 定数

    /// <summary>
    /// Exponent applied to the ratio for eMT_SLERP: a ratio of 0.5 gives a lerp factor of 0.5^4 =
    /// 0.0625.
    /// </summary>
    protected const float m_fLerpCoeff = (4f);
	
    #endregion

    //--------------------------------------------
    // メンバ変数たち
    //--------------------------------------------
    #region 列挙

    public enum eMOVE_TYPE
    {
        eMT_LERP,           // 均等
        eMT_SLERP,          // 指数関数的
        eMT_SHAKE,          // 震える(所望値を中心にして震える)
        /// <summary>
        /// In CalcVec and CalcQua this type keeps x and z from the start, so only y is randomized.
        /// </summary>
        eMT_PITCHING,       // ピッチングする(所望値を中心にしてX方向にのみ震える)
        /// <summary>
        /// In CalcVec and CalcQua this type keeps y and z from the start, so only x is randomized.
        /// </summary>
        eMT_ROLLING,        // ローリングする(所望値を中心にしてY方向にのみ震える)
        eMT_MAX
    }
    #endregion

    #region 非公開変数
    /// <summary>
    /// Entries in registration order; order matters because a finishing forced entry clears only
    /// same-id forced entries at lower indices.
    /// </summary>
    protected  List<stTransitionPosInfo>	m_execPosInfo	= new List<stTransitionPosInfo>();
    protected  List<stTransitionRotInfo>	m_execRotInfo	= new List<stTransitionRotInfo>();
    #endregion

    //--------------------------------------------

    public void Update()
    {
        // This class is not a MonoBehaviour, so nothing calls Update automatically; position is
        // always processed before rotation.
        CalcPos();
        CalcRot();
    }
    // ポジションの計算
    protected void CalcPos()
    {
        if (m_execPosInfo == null) return;

        // The count is read once, so entries appended during this pass, for example by a
        // m_loopFunc callback that registers a new transition, are first processed next frame.
        int count = m_execPosInfo.Count;

        for (int i = 0; i < count; i++)
        {
            // Entries whose target is null or destroyed are skipped but stay in the list unless
            // something flags them.
            if (m_execPosInfo[i].m_commonInfo.m_targetObject != null)
            {
                // A finished forced entry reapplies m_forceVec on every frame, holding the object
                // at its end even if other code moves it; a finished non-forced entry does nothing
                // until swept.
                if (!m_execPosInfo[i].m_commonInfo.m_isTrans)
                {
                    // 補完が終わった
                    if (m_execPosInfo[i].m_commonInfo.m_isForce)
                    {
                        // 補間移動途中で終わったとき強制移動
                        m_execPosInfo[i].m_commonInfo.m_targetObject.transform.localPosition = m_execPosInfo[i].m_forceVec;
                    }
                }
                else
                {
                    float tt = 0f;
                    // A zero duration makes the ratio 1 at once, so the transition completes on
                    // its first frame without dividing by zero.
                    if (m_execPosInfo[i].m_commonInfo.m_totalTime == 0f)
                    {
                        tt = 1f;
                    }
                    else
                    {
                        // 値の算出
                        tt = m_execPosInfo[i].m_commonInfo.m_time / m_execPosInfo[i].m_commonInfo.m_totalTime;
                    }

                    // The ratio is taken before time advances, so the first frame uses 0 and shows
                    // the start. Example: 1 s total at 0.4 s per frame gives ratios 0, 0.4, 0.8,
                    // 1.2; Lerp clamps the last to the end and the transition finishes.
                    m_execPosInfo[i].m_commonInfo.m_targetObject.transform.localPosition = CalcVec(i, tt);
                    m_execPosInfo[i].m_commonInfo.m_time += Time.deltaTime;

                    if (tt >= 1f)
                    {
                        // 補完が終わった
                        m_execPosInfo[i].m_commonInfo.m_isTrans = false;

                        // Non-forced entries are flagged for removal; forced ones stay, record
                        // their end value once and pin the object to it on later frames.
                        if (!m_execPosInfo[i].m_commonInfo.m_isForce)
                        {
                            // 強制終了された時にデータを削除する
                            m_execPosInfo[i].m_commonInfo.m_isDelete = true;
                        }
                        else
                        {
                            // The end delegate is evaluated once more here, so the pinned value is
                            // the end as it stands at completion.
                            m_execPosInfo[i].m_forceVec = m_execPosInfo[i].m_calcEnd(m_execPosInfo[i]);

                            // 前にある、強制終了タイプの補間を削除する
                            for (int j = 0; j < i; j++)
                            {
                                // 削除フラグを立てる
                                int execInfoId = m_execPosInfo[i].m_commonInfo.m_id;
                                int id = m_execPosInfo[j].m_commonInfo.m_id;

                                // Only lower-index entries with the same id that are already
                                // finished and forced are flagged, so a newer forced entry that
                                // finishes replaces older pinning entries of that id.
                                if (execInfoId == id && !m_execPosInfo[j].m_commonInfo.m_isTrans && m_execPosInfo[j].m_commonInfo.m_isForce)
                                {
                                    m_execPosInfo[j].m_commonInfo.m_isDelete = true;
                                }
                            }
                        }
                        // ループ中だったら
                        if (m_execPosInfo[i].m_commonInfo.m_loopFunc != null)
                        {
                            // Runs after this entry's flags are updated, so the callback already
                            // sees it as finished.
                            m_execPosInfo[i].m_commonInfo.m_loopFunc();
                        }
                    }
                }
            }
        }

        // 削除
        for (int i = 0; i < m_execPosInfo.Count; i++)
        {
            if (m_execPosInfo[i].m_commonInfo.m_isDelete)
            {
                // Decrementing i after RemoveAt revisits the index that the next element has
                // shifted into.
                m_execPosInfo.RemoveAt(i);
                i--;
            }
        }

    }

    // ベクトルの計算
    // a_iIndex : 配列のインデックス a_tt : 時間の比率
    protected Vector3 CalcVec(int a_iIndex, float a_tt)
    {
        // An unrecognized move type returns this zero vector.
        Vector3 newVec = new Vector3();

        switch (m_execPosInfo[a_iIndex].m_commonInfo.m_moveType)
        {
            case (int)eMOVE_TYPE.eMT_LERP:
                // m_calcEnd is called on every frame, so a changing end point is followed.
                newVec = Vector3.Lerp(m_execPosInfo[a_iIndex].m_startVec, m_execPosInfo[a_iIndex].m_calcEnd(m_execPosInfo[a_iIndex]), a_tt);
                break;
            case (int)eMOVE_TYPE.eMT_SLERP:
                newVec = Vector3.Lerp(m_execPosInfo[a_iIndex].m_startVec, m_execPosInfo[a_iIndex].m_calcEnd(m_execPosInfo[a_iIndex]), Mathf.Pow(a_tt, m_fLerpCoeff));
                // The start is overwritten with the result, so the next frame lerps from the new
                // position; each frame covers ratio^4 of the remaining distance, so the motion
                // starts slowly and speeds up, reaching the end once the ratio hits 1.
                m_execPosInfo[a_iIndex].m_startVec = newVec;
                break;
            case (int)eMOVE_TYPE.eMT_SHAKE:
                newVec = GetShakeVector3(m_execPosInfo[a_iIndex].m_startVec, m_execPosInfo[a_iIndex].m_calcEnd(m_execPosInfo[a_iIndex]), a_tt, m_execPosInfo[a_iIndex].m_commonInfo.m_coeff);
                // The shake is centred on the start, not the end; z is put back to the start's z
                // so the shake stays in the x-y plane.
                newVec.z = m_execPosInfo[a_iIndex].m_startVec.z;
                break;
            case (int)eMOVE_TYPE.eMT_PITCHING:
                newVec = GetShakeVector3(m_execPosInfo[a_iIndex].m_startVec, m_execPosInfo[a_iIndex].m_calcEnd(m_execPosInfo[a_iIndex]), a_tt, m_execPosInfo[a_iIndex].m_commonInfo.m_coeff);
                newVec.x = m_execPosInfo[a_iIndex].m_startVec.x;
                // Restoring x and z from the start leaves only y shaking.
                newVec.z = m_execPosInfo[a_iIndex].m_startVec.z;
                break;
            case (int)eMOVE_TYPE.eMT_ROLLING:
                newVec = GetShakeVector3(m_execPosInfo[a_iIndex].m_startVec, m_execPosInfo[a_iIndex].m_calcEnd(m_execPosInfo[a_iIndex]), a_tt, m_execPosInfo[a_iIndex].m_commonInfo.m_coeff);
                newVec.y = m_execPosInfo[a_iIndex].m_startVec.y;
                // Restoring y and z from the start leaves only x shaking.
                newVec.z = m_execPosInfo[a_iIndex].m_startVec.z;
                break;
        }

        return newVec;
    }

    // シェイクタイプのvectorを取得
    protected Vector3 GetShakeVector3(Vector3 a_start, Vector3 a_end, float a_tt, float a_coeff)
    {
        Vector3 newVec = new Vector3();

        // Returns the end once the ratio reaches 1; before that, the start plus a random point
        // inside a sphere of radius a_coeff, so with 0.1 no component strays more than 0.1.
        // Offsets never accumulate, because each frame begins again from a_start.
        if (a_tt >= 1f)
        {
            newVec = a_end;
        }
        else
        {
            newVec = a_start + Random.insideUnitSphere * a_coeff;
        }
        return newVec;
    }

    // 回転の計算
    protected virtual void CalcRot()
    {
        // Mirrors CalcPos step for step, but every rotation write and the end-value capture go
        // through the virtual SetRotation, SetRotationForce and CalcRotationForce, so a subclass
        // can change where the rotation is applied.
        if (m_execRotInfo == null) return;

        int count = m_execRotInfo.Count;

        for (int i = 0; i < count; i++)
        {
            if (m_execRotInfo[i].m_commonInfo.m_targetObject != null)
            {
                if (!m_execRotInfo[i].m_commonInfo.m_isTrans)
                {
                    // 補完が終わった
                    if (m_execRotInfo[i].m_commonInfo.m_isForce)
                    {
                        // 補間移動途中で終わったとき強制移動
                        SetRotationForce(i);
                    }
                }
                else
                {
                    float tt = 0f;
                    if (m_execRotInfo[i].m_commonInfo.m_totalTime == 0f)
                    {
                        tt = 1f;
                    }
                    else
                    {
                        // 値の算出
                        tt = m_execRotInfo[i].m_commonInfo.m_time / m_execRotInfo[i].m_commonInfo.m_totalTime;
                    }

                    // As with position, the ratio is read before time advances, and a zero
                    // duration gives ratio 1 and finishes in one frame.
                    SetRotation(i, CalcQua(i, tt));
                    m_execRotInfo[i].m_commonInfo.m_time += Time.deltaTime;

                    if (tt >= 1f)
                    {
                        // 補完が終わった
                        m_execRotInfo[i].m_commonInfo.m_isTrans = false;

                        if (!m_execRotInfo[i].m_commonInfo.m_isForce)
                        {
                            // 強制終了された時にデータを削除する
                            m_execRotInfo[i].m_commonInfo.m_isDelete = true;
                        }
                        else
                        {
                            // By default this calls m_calcEnd once more, so the pinned rotation is
                            // the end as it stands at completion.
                            m_execRotInfo[i].m_forceQua = CalcRotationForce(i);

                            // 前にある、強制終了タイプの補間を削除する
                            for (int j = 0; j < i; j++)
                            {
                                // 削除フラグを立てる
                                int execInfoId = m_execRotInfo[i].m_commonInfo.m_id;
                                int id = m_execRotInfo[j].m_commonInfo.m_id;

                                // Same rule as for position: older finished forced entries with
                                // this id stop pinning once a newer one finishes.
                                if (execInfoId == id && !m_execRotInfo[j].m_commonInfo.m_isTrans && m_execRotInfo[j].m_commonInfo.m_isForce)
                                {
                                    m_execRotInfo[j].m_commonInfo.m_isDelete = true;
                                }
                            }
                        }
                        // ループ中だったら
                        if (m_execRotInfo[i].m_commonInfo.m_loopFunc != null)
                        {
                            m_execRotInfo[i].m_commonInfo.m_loopFunc();
                        }
                    }
                }
            }
        }

        // 削除
        for (int i = 0; i < m_execRotInfo.Count; i++)
        {
            if (m_execRotInfo[i].m_commonInfo.m_isDelete)
            {
                // Decrementing i revisits the element that shifted into the removed slot.
                m_execRotInfo.RemoveAt(i);
                i--;
            }
        }
    }

    // 強制補間変換の計算
    protected virtual Quaternion CalcRotationForce(int a_index)
    {
        // Default end capture for forced rotations; subclasses may override it.
        return m_execRotInfo[a_index].m_calcEnd(m_execRotInfo[a_index]);
    }
    // 回転したあと強制セット
    protected virtual void SetRotationForce(int a_index)
    {
        // Reapplies the stored end rotation through SetRotation, so any override of SetRotation
        // applies here too.
        SetRotation(a_index, m_execRotInfo[a_index].m_forceQua);
    }

    // 回転を移動させる処理
    protected virtual void SetRotation(int a_index, Quaternion a_qua)
    {
        // Writes local rotation, so the result is relative to the parent.
        m_execRotInfo[a_index].m_commonInfo.m_targetObject.transform.localRotation = a_qua;
    }

    // クオータニオンを取得
    protected Quaternion CalcQua(int a_iIndex, float a_tt)
    {
        // An unrecognized move type returns this default-constructed Quaternion.
        Quaternion newQua = new Quaternion();

        switch (m_execRotInfo[a_iIndex].m_commonInfo.m_moveType)
        {
            case (int)eMOVE_TYPE.eMT_LERP:
                newQua = Quaternion.Lerp(m_execRotInfo[a_iIndex].m_startQua, m_execRotInfo[a_iIndex].m_calcEnd(m_execRotInfo[a_iIndex]), a_tt);
                break;
            case (int)eMOVE_TYPE.eMT_SLERP:
                newQua = Quaternion.Lerp(m_execRotInfo[a_iIndex].m_startQua, m_execRotInfo[a_iIndex].m_calcEnd(m_execRotInfo[a_iIndex]), Mathf.Pow(a_tt, m_fLerpCoeff));
                // As for position, the start chases the result on every frame, combined with the
                // fourth-power ratio.
                m_execRotInfo[a_iIndex].m_startQua = newQua;
                break;
            case (int)eMOVE_TYPE.eMT_SHAKE:
                // Shake types work on Euler angles: the start's angles plus a random offset of
                // radius m_coeff, or the end's angles once the ratio reaches 1; each case then
                // reads the angles back, restores some axes from the start and writes them again,
                // and z always comes from the start.
                newQua.eulerAngles = GetShakeVector3(m_execRotInfo[a_iIndex].m_startQua.eulerAngles, m_execRotInfo[a_iIndex].m_calcEnd(m_execRotInfo[a_iIndex]).eulerAngles, a_tt, m_execRotInfo[a_iIndex].m_commonInfo.m_coeff);
                Vector3 newVec = newQua.eulerAngles;
                newVec.z = m_execRotInfo[a_iIndex].m_startQua.eulerAngles.z;
                newQua.eulerAngles = newVec;
                break;
            case (int)eMOVE_TYPE.eMT_PITCHING:
                newQua.eulerAngles = GetShakeVector3(m_execRotInfo[a_iIndex].m_startQua.eulerAngles, m_execRotInfo[a_iIndex].m_calcEnd(m_execRotInfo[a_iIndex]).eulerAngles, a_tt, m_execRotInfo[a_iIndex].m_commonInfo.m_coeff);
                newVec = newQua.eulerAngles;
                // Restoring x and z leaves only the y angle shaking.
                newVec.x = m_execRotInfo[a_iIndex].m_startQua.eulerAngles.x;
                newVec.z = m_execRotInfo[a_iIndex].m_startQua.eulerAngles.z;
                newQua.eulerAngles = newVec;
                break;
            case (int)eMOVE_TYPE.eMT_ROLLING:
                newQua.eulerAngles = GetShakeVector3(m_execRotInfo[a_iIndex].m_startQua.eulerAngles, m_execRotInfo[a_iIndex].m_calcEnd(m_execRotInfo[a_iIndex]).eulerAngles, a_tt, m_execRotInfo[a_iIndex].m_commonInfo.m_coeff);
                newVec = newQua.eulerAngles;
                // Restoring y and z leaves only the x angle shaking.
                newVec.y = m_execRotInfo[a_iIndex].m_startQua.eulerAngles.y;
                newVec.z = m_execRotInfo[a_iIndex].m_startQua.eulerAngles.z;
                newQua.eulerAngles = newVec;
                break;
        }

        return newQua;
    }

    // 終了したかをだす
    public bool IsEndPos(int a_id)
    {
        for (int i = 0; i < m_execPosInfo.Count; i++)
        {
            // Returns true when no entry with this id is still moving, including when none exist
            // or all were deleted; finished forced entries that still pin the object count as
            // ended.
            if (m_execPosInfo[i].m_commonInfo.m_id == a_id && m_execPosInfo[i].m_commonInfo.m_isTrans)
            {
                return false;
            }
        }

        return true;
    }

    // 終了したかをだす
    public bool IsEndRot(int a_id)
    {
        for (int i = 0; i < m_execRotInfo.Count; i++)
        {
            if (m_execRotInfo[i].m_commonInfo.m_id == a_id && m_execRotInfo[i].m_commonInfo.m_isTrans)
            {
                return false;
            }
        }

        return true;
    }

    // 終了したかをだす
    public bool IsEnd( int a_id )
    {
        // Position is checked first and short-circuits; both lists must be done for true.
        if( !IsEndPos( a_id ) )		return	false;
        if( !IsEndRot( a_id ) )		return	false;

        return  true;
    }

    //--------------------------------------------
    // 構造体を生成して保存しておく
    // 以下、遷移情報生成して配列に対して追加をする
    //--------------------------------------------
    #region ポジション

    // ３次元座標の移動情報を配列に格納
    public virtual stTransitionPosInfo SetTransitionPosInfo(int a_id,	GameObject	a_target,
															float a_fTotalTime,		CalcVectorFunc a_vecFunc,
															int a_iType,			LoopFunc a_loopFunc,
															float a_fCoeff,			bool a_IsForce,
															bool a_IsOverwrite )
    {
        // Registers nothing and returns null when the target is null, so callers must check the
        // result.
        if (a_target == null) return null;

        // Created through the virtual factory so a subclass can supply a derived entry type.
        stTransitionPosInfo newInfo = newTransitionPosInfo();

        // The start is the local position at registration, not at the first Update.
        newInfo.m_startVec = a_target.transform.localPosition;
        newInfo.m_calcEnd = a_vecFunc;

        newInfo.m_commonInfo = new stTransitionCommonInfo();
        newInfo.m_commonInfo.m_targetObject = a_target;
        newInfo.m_commonInfo.m_id = a_id;
        newInfo.m_commonInfo.m_time = 0;
        newInfo.m_commonInfo.m_totalTime = a_fTotalTime;
        newInfo.m_commonInfo.m_loopFunc = a_loopFunc;
        newInfo.m_commonInfo.m_moveType = a_iType;
        newInfo.m_commonInfo.m_coeff = a_fCoeff;
        newInfo.m_commonInfo.m_isDelete = false;
        newInfo.m_commonInfo.m_isForce = a_IsForce;
        // The entry starts active with zero elapsed time.
        newInfo.m_commonInfo.m_isTrans = true;

        // 削除
        if (a_IsOverwrite)
        {
            // Existing entries with this id are stopped and flagged before the new one is added,
            // so the new entry is untouched; the old ones leave the list at the next CalcPos
            // sweep.
            DeleteTransitionPosInfo(a_id);
        }

        // The returned object is the same one held in the list, so the caller can adjust its
        // fields afterwards.
        m_execPosInfo.Add(newInfo);
        return newInfo;
    }
    
    // インデックス値を取得
    protected List<int> GetTransitionPosInfoIndex(int a_id)
    {
        List<int> index = new List<int>();
		
        for (int i = 0; i < m_execPosInfo.Count; i++)
        {
            // Collects only entries with this id that are already flagged for deletion; the
            // indices are valid only until the next sweep removes entries.
            if (m_execPosInfo[i].m_commonInfo.m_isDelete && m_execPosInfo[i].m_commonInfo.m_id == a_id)
            {
                index.Add(i);
            }
        }

        return index;
    }

    #endregion

    #region 回転

    // 四次元数以上の回転情報を配列へ格納
    public virtual stTransitionRotInfo SetTransitionRotInfo(int a_id, 		GameObject a_target,
															float a_fTotalTime,		CalcQuaternionFunc	a_quaFunc,
															int a_iType,			LoopFunc	a_loopFunc,
															float a_fCoeff,			bool a_IsForce,
															bool a_IsOverwrite )
    {
        if (a_target == null) return null;

        stTransitionRotInfo newInfo = newTransitionRotInfo();

        // The start is the local rotation at registration.
        newInfo.m_startQua = a_target.transform.localRotation;
        newInfo.m_calcEnd = a_quaFunc;

        newInfo.m_commonInfo = new stTransitionCommonInfo();
        newInfo.m_commonInfo.m_targetObject = a_target;
        newInfo.m_commonInfo.m_id = a_id;
        newInfo.m_commonInfo.m_time = 0;
        newInfo.m_commonInfo.m_totalTime = a_fTotalTime;
        newInfo.m_commonInfo.m_loopFunc = a_loopFunc;
        newInfo.m_commonInfo.m_moveType = a_iType;
        newInfo.m_commonInfo.m_coeff = a_fCoeff;
        newInfo.m_commonInfo.m_isDelete = false;
        newInfo.m_commonInfo.m_isForce = a_IsForce;
        newInfo.m_commonInfo.m_isTrans = true;

        // 削除
        if (a_IsOverwrite)
        {
            // Same-id rotation entries are stopped and flagged before the new one is added; the
            // virtual delete lets a subclass change this.
            DeleteTransitionRotInfo(a_id);
        }
        m_execRotInfo.Add(newInfo);
        return newInfo;
    }

    // インデックス値を取得
    protected List<int> GetTransitionRotInfoIndex(int a_id)
    {
        List<int> index = new List<int>();
        for (int i = 0; i < m_execRotInfo.Count; i++)
        {
            // Indices of flagged rotation entries with this id, valid until the next sweep.
            if (m_execRotInfo[i].m_commonInfo.m_isDelete && m_execRotInfo[i].m_commonInfo.m_id == a_id)
            {
                index.Add(i);
            }
        }
        return index;
    }

    #endregion

    #region 他

    // 補完を終了させる
    public void SkipTransitionPos(int a_id)
    {
        for (int i = 0; i < m_execPosInfo.Count; i++)
        {
            if (m_execPosInfo[i].m_commonInfo.m_id == a_id)
            {
                // On the next Update the ratio becomes 1, so the entry jumps to its end and runs
                // its finish handling and callback; entries already finished are no longer
                // animated and are unaffected.
                m_execPosInfo[i].m_commonInfo.m_time = m_execPosInfo[i].m_commonInfo.m_totalTime;
            }
        }
    }

    // 補完を終了させる
    public void SkipTransitionRot(int a_id)
    {
        for (int i = 0; i < m_execRotInfo.Count; i++)
        {
            if (m_execRotInfo[i].m_commonInfo.m_id == a_id)
            {
                // Rotation counterpart of SkipTransitionPos, taking effect on the next CalcRot.
                m_execRotInfo[i].m_commonInfo.m_time = m_execRotInfo[i].m_commonInfo.m_totalTime;
            }
        }
    }
	
    // ゲーム中の情報程度では問題ないので継承クラスに任せる
    // new をそれぞれ書く
    protected virtual stTransitionPosInfo newTransitionPosInfo() { return new stTransitionPosInfo(); }
    /// <summary>
    /// Rotation entry factory; overrides can return a derived type.
    /// </summary>
    protected virtual stTransitionRotInfo newTransitionRotInfo() { return new stTransitionRotInfo(); }

    // 補完情報の削除
    protected void DeleteTransitionPosInfo(int a_id)
    {
        for (int i = 0; i < m_execPosInfo.Count; i++)
        {
            if (m_execPosInfo[i].m_commonInfo.m_id == a_id)
            {
                m_execPosInfo[i].m_commonInfo.m_isDelete  = true;
                // Clearing m_isTrans as well makes IsEnd report the id as ended at once, though
                // removal waits for the next sweep.
                m_execPosInfo[i].m_commonInfo.m_isTrans   = false;
            }
        }
    }

    // 補完情報の削除
    protected virtual void DeleteTransitionRotInfo(int a_id)
    {
        for (int i = 0; i < m_execRotInfo.Count; i++)
        {
            if (m_execRotInfo[i].m_commonInfo.m_id == a_id)
            {
                m_execRotInfo[i].m_commonInfo.m_isDelete  = true;
                // Same as for position: the id ends at once and removal waits for the CalcRot
                // sweep.
                m_execRotInfo[i].m_commonInfo.m_isTrans   = false;
            }
        }
    }

    // ループから抜ける
    protected void SetUnloopTransitionPosInfo(int a_id)
    {
        for (int i = 0; i < m_execPosInfo.Count; i++)
        {
            if (m_execPosInfo[i].m_commonInfo.m_id == a_id)
            {
                // Only the completion callback is dropped; the transition keeps running and
                // finishes normally.
                m_execPosInfo[i].m_commonInfo.m_loopFunc = null;
            }
        }
    }

    // ループから抜ける
    protected virtual void SetUnloopTransitionRotInfo(int a_id)
    {
        for (int i = 0; i < m_execRotInfo.Count; i++)
        {
            if (m_execRotInfo[i].m_commonInfo.m_id == a_id)
            {
                // Rotation counterpart: the callback is dropped, the motion continues.
                m_execRotInfo[i].m_commonInfo.m_loopFunc = null;
            }
        }
    }
	#endregion

}
