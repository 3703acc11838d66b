/*
 * Gives a slide note its behaviour: a press starts a looping sound, and the result is scored on
 * release, drag-out or the end frame. SetupSlideNote builds one child object per slide name and
 * wires press, release and drag-out events. Like the other notes, it uses the animator bools
 * Press, Judge and Miss as state guards. LateUpdate keeps the judge object on the moving object
 * until the note is settled.
 */
using System;
using UnityEngine;

public class CSlideNote : CNoteButton
{
	/// <summary>
	/// Object moved to follow m_MoveObj each frame in LateUpdate.
	/// </summary>
	public GameObject m_JudegObj;

	public GameObject m_MoveObj;

	/// <summary>
	/// Handle of the looping slide sound, or -1 when none is playing.
	/// </summary>
	private int m_SeHandle = -1;

	public void SetupSlideNote(UnityEngine.Object a_MiddleObj, int a_texIndex, CNoteData a_data)
	{
		// Each copy sits at the origin of MiddleObj with no rotation and unit scale, named after
		// its slide name entry.
		if (a_data.m_SlideNameList.Count != 0)
		{
			GameObject gameObject = base.gameObject.FindDeep("MiddleObj", true).gameObject;
			for (int i = 0; i < a_data.m_SlideNameList.Count; i++)
			{
				GameObject gameObject2 = UnityEngine.Object.Instantiate(a_MiddleObj) as GameObject;
				gameObject2.transform.parent = gameObject.transform;
				gameObject2.transform.localPosition = Vector3.zero;
				gameObject2.transform.localRotation = Quaternion.identity;
				gameObject2.transform.localScale = Vector3.one;
				gameObject2.name = a_data.m_SlideNameList[i];
			}
		}
		UISprite component = base.gameObject.FindDeep("BackIcon", true).GetComponent<UISprite>();
		component.spriteName = component.atlas.spriteList[a_texIndex].name;
		CNoteButton component2 = base.gameObject.GetComponent<CNoteButton>();
		UIEventTrigger componentInChildren = base.gameObject.GetComponentInChildren<UIEventTrigger>();
		EventDelegate eventDelegate = new EventDelegate();
		eventDelegate.target = this;
		eventDelegate.methodName = "OnSlidePress";
		componentInChildren.onPress.Add(eventDelegate);
		EventDelegate.Parameter parameter = eventDelegate.parameters[0];
		parameter.obj = component2;
		EventDelegate eventDelegate2 = new EventDelegate();
		eventDelegate2.target = this;
		eventDelegate2.methodName = "OnSlideRelease";
		componentInChildren.onRelease.Add(eventDelegate2);
		EventDelegate.Parameter parameter2 = eventDelegate2.parameters[0];
		parameter2.obj = component2;
		EventDelegate eventDelegate3 = new EventDelegate();
		eventDelegate3.target = this;
		eventDelegate3.methodName = "OnSlideOut";
		componentInChildren.onDragOut.Add(eventDelegate3);
		EventDelegate.Parameter parameter3 = eventDelegate3.parameters[0];
		parameter3.obj = component2;
		a_data.m_JudgeSprite = base.gameObject.FindDeep("Judge", true).GetComponent<UISprite>();
		a_data.m_Animator = base.gameObject.GetComponent<UnityEngine.Animator>();
		component2.m_NoteData = a_data;
		this.m_MarkerIndex = a_texIndex;
		this.m_NoteTypeIndex = CMonoSingleton<CTableManager>.Instance.m_MstInputKind.GetKindData("スライド").id;
	}

	protected override void OnPause()
	{
		if (this.m_bPause)
		{
			this.m_Anim.speed = 0f;
		}
		else
		{
			// Unpausing always restores speed 1; no custom speed is kept for slides.
			this.m_Anim.speed = 1f;
		}
		if (this.m_SeHandle != -1)
		{
			CMonoSingleton<CSoundManager>.Instance.Pause(CSoundManager.eSoundType.eST_SE, this.m_SeHandle, this.m_bPause);
		}
	}

	public void OnSlidePress(CNoteButton a_Object)
	{
		if (this.m_Anim.GetBool("Press") || this.m_Anim.GetBool("Judge") || this.m_Anim.GetBool("Miss"))
		{
			return;
		}
		int frame = this.m_Judge.GetFrame();
		a_Object.m_NoteData.m_PressJudge = this.m_Judge.PressJudgeFrame(frame, a_Object);
		a_Object.m_Anim.SetBool("Press", true);
		this.m_SeHandle = CMonoSingleton<CSoundManager>.Instance.Play(CSoundManager.eSoundType.eST_SE, 7, 39, true, 0, true, 0);
		Debug.Log("OnSlidePress");
		base.SetParameter(frame, true, false);
	}

	public void OnSlideOut(CNoteButton a_Object)
	{
		// Dragging off the note judges it 0 at once, stops the sound and disables the collider, so
		// no later release counts.
		if (this.m_Anim.GetBool("Miss") || this.m_Anim.GetBool("Judge"))
		{
			return;
		}
		int judge = 0;
		if (this.m_SeHandle != -1)
		{
			CMonoSingleton<CSoundManager>.Instance.Stop(CSoundManager.eSoundType.eST_SE, this.m_SeHandle);
			this.m_SeHandle = -1;
		}
		this.m_Judge.Judge(judge, a_Object);
		Debug.Log("OnSlideOut");
		base.SetParameter(this.m_Judge.GetFrame(), false, false);
		this.m_Collider.enabled = false;
	}

	public void OnSlideRelease(CNoteButton a_Object)
	{
		if (this.m_Anim.GetBool("Miss") || this.m_Anim.GetBool("Judge"))
		{
			return;
		}
		int frame = this.m_Judge.GetFrame();
		// Frames at or past the end frame count as judgement 3. Unlike the hold note, there is no
		// check that a press came first.
		int judge;
		if (frame >= this.m_NoteData.m_EndJustFrame)
		{
			judge = 3;
		}
		else
		{
			judge = this.m_Judge.ReleaseJudgeFrame(frame, a_Object);
		}
		int num = a_Object.m_NoteData.m_PressJudge;
		int judge2 = 0;
		// A release judgement of 0 gives a final 0; otherwise the press judgement is scored.
		if (judge != judge2)
		{
			judge2 = num;
		}
		if (this.m_SeHandle != -1)
		{
			CMonoSingleton<CSoundManager>.Instance.Stop(CSoundManager.eSoundType.eST_SE, this.m_SeHandle);
			this.m_SeHandle = -1;
		}
		this.m_Judge.Judge(judge2, a_Object);
		Debug.Log("OnSlideRelease");
		base.SetParameter(frame, false, false);
		this.m_Collider.enabled = false;
	}

	protected override void OnUpdate()
	{
		int frame = this.m_Judge.GetFrame();
		// Auto-release once the end frame passes while pressed.
		if (this.m_Anim.GetBool("Press") && !this.m_Anim.GetBool("Judge") && this.m_NoteData.m_EndJustFrame < frame)
		{
			this.OnSlideRelease(this);
			this.m_Collider.enabled = false;
		}
	}

	protected override void PrevGoodOver()
	{
		if (!this.m_Anim.GetBool("Press") && !this.m_Anim.GetBool("Judge") && !this.m_Anim.GetBool("Miss"))
		{
			this.OnMissJudge(this);
			this.m_Collider.enabled = false;
		}
	}

	private void LateUpdate()
	{
		// Stops following once judged or missed, so the judgement stays where the note ended.
		if (!this.m_Anim.GetBool("Judge") && !this.m_Anim.GetBool("Miss"))
		{
			this.m_JudegObj.transform.localPosition = this.m_MoveObj.transform.localPosition;
		}
	}
}
