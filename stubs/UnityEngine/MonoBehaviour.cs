// Stand-in for UnityEngine.MonoBehaviour: coroutines and Invoke, run by the player loop.
using System.Collections;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			return PlayerLoop.StartCoroutine(this, routine);
		}

		public void StopAllCoroutines() { PlayerLoop.StopCoroutines(this, c => true); }
	}
}
