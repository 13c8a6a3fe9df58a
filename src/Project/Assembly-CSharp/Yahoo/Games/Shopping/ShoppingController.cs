/*
 * Sends coupon requests to a shopping web API with a bearer access token and passes the raw
 * response text or error to two callbacks. getInstance keeps one shared controller bound to the
 * first MonoBehaviour given, which WWWClient uses to run its coroutines. Each request builds a
 * fresh WWWClient whose done and fail handlers forward to OnDone and OnFail, so both must be set
 * before a response arrives.
 */
using System;
using System.Net;
using System.Text;
using System.Collections.Generic;
using UnityEngine;
using Yahoo.Games.Shopping;

namespace Yahoo.Games.Shopping
{
	public class ShoppingController : MonoBehaviour
	{
		public delegate void DoneDelegate(string result);
		public delegate void FailDelegate(string error);

		private static ShoppingController _instance;
		private static string couponDetailUrl = "https://shopping.yahooapis.jp/v2/coupon/detail_mall";
		private static string couponAddUrl = "https://shopping.yahooapis.jp/v2/coupon/obtain_mall_extended?output=json";
		/// <summary>
		/// Seconds allowed per request before WWWClient reports a timeout.
		/// </summary>
		private static int timeout = 5;

		private ShoppingController.DoneDelegate mDone;
		private ShoppingController.FailDelegate mFail;
		public ShoppingController.DoneDelegate OnDone {
			set { mDone = value; }
		}
		public ShoppingController.FailDelegate OnFail {
			set { mFail = value; }
		}
		private MonoBehaviour _monoBehaviour;

		/// <summary>
		/// Later calls ignore their argument and return the first instance.
		/// </summary>
		public static ShoppingController getInstance(MonoBehaviour mono)
		{
			if(_instance == null) {
				_instance = new ShoppingController(mono);
			}
			return _instance;
		}

		private	ShoppingController(MonoBehaviour mono)
		{
			this._monoBehaviour = mono;
		}

		private Dictionary<string, string> createRequestHeader(string accessToken)
		{
			Dictionary<string, string> headers = new Dictionary<string, string>();
			headers.Add("Content-Type","application/json;charset=\"utf-8\"");
			// Bearer scheme: the token follows a single space.
			headers.Add("Authorization","Bearer " + accessToken);
			return headers;
		}

		public void AddCoupon(string accessToken, List<string> couponIds)
		{
			WWWClient client = new WWWClient(_monoBehaviour);
			Dictionary<string, string> headers = createRequestHeader(accessToken);
			// Joins ids into a JSON array, e.g. a and b give {"couponid": ["a","b"]}; an empty
			// list gives [""].
			string data = "{\"couponid\": [\"" + string.Join("\",\"",couponIds.ToArray()) + "\"]}";

			client.Done = delegate(WWW www) { 
				mDone.Invoke(www.text);
			};
			client.Fail = delegate(string error) {
				mFail.Invoke(error);
			};

			string url = couponAddUrl;
			client.Post(url,Encoding.UTF8.GetBytes(data),headers,timeout);
		}

		public void GetCouponDetail(string accessToken, string couponId)
		{
			WWWClient client = new WWWClient(_monoBehaviour);
			Dictionary<string, string> headers = createRequestHeader(accessToken);
			client.Done = delegate(WWW www) { 
				mDone.Invoke(www.text);
			};
			client.Fail = delegate(string error) {
				mFail.Invoke(error);
			};

			// The coupon id goes in the query string, e.g. ?couponid=abc.
			string url = couponDetailUrl + "?couponid=" + couponId;
			client.Get(url,headers,timeout);
		}
	}
}
