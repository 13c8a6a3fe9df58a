/*
 * Runs one HTTP GET or POST as a coroutine on a host MonoBehaviour and reports the outcome through
 * handler chains. RequestCoroutine waits on TimeoutCoroutine, then calls Fail on timeout or a WWW
 * error and Done otherwise, and finally Always if set. Handlers are added with += through
 * write-only properties, so assigning twice runs both.
 */
using System.Threading;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Yahoo.Games.Shopping
{
	public class WWWClient
	{
		public delegate void DoneDelegate(WWW www);
		public delegate void FailDelegate(string error);
		public delegate void AlwaysDelegate(WWW www);

		private WWWClient.DoneDelegate mDone;
		public WWWClient.DoneDelegate Done {
			set { mDone += value; }
		}

		private WWWClient.FailDelegate mFail;
		public WWWClient.FailDelegate Fail {
			set { mFail += value; }
		}

		private WWWClient.AlwaysDelegate mAlways;
		public WWWClient.AlwaysDelegate Always {
			set { mAlways += value; }
		}
		
		/// <summary>
		/// Set by TimeoutCoroutine and checked once the wait ends.
		/// </summary>
		private bool isTimeout;

		private MonoBehaviour _monoBehavior;

		public	WWWClient(MonoBehaviour monoBehaviour)
		{
			this._monoBehavior = monoBehaviour;
		}

		/// <summary>
		/// A null body makes the WWW send a GET.
		/// </summary>
		public void Get(string url, Dictionary<string, string> headers, float timeout)
		{
			this._monoBehavior.StartCoroutine(RequestCoroutine(url, null, headers, timeout));
		}

		public void Post(string url, byte[] body, Dictionary<string, string> headers, float timeout)
		{
			this._monoBehavior.StartCoroutine(RequestCoroutine(url, body, headers, timeout));
		}
		
		private IEnumerator RequestCoroutine(string url, byte[] data, Dictionary<string, string> headers, float timeout)
		{
			WWW www = new WWW(url,data,headers);
			
			yield return this._monoBehavior.StartCoroutine(TimeoutCoroutine(www, timeout));
			
			if(isTimeout == true)
			{
				mFail("Request Timeout.");
				
			}else{
				// Done and Fail are called without null checks, so each needs at least one handler
				// added.
				if(www.error == null) {
					mDone(www);
				}else{
					string responseHeaders = string.Empty;
					// On error the response headers are logged as key=/value= lines before Fail
					// runs.
					foreach(KeyValuePair<string,string> pair in www.responseHeaders) {
						responseHeaders += "key=" + pair.Key + "/value=" + pair.Value + "\n";
					}
					Debug.Log(responseHeaders);
					mFail(www.error);
				}
			}
			
			// Runs after any outcome, timeout included, with the WWW that may already be disposed.
			if(mAlways != null) {
				mAlways(www);
			}
		}
		
		private IEnumerator TimeoutCoroutine(WWW www, float timeout)
		{
			float startTime = Time.time;
			
			while(!www.isDone && isTimeout == false) {
				// Scaled game time is compared each frame, e.g. with timeout 5 a request still
				// pending at 5.1 s is disposed and flagged.
				if(timeout < Time.time - startTime) {
					isTimeout = true;
					www.Dispose();
					break;
				}
				yield return null;
			}
		}
	}
}
