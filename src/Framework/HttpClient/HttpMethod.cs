using System;


namespace Beltelio.Net.Http
{
	public sealed class HttpMethod : IEquatable<HttpMethod>
	{
		public const string GET = "GET";
		public const string POST = "POST";

		static readonly HttpMethod _sGet = new HttpMethod(GET);
		static readonly HttpMethod _sPost = new HttpMethod(POST);
		static readonly HttpMethod _sPut = new HttpMethod("PUT");
		static readonly HttpMethod _sDelete = new HttpMethod("DELETE");

		readonly string _method;

		public HttpMethod(string method)
		{
			if (string.IsNullOrEmpty(method))
				throw new ArgumentException("method");

			_method = method.ToUpperInvariant();
		}

		public static HttpMethod Get { get { return _sGet; } }
		public static HttpMethod Post { get { return _sPost; } }
		public static HttpMethod Put { get { return _sPut; } }
		public static HttpMethod Delete { get { return _sDelete; } }

		public string Method
		{
			get { return _method; }
		}

		public bool Equals(HttpMethod other)
		{
			return !ReferenceEquals(other, null) && other._method == _method;
		}

		public override bool Equals(object obj)
		{
			return Equals(obj as HttpMethod);
		}

		public override int GetHashCode()
		{
			return _method.GetHashCode();
		}

		public override string ToString()
		{
			return _method;
		}

		public static bool operator ==(HttpMethod left, HttpMethod right)
		{
			return ReferenceEquals(left, null) ? ReferenceEquals(right, null) : left.Equals(right);
		}

		public static bool operator !=(HttpMethod left, HttpMethod right)
		{
			return !(left == right);
		}
	}
}
