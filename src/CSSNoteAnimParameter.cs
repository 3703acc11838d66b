/// <summary>
/// Plain data record that pairs a note's active, ended and moving flags with the current value,
/// start point and end point of a position tween.
/// </summary>
public class CSSNoteAnimParameter
{
	public class SSNoteData
	{
		public bool isActive;

		public bool isEnd;

		public bool isMove;
	}

	public class TweenPosData
	{
		public float valueX;

		public float valueY;

		public float valueZ;

		public float fromX;

		public float fromY;

		public float fromZ;

		public float toX;

		public float toY;

		public float toZ;
	}

	public SSNoteData note_data;

	public TweenPosData note_tw_data;
}
