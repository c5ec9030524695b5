namespace SyvaVan.Client.Infrastructure.UploadMediaService {
    using System.IO;
    using System.ServiceModel;

    /// <summary>
    /// The upload of one media file: its name travels as a header, the file as the streamed body.
    /// </summary>
    [MessageContract(WrapperName = "FileUploadMessage", WrapperNamespace = "http://tempuri.org/", IsWrapped = true)]
    public partial class FileUploadMessage {

        [MessageHeader(Namespace = "http://tempuri.org/")]
        public string FileName;

        [MessageBodyMember(Namespace = "http://tempuri.org/", Order = 0)]
        public Stream FileByteStream;

        public FileUploadMessage() {
        }

        public FileUploadMessage(string fileName, Stream fileByteStream) {
            this.FileName = fileName;
            this.FileByteStream = fileByteStream;
        }
    }

    /// <summary>
    /// The server's answer to an upload: the name the file was stored under.
    /// </summary>
    [MessageContract(WrapperName = "FileUploadResponseMessage", WrapperNamespace = "http://tempuri.org/", IsWrapped = true)]
    public partial class FileUploadResponseMessage {

        [MessageBodyMember(Namespace = "http://tempuri.org/", Order = 0)]
        public string FileName;

        public FileUploadResponseMessage() {
        }

        public FileUploadResponseMessage(string fileName) {
            this.FileName = fileName;
        }
    }
}
