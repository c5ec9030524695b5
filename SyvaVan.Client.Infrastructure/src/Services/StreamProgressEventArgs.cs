namespace SyvaVan.Client.Infrastructure.Services
{
    using System;

    /// <summary>
    /// Progress of a stream being read: the bytes read so far out of Length.
    /// </summary>
    public sealed class StreamProgressEventArgs : EventArgs
    {
        public StreamProgressEventArgs(long bytesRead, long length)
        {
            BytesRead = bytesRead;
            Length = length;
        }

        public long BytesRead { get; private set; }

        public long Length { get; private set; }

        /// <summary>
        /// 0 to 100; 0 while the length is unknown.
        /// </summary>
        public int ProgressPercentage
        {
            get { return Length > 0 ? (int)(BytesRead * 100 / Length) : 0; }
        }
    }
}
