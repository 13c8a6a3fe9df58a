/*
 * A content with no body. Each read returns an empty value, and every call shares one zero-length
 * byte array instead of allocating.
 */
using System;
using System.IO;
using Beltelio;
using Beltelio.Net.Http;
using Beltelio.Net.Http.Headers;

namespace Solnelix.Net.Http
{
	public sealed class HttpEmptyContent : HttpContentBase
	{
		private static byte[] _sEmptyBytes = new byte[0];

		public HttpEmptyContent()
		{ }

		public override byte[] ReadAsBytes()
		{
			return _sEmptyBytes;
		}

		public override Stream ReadAsStream()
		{
			return Stream.Null;
		}

		public override string ReadAsString()
		{
			return String.Empty;
		}
	}
}
