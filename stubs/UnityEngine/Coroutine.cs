// Stand-in for UnityEngine.Coroutine (Unity engine): a running coroutine, which another coroutine can wait for.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal IEnumerator root;
		internal string method;
		internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal bool done;
		internal int wait;
		internal double until;
		internal object waitOn;
		internal int stepFrame = -1;
		internal Coroutine() { }
	}
}
