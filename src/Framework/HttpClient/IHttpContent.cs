using System;
using System.IO;

using Beltelio.Net.Http.Headers;


namespace Beltelio.Net.Http
{
	public interface IHttpContent : IDisposable
	{
		HttpContentHeaderCollection Headers { get; }

		byte[] ReadAsBytes();

		Stream ReadAsStream();

		string ReadAsString();

		Operation<byte[]> ReadAsBytesAsync();

		Operation<Stream> ReadAsStreamAsync();

		Operation<string> ReadAsStringAsync();
	}
}
