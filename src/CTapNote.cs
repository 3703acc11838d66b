/*
 * Gives a tap note its behaviour: one press is judged, scored and closed at once. SetupTapNote
 * wires only the press event and fills CNoteData. PrevGoodOver counts a miss if the note is still
 * unjudged when the base class calls it. OnUpdate is empty because a tap has no held phase.
 */
using UnityEngine;

public class CTapNote : CNoteButton
{
	public void SetupTapNote(int a_texIndex, CNoteData a_data)
	{
		UISprite component = base.gameObject.FindDeep("BackIcon", true).GetComponent<UISprite>();
		component.spriteName = component.atlas.spriteList[a_texIndex].name;
		CNoteButton component2 = base.GetComponent<CNoteButton>();
		UIEventTrigger componentInChildren = base.GetComponentInChildren<UIEventTrigger>();
		EventDelegate eventDelegate = new EventDelegate();
		eventDelegate.target = this;
		eventDelegate.methodName = "OnTapPress";
		componentInChildren.onPress.Add(eventDelegate);
		EventDelegate.Parameter parameter = eventDelegate.parameters[0];
		parameter.obj = component2;
		a_data.m_JudgeSprite = base.gameObject.FindDeep("Judge", true).GetComponent<UISprite>();
		a_data.m_Animator = base.gameObject.GetComponent<UnityEngine.Animator>();
		component2.m_NoteData = a_data;
		this.m_MarkerIndex = a_texIndex;
		this.m_NoteTypeIndex = CMonoSingleton<CTableManager>.Instance.m_MstInputKind.GetKindData("タップ").id;
	}

	public void OnTapPress(CNoteButton a_Object)
	{
		// Unlike hold and slide, there is no Press check, since the first press settles the note
		// and a judged note is skipped.
		if (this.m_Anim.GetBool("Miss") || this.m_Anim.GetBool("Judge"))
		{
			return;
		}
		int frame = this.m_Judge.GetFrame();
		int judge = this.m_Judge.PressJudgeFrame(frame, a_Object);
		this.m_Judge.Judge(judge, a_Object);
		// SSMoveEnd follows scoring and comes before the parameter update; the collider is
		// disabled last so no further press arrives.
		this.SSMoveEnd();
		Debug.Log("OnTapPress");
		base.SetParameter(frame, true, false);
		this.m_Collider.enabled = false;
	}

	protected override void OnUpdate()
	{
	}

	protected override void PrevGoodOver()
	{
		if (!this.m_Anim.GetBool("Miss") && !this.m_Anim.GetBool("Judge"))
		{
			this.OnMissJudge(this);
			this.m_Collider.enabled = false;
		}
	}
}
