/*
 * Turns a note button into a flick note. SetupFlickNote picks its icon sprite, rotates its arrow
 * by the flick direction, and hooks the child UIEventTrigger's press and release to OnFlickPress
 * and OnFlickRelease, passing this button as the argument. Press stores a judge result and the
 * touch position in the note data. Release compares the movement with m_FlickVec and hands m_Judge
 * the stored result, or 0 for a wrong or tied direction. m_bOnPress links both handlers and
 * OnUpdate, which calls a miss once the press lasts 0.3 seconds.
 */
using UnityEngine;

public class CFlickNote : CNoteButton
{
	private bool m_bOnPress;
	private float m_fPressTime;

	public CFlickNote() { }

	public void SetupFlickNote(int a_texIndex, CNoteData a_data)
	{
		UISprite l_BackIcon = transform.gameObject.FindDeep("BackIcon").GetComponent<UISprite>();
		l_BackIcon.spriteName = l_BackIcon.atlas.spriteList[a_texIndex].name;

		GameObject l_ArrowObj = transform.gameObject.FindDeep("Arrow");
		// Each step of m_FlickVec turns the arrow 90 degrees about Z; for example, 2 gives 180.
		l_ArrowObj.transform.localRotation = Quaternion.AngleAxis(90f * a_data.m_FlickVec, new Vector3(0, 0, 1));

		CNoteButton l_Button = GetComponent<CNoteButton>();
		UIEventTrigger l_EventTrigger = GetComponentInChildren<UIEventTrigger>();

		//イベント追加
		EventDelegate l_Work1 = new EventDelegate();
		l_Work1.target = this;
		l_Work1.methodName = "OnFlickPress";
		l_EventTrigger.onPress.Add(l_Work1);
		// Binding the delegate's first parameter to the button makes OnFlickPress receive it when
		// the trigger fires.
		EventDelegate.Parameter l_WorkParam1 = l_Work1.parameters[0];
		l_WorkParam1.obj = l_Button;

		//イベント追加
		EventDelegate l_Work2 = new EventDelegate();
		l_Work2.target = this;
		l_Work2.methodName = "OnFlickRelease";
		l_EventTrigger.onRelease.Add(l_Work2);
		EventDelegate.Parameter l_WorkParam2 = l_Work2.parameters[0];
		l_WorkParam2.obj = l_Button;

		a_data.m_JudgeSprite = transform.gameObject.FindDeep("Judge").GetComponent<UISprite>();
		a_data.m_Animator = gameObject.GetComponent<Animator>();

		l_Button.m_NoteData = a_data;

		m_MarkerIndex = a_texIndex;

		m_NoteTypeIndex = CMonoSingleton<CTableManager>.Instance.m_MstInputKind.GetKindData("フリック").id;
	}



	public void OnFlickPress(CNoteButton a_Object)
	{
		if (m_Anim.GetBool("Miss") || m_Anim.GetBool("Judge"))
		{
			return;
		}

		// A second press before release is ignored, so the stored press judge and position are not
		// overwritten.
		if (m_bOnPress)
		{
			return;
		}

		int l_Frame = m_Judge.GetFrame();

		//押した時点で判定しておく
		a_Object.m_NoteData.m_PressJudge = m_Judge.PressJudgeFrame(l_Frame, a_Object);
		a_Object.m_NoteData.m_PressVec = GetInputPosition();

		TweenPosition[] l_TweenPos = a_Object.GetComponentsInChildren<TweenPosition>();
		for (int i = 0; i < l_TweenPos.Length; i++)
		{
			l_TweenPos[i].m_bPause = true;
		}

        m_bOnPress = true;

		Debug.Log("OnFlickPress");

		SetParameter(l_Frame, true);
	}

	public void OnFlickRelease(CNoteButton a_Object)
	{
		if (m_Anim.GetBool("Miss") || m_Anim.GetBool("Judge"))
		{
			return;
		}

		CMonoSingleton<CSoundManager>.Instance.Play(CSoundManager.eSoundType.eST_SE, 7);

		int l_Frame = 0;
		//持ち上げた位置を取得
		Vector2 l_V = GetInputPosition();
		//外積
		float l_Ba = a_Object.m_NoteData.m_PressVec.x - l_V.x;
		float l_Se = a_Object.m_NoteData.m_PressVec.y - l_V.y;
		//フリック情報
		int l_Vec = a_Object.m_NoteData.m_FlickVec;
		// The axis with the larger movement decides the direction. Press (100,100) and release
		// (110,160) give an x diff of -10 and a y diff of -60. The y axis dominates and is
		// negative, so only m_FlickVec 0 scores. Equal axes leave l_Frame at 0.
		if (System.Math.Abs(l_Se) > System.Math.Abs(l_Ba))
		{
			if (l_Se < 0.0f)
			{
				if (l_Vec == 0)
				{
					l_Frame = a_Object.m_NoteData.m_PressJudge;
				}
			}
			else if (l_Se > 0.0f)
			{
				if (l_Vec == 2)
				{
					l_Frame = a_Object.m_NoteData.m_PressJudge;
				}
			}
		}
		else if (System.Math.Abs(l_Se) < System.Math.Abs(l_Ba))
		{
			if (l_Ba < 0.0f)
			{
				if (l_Vec == 3)
				{
					l_Frame = a_Object.m_NoteData.m_PressJudge;
				}
			}
			else if (l_Ba > 0.0f)
			{
				if (l_Vec == 1)
				{
					l_Frame = a_Object.m_NoteData.m_PressJudge;
				}
			}
		}

		m_Judge.Judge(l_Frame, a_Object);

		SSMoveEnd();

		m_bOnPress = false;

		Debug.Log("OnFlickRelease");

		SetParameter(m_Judge.GetFrame(), false);

		// Disabling the collider stops further input on a note that has been judged.
		m_Collider.enabled = false;
	}

	//アップデート
	protected override void OnUpdate()
	{
		if (m_bOnPress)
		{
			m_fPressTime += Time.deltaTime;
			//判定時間を過ぎたらMISS判定
			if (!m_Anim.GetBool("Miss") && 
				!m_Anim.GetBool("Judge"))
			{
				if (m_fPressTime >= 0.3f)
				{
					OnMissJudge(this);
				}
			}
		}
	}

	protected override void PrevGoodOver()
	{
		if (!m_Anim.GetBool("Miss") && !m_Anim.GetBool("Judge"))
		{
			OnMissJudge(this);

			m_Collider.enabled = false;
		}
	}
}
