// Stand-in for CielaSpike's Thread Ninja: StartCoroutineAsync runs the routine as a normal coroutine on the main loop; JumpToUnity and JumpBack are plain one-frame yields.
using System.Collections;
using UnityEngine;

namespace CielaSpike
{
	public static class Ninja
	{
		/// <summary>Back to the main thread: here a plain yield.</summary>
		public static readonly object JumpToUnity = new object();

		/// <summary>Back to the background thread: here a plain yield.</summary>
		public static readonly object JumpBack = new object();
	}

	public static class ThreadNinjaMonoBehaviourExtensions
	{
		public static Coroutine StartCoroutineAsync(this MonoBehaviour behaviour, IEnumerator routine)
		{
			return behaviour.StartCoroutine(routine);
		}
	}
}
