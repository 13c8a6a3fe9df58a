// Stand-in for UnityEngine.MonoBehaviour (Unity engine): script component with coroutines and Invoke.
using System.Collections;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		public Coroutine StartCoroutine(IEnumerator routine) { return UnityStandIn.Scheduler.Start(this, routine, null); }
		public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }
		public Coroutine StartCoroutine(string methodName, object value) { return UnityStandIn.Scheduler.StartByName(this, methodName, value); }
		public void StopCoroutine(IEnumerator routine) { UnityStandIn.Scheduler.Stop(this, routine); }
		public void StopCoroutine(Coroutine routine) { UnityStandIn.Scheduler.Stop(this, routine); }
		public void StopCoroutine(string methodName) { UnityStandIn.Scheduler.Stop(this, methodName); }
		public void StopAllCoroutines() { UnityStandIn.Scheduler.StopAll(this); }

		public void Invoke(string methodName, float time) { UnityStandIn.Scheduler.Invoke(this, methodName, time, -1f); }
		public void InvokeRepeating(string methodName, float time, float repeatRate) { UnityStandIn.Scheduler.Invoke(this, methodName, time, repeatRate); }
		public void CancelInvoke() { UnityStandIn.Scheduler.CancelInvoke(this, null); }
		public void CancelInvoke(string methodName) { UnityStandIn.Scheduler.CancelInvoke(this, methodName); }
		public bool IsInvoking() { return UnityStandIn.Scheduler.IsInvoking(this, null); }
		public bool IsInvoking(string methodName) { return UnityStandIn.Scheduler.IsInvoking(this, methodName); }
	}
}
