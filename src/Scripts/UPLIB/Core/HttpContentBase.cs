/*
 * Gives HTTP content a shared base where subclasses supply only synchronous reads as bytes, a
 * stream or a string, and the async reads and stream writes are built on those reads. Headers are
 * created on first access and disposed with the content. Writing copies the whole byte array from
 * ReadAsBytes to the stream, then flushes.
 */
using System;
using System.IO;
using Beltelio.Threading;
using Beltelio.Net.Http.Headers;



namespace Beltelio.Net.Http
{
    public abstract class HttpContentBase : IDisposable, IHttpContent
    {
        HttpContentHeaderCollection _headers;

        protected HttpContentBase() { }


        public HttpContentHeaderCollection Headers
        {
            get
            {
                // Created lazily, so content whose headers are never touched allocates no
                // collection and Dispose skips it.
                if (_headers == null)
                {
                    _headers = new HttpContentHeaderCollection();
                }
                return _headers;
            }
        }

        public virtual void Dispose()
        {
            if (_headers != null)
            {
                ((IDisposable)_headers).Dispose();
            }
        }

        public virtual Operation<byte[]> ReadAsBytesAsync()
        {
            return AsyncHelper.RunAsOperation(() => this.ReadAsBytes());
        }

        public virtual Operation<Stream> ReadAsStreamAsync()
        {
            return AsyncHelper.RunAsOperation(() => this.ReadAsStream());
        }

        public virtual Operation<string> ReadAsStringAsync()
        {
            return AsyncHelper.RunAsOperation(() => this.ReadAsString());
        }

        public virtual void WriteToStream(Stream outputStream)
        {
            if (outputStream == null) throw new ArgumentNullException("outputStream");
            if (!outputStream.CanWrite) throw new ArgumentException("Cannot write to output stream.");

            // The entire content is held in memory before writing; an empty array still writes
            // nothing and flushes.
            var buffer = this.ReadAsBytes();
            outputStream.Write(buffer, 0, buffer.Length);
            outputStream.Flush();
        }

        public virtual Operation WriteToStreamAsync(Stream outputStream)
        {
            // Bad arguments come back as faulted operations instead of being thrown to the caller.
            if (outputStream == null) return Operation.Fault(new ArgumentNullException("outputStream"));
            if (!outputStream.CanWrite) return Operation.Fault(new ArgumentException("Cannot write to output stream."));

            return AsyncHelper.RunAsOperation(() => { this.WriteToStream(outputStream); });
        }

        public abstract byte[] ReadAsBytes();

        public abstract Stream ReadAsStream();

        public abstract string ReadAsString();
    }
}
