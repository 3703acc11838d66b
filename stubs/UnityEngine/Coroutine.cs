// Stand-in for Unity's coroutine and yield types, resumed by the player loop.
using System.Collections;

namespace UnityEngine
{
	public class YieldInstruction
	{
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour m_Owner;
		internal IEnumerator m_Routine;
		internal object m_Wait;
		internal bool m_Done;
		internal bool m_EndOfFrame;
		internal int m_Frame;
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float m_Seconds;
		public WaitForSeconds(float seconds) { m_Seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction
	{
	}

	public class AsyncOperation : YieldInstruction
	{
		/// <summary>
		/// Starts done; Unity's read-only isDone is false until the operation finishes.
		/// </summary>
		public bool isDone = true;
		public int priority;
	}
}
