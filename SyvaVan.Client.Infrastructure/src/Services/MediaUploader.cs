/*
 * Uploads a file or stream to the media upload service and returns the name the service reports
 * back. The stream is wrapped in ProgressStream; the service client reads the body from it, and
 * each Read raises a progress report that Upload passes on through its own ProgressChanged event.
 * The call blocks until the service answers. The client is then closed, or aborted if the call
 * threw, and the exception is rethrown.
 */
namespace SyvaVan.Client.Infrastructure.Services
{
    using System;
    using System.ComponentModel.Composition;
    using System.IO;
    using SyvaVan.Client.Infrastructure.UploadMediaService;

    /// <summary>
    /// Uploads media files to the server's upload service and returns the name the server stored
    /// the file under. Progress is reported as the file is read.
    /// </summary>
    [Export(typeof(IMediaUploader))]
    public sealed class MediaUploader : IMediaUploader
    {
        public event EventHandler<StreamProgressEventArgs> ProgressChanged;

        public string Upload(string path, string filename)
        {
            using (FileStream stream = File.OpenRead(path))
            {
                return Upload(stream, filename);
            }
        }

        public string Upload(Stream stream, string filename)
        {
            var progressStream = new ProgressStream(stream);
            // Reports are forwarded with the uploader as sender in place of the inner
            // ProgressStream, so subscribers see the object they subscribed to.
            progressStream.ProgressChanged += (sender, e) =>
            {
                // The event is copied into a local before the null check so an unsubscribe between
                // the check and the call cannot leave a null delegate to invoke.
                EventHandler<StreamProgressEventArgs> handler = ProgressChanged;
                if (handler != null)
                {
                    handler(this, e);
                }
            };

            var client = new UploadMediaServiceClient();
            try
            {
                FileUploadResponseMessage response = client.UploadFile(new FileUploadMessage(filename, progressStream));
                client.Close();
                return response.FileName;
            }
            catch
            {
                // Abort rather than Close, because a channel faulted by the failed call cannot be
                // closed gracefully; the bare throw keeps the original exception and stack.
                client.Abort();
                throw;
            }
        }

        /// <summary>
        /// A read-only wrapper that reports how much of the inner stream has been read.
        /// </summary>
        private sealed class ProgressStream : Stream
        {
            private readonly Stream _inner;
            /// <summary>
            /// Sum of the counts returned by each Read, which doubles as Position.
            /// </summary>
            private long _bytesRead;

            public ProgressStream(Stream inner)
            {
                _inner = inner;
            }

            public event EventHandler<StreamProgressEventArgs> ProgressChanged;

            public override bool CanRead { get { return true; } }
            public override bool CanSeek { get { return false; } }
            public override bool CanWrite { get { return false; } }
            public override long Length { get { return _inner.Length; } }

            public override long Position
            {
                get { return _bytesRead; }
                set { throw new NotSupportedException(); }
            }

            public override int Read(byte[] buffer, int offset, int count)
            {
                int read = _inner.Read(buffer, offset, count);
                _bytesRead += read;

                EventHandler<StreamProgressEventArgs> handler = ProgressChanged;
                if (handler != null)
                {
                    // Example: a 2,000,000-byte seekable inner stream after reads totalling
                    // 500,000 bytes gives BytesRead 500,000 and ProgressPercentage 25. A
                    // non-seekable inner stream reports Length 0, so its percentage stays 0.
                    handler(this, new StreamProgressEventArgs(_bytesRead, _inner.CanSeek ? _inner.Length : 0));
                }

                return read;
            }

            public override void Flush()
            {
            }

            public override long Seek(long offset, SeekOrigin origin)
            {
                throw new NotSupportedException();
            }

            public override void SetLength(long value)
            {
                throw new NotSupportedException();
            }

            public override void Write(byte[] buffer, int offset, int count)
            {
                throw new NotSupportedException();
            }
        }
    }
}
