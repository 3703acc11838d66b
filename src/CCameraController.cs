using UnityEngine;
//----------------------------------------------
//	CCameraController.cs
//      カメラモーション制御
//----------------------------------------------

/// <summary>
/// Sits on the camera rig and plays a camera motion (an animator controller loaded by id) on its
/// own Animator through a CMotion, which it updates each frame.
/// </summary>
public class CCameraController : MonoBehaviour
{
	private CMotion m_Motion = new CMotion();

	/// <summary>
	/// カメラモーション読み込み開始
	/// </summary>
	public void LoadMotion(int a_iMotionID)
	{
		// モーションはAnimatorに乗せるので無ければ付ける
		if (GetComponent<Animator>() == null)
		{
			gameObject.AddComponent<Animator>();
		}
		m_Motion.LoadMotion(gameObject, a_iMotionID);
	}

	public bool IsLoadEnd()
	{
		return m_Motion.IsLoadEnd();
	}

	void Update()
	{
		m_Motion.Update();
	}

	// 再生
	public void Play()
	{
		m_Motion.PlayMotion();
	}

	// 停止
	public void Stop()
	{
		m_Motion.StopMotion();
	}

	/// <summary>
	/// 指定秒へスキップ
	/// </summary>
	public void SkipMotion(float a_fTime)
	{
		Animator anim = m_Motion.GetAnimator();
		if (anim == null)
		{
			return;
		}
		// 今のステートを秒から正規化時間に直して再生し直す
		AnimatorStateInfo info = anim.GetCurrentAnimatorStateInfo(0);
		if (info.length <= 0.0f)
		{
			return;
		}
		anim.Play(info.shortNameHash, 0, a_fTime / info.length);
	}

	/// <summary>
	/// 指定回数再生し終えたか
	/// </summary>
	public bool IsEndMotion(int a_iLoopNum)
	{
		return m_Motion.isMotionEnd(a_iLoopNum);
	}

	public void ChangeMotion(int a_iParamIndex, float a_fTime = -1.0f)
	{
		m_Motion.ChangeMotion(a_iParamIndex, a_fTime);
	}

	// 解放
	public void Release()
	{
		m_Motion.Release();
	}
}
