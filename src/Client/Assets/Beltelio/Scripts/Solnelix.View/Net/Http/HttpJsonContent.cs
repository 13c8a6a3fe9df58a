/*
 * Wraps another content so its bytes can be decoded in a chosen encoding (UTF-8 unless given) and
 * parsed with Json.NET. Byte and stream reads go straight to the inner content, string reads
 * decode those bytes, and object reads parse that string. Each Async variant runs the same
 * synchronous read through AsyncHelper. Disposing releases the inner content, after which every
 * read throws ObjectDisposedException.
 */
using System;
using System.IO;
using System.Text;
using Beltelio;
using Beltelio.Diagnostics;
using Beltelio.Net.Http;
using Beltelio.Net.Http.Headers;
using Beltelio.Threading;
using Newtonsoft.Json;

namespace Solnelix.Net.Http
{
	public sealed class HttpJsonContent : HttpContentBase
	{
		/// <summary>
		/// A null value marks the disposed state, and ThrowIfDisposed tests exactly this field.
		/// </summary>
		private IHttpContent _innerContent;
		private Encoding _encoding;

		public HttpJsonContent(IHttpContent innerContent)
			: this(innerContent, Encoding.UTF8)
		{ }

		public HttpJsonContent(IHttpContent innerContent, Encoding encoding)
		{
			if (innerContent == null)
				throw new ArgumentNullException("innerContent");
			if (encoding == null)
				throw new ArgumentNullException("encoding");

			_innerContent = innerContent;
			_encoding = encoding;

			// The charset comes from Encoding.WebName, so the default UTF8 yields
			// "application/json; charset=utf-8".
			Headers.ContentType = new HttpMediaTypeHeaderValue("application/json") {
				CharSet = _encoding.WebName
			};
		}

		public override byte[] ReadAsBytes()
		{
			ThrowIfDisposed();

			return _innerContent.ReadAsBytes();
		}

		public override Stream ReadAsStream()
		{
			ThrowIfDisposed();

			return _innerContent.ReadAsStream();
		}

		public override string ReadAsString()
		{
			ThrowIfDisposed();

			// Decodes the whole body at once with the same encoding that was declared in the
			// header.
			byte[] bytes = ReadAsBytes();
			return _encoding.GetString(bytes);
		}

		public T ReadAsObject<T>(JsonSerializerSettings settings)
		{
			ThrowIfDisposed();

			return (T)ReadAsObject(typeof(T), settings);
		}

		public Operation<T> ReadAsObjectAsync<T>(JsonSerializerSettings settings)
		{
			// Checking before the operation starts makes an already-disposed content throw on the
			// caller's thread. The lambda checks again when it runs, so disposal after the start
			// throws inside the read.
			ThrowIfDisposed();
			return AsyncHelper.RunAsOperation(() => ReadAsObject<T>(settings));
		}

		public T ReadAsObject<T>(params JsonConverter[] converters)
		{
			ThrowIfDisposed();

			return (T)ReadAsObject(typeof(T), converters);
		}

		public Operation<T> ReadAsObjectAsync<T>(params JsonConverter[] converters)
		{
			ThrowIfDisposed();
			return AsyncHelper.RunAsOperation(() => ReadAsObject<T>(converters));
		}

		public object ReadAsObject(Type type, JsonSerializerSettings settings)
		{
			ThrowIfDisposed();

			string json = ReadAsString();
			// A malformed body makes Json.NET throw a JsonReaderException here.
			return JsonConvert.DeserializeObject(json, type, settings);
		}

		public Operation<object> ReadAsObjectAsync(Type type, JsonSerializerSettings settings)
		{
			ThrowIfDisposed();
			return AsyncHelper.RunAsOperation(() => ReadAsObject(type, settings));
		}

		public object ReadAsObject(Type type, params JsonConverter[] converters)
		{
			ThrowIfDisposed();

			var json = ReadAsString();
			return JsonConvert.DeserializeObject(json, type, converters);
		}

		public Operation<object> ReadAsObjectAsync(Type type, params JsonConverter[] converters)
		{
			ThrowIfDisposed();
			return AsyncHelper.RunAsOperation(() => ReadAsObject(type, converters));
		}

		/// <summary>
		/// Safe to call again: the inner content is released only on the first call, while
		/// base.Dispose runs on every call.
		/// </summary>
		public override void Dispose()
		{
			if (_innerContent != null)
			{
				_innerContent.Dispose();
				_innerContent = null;
			}
			base.Dispose();
		}

		private void ThrowIfDisposed()
		{
			if (_innerContent == null)
				throw new ObjectDisposedException("HttpJsonContent");
		}
	}
}
