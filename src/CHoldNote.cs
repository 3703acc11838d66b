/*
 * Gives a hold note its behaviour: the judgement is set on press, but scored only when the finger
 * lifts or the hold's end frame passes. SetupHoldNote wires UI press and release events to
 * OnHoldPress and OnHoldRelease, and fills the shared CNoteData. The base class drives the
 * OnUpdate, OnPause and PrevGoodOver overrides. The animator bools Press, Judge and Miss act as
 * the note's state, and every handler checks them first so each phase runs only once. m_SeHandle
 * and m_PreAnimSpeed carry the looping sound and the hold animation speed across press, pause and
 * release.
 */
using UnityEngine;

public class CHoldNote : CNoteButton
{
	/// <summary>
	/// One-shot flag: cleared once OnUpdate has fitted the animation speed to the hold's length.
	/// </summary>
	private bool m_bSpeedSet = true;

	/// <summary>
	/// Handle of the looping sound started on press, or -1 when none is playing; release and pause
	/// use it.
	/// </summary>
	private int m_SeHandle = -1;

	/// <summary>
	/// Speed to restore when unpausing, so a resumed hold keeps the speed computed in OnUpdate
	/// rather than 1.
	/// </summary>
	private float m_PreAnimSpeed = 1f;

	public void SetupHoldNote(int a_texIndex, CNoteData a_data)
	{
		// The back icon shows the atlas sprite at a_texIndex, so the index must be within the
		// atlas sprite list.
		UISprite backIcon = base.gameObject.FindDeep("BackIcon", true).GetComponent<UISprite>();
		backIcon.spriteName = backIcon.atlas.spriteList[a_texIndex].name;
		CNoteButton noteButton = base.gameObject.GetComponent<CNoteButton>();
		UIEventTrigger eventTrigger = base.gameObject.GetComponentInChildren<UIEventTrigger>();
		EventDelegate pressDelegate = new EventDelegate();
		pressDelegate.target = this;
		pressDelegate.methodName = "OnHoldPress";
		eventTrigger.onPress.Add(pressDelegate);
		// Parameter 0 is the handler's CNoteButton argument, bound to this note's own component so
		// a_Object refers to this note.
		EventDelegate.Parameter pressParameter = pressDelegate.parameters[0];
		pressParameter.obj = noteButton;
		EventDelegate releaseDelegate = new EventDelegate();
		releaseDelegate.target = this;
		releaseDelegate.methodName = "OnHoldRelease";
		eventTrigger.onRelease.Add(releaseDelegate);
		EventDelegate.Parameter releaseParameter = releaseDelegate.parameters[0];
		releaseParameter.obj = noteButton;
		a_data.m_JudgeSprite = base.gameObject.FindDeep("Judge", true).GetComponent<UISprite>();
		a_data.m_Animator = base.gameObject.GetComponent<UnityEngine.Animator>();
		noteButton.m_NoteData = a_data;
		this.m_MarkerIndex = a_texIndex;
		this.m_NoteTypeIndex = CMonoSingleton<CTableManager>.Instance.m_MstInputKind.GetKindData("ホールド").id;
	}

	public void OnHoldPress(CNoteButton a_Object)
	{
		// Ignore repeat presses and presses on a note that is already judged or missed.
		if (this.m_Anim.GetBool("Press") || this.m_Anim.GetBool("Judge") || this.m_Anim.GetBool("Miss"))
		{
			return;
		}
		int frame = this.m_Judge.GetFrame();
		a_Object.m_NoteData.m_PressJudge = this.m_Judge.PressJudgeFrame(frame, a_Object);
		a_Object.m_Anim.SetBool("Press", true);
		// Pausing the child position tweens keeps the note in place while it is held.
		TweenPosition[] tweens = a_Object.GetComponentsInChildren<TweenPosition>();
		for (int i = 0; i < tweens.Length; i++)
		{
			tweens[i].m_bPause = true;
		}
		this.m_SeHandle = CMonoSingleton<CSoundManager>.Instance.Play(CSoundManager.eSoundType.eST_SE, 7, 38, true, 0, true, 0);
		Debug.Log("OnHoldPress");
		// Press time is only recorded here; scoring waits for OnHoldRelease.
		base.SetParameter(frame, true, false);
	}

	public void OnHoldRelease(CNoteButton a_Object)
	{
		if (this.m_Anim.GetBool("Miss") || this.m_Anim.GetBool("Judge"))
		{
			return;
		}
		int frame = this.m_Judge.GetFrame();
		// The judgement is scored only if a press was registered; a release without one just shuts
		// the note down below.
		if (a_Object.m_Anim.GetBool("Press"))
		{
			int judge;
			// Reaching the end frame counts as release judgement 3 without calling
			// ReleaseJudgeFrame, as when OnUpdate auto-releases.
			if (frame >= this.m_NoteData.m_EndJustFrame)
			{
				judge = 3;
			}
			else
			{
				judge = this.m_Judge.ReleaseJudgeFrame(frame, a_Object);
			}
			int pressJudge = a_Object.m_NoteData.m_PressJudge;
			int finalJudge = 0;
			// A release judgement of 0 forces a final judgement of 0; any other release judgement
			// leaves the press judgement as the score. E.g. press 2, release 3 gives 2; press 2,
			// release 0 gives 0.
			if (judge != finalJudge)
			{
				finalJudge = pressJudge;
			}
			if (this.m_SeHandle != -1)
			{
				CMonoSingleton<CSoundManager>.Instance.Stop(CSoundManager.eSoundType.eST_SE, this.m_SeHandle);
				this.m_SeHandle = -1;
			}
			this.m_Judge.Judge(finalJudge, a_Object);
		}
		// Resetting both speeds keeps a later unpause from restoring the hold speed.
		this.m_Anim.speed = 1f;
		this.m_PreAnimSpeed = 1f;
		Debug.Log("OnHoldRelease");
		base.SetParameter(frame, false, false);
		this.m_Collider.enabled = false;
	}

	protected override void OnPause()
	{
		if (this.m_bPause)
		{
			this.m_Anim.speed = 0f;
		}
		else
		{
			this.m_Anim.speed = this.m_PreAnimSpeed;
		}
		// The looping hold sound pauses and resumes with the game.
		if (this.m_SeHandle != -1)
		{
			CMonoSingleton<CSoundManager>.Instance.Pause(CSoundManager.eSoundType.eST_SE, this.m_SeHandle, this.m_bPause);
		}
	}

	protected override void OnUpdate()
	{
		int frame = this.m_Judge.GetFrame();
		// Auto-release once the end frame has passed while still held, so the note cannot be held
		// forever.
		if (this.m_Anim.GetBool("Press") && !this.m_Anim.GetBool("Judge") && this.m_NoteData.m_EndJustFrame < frame)
		{
			this.OnHoldRelease(this);
			this.m_Collider.enabled = false;
		}
		// When the animator first enters the HoldPress state, set its speed to targetFrameRate
		// divided by the frames left until the first release frame. E.g. release frame 90, now 60,
		// 60 fps: 30 frames left, so the speed is 1 / 0.5 = 2.
		if (this.m_bSpeedSet && !this.m_Anim.GetBool("Judge"))
		{
			AnimatorStateInfo currentAnimatorStateInfo = this.m_Anim.GetCurrentAnimatorStateInfo(0);
			if (currentAnimatorStateInfo.IsName("HoldPress"))
			{
				int releaseFrame = this.m_NoteData.m_ReleaseFrameList[0, 0];
				int speedFrame = releaseFrame - frame;
				float holdSpeed = 1f / ((float)speedFrame / (float)Application.targetFrameRate);
				Debug.Log(string.Concat(new object[]
				{
					"Hold Speed:",
					holdSpeed,
					" endJust:",
					releaseFrame,
					" SpeedFrame:",
					speedFrame,
					" NowFrame:",
					frame
				}));
				this.m_Anim.speed = holdSpeed;
				this.m_PreAnimSpeed = holdSpeed;
				this.m_bSpeedSet = false;
			}
		}
	}

	protected override void PrevGoodOver()
	{
		// Counts a miss only if the note was never pressed or judged, and resets the speed as a
		// release would.
		if (!this.m_Anim.GetBool("Press") && !this.m_Anim.GetBool("Judge") && !this.m_Anim.GetBool("Miss"))
		{
			this.OnMissJudge(this);
			this.m_Anim.speed = 1f;
			this.m_PreAnimSpeed = 1f;
			this.m_Collider.enabled = false;
		}
	}
}
