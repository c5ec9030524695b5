/*
 * Forwards upload requests to a WCF service channel, either synchronously or through the Begin/End
 * asynchronous pair, and is exported to MEF so that each import gets its own client instance.
 */
namespace SyvaVan.Client.Infrastructure.UploadMediaService {
    using System;
    using System.ComponentModel.Composition;
    using System.ServiceModel;

    /// <summary>
    /// WCF client of the server's upload service, configured by the
    /// "UploadMediaService.IUploadMediaService" endpoint of the application configuration.
    /// </summary>
    [Export(typeof(IUploadMediaService))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public partial class UploadMediaServiceClient : ClientBase<IUploadMediaService>, IUploadMediaService {

        public UploadMediaServiceClient() {
        }

        /// <summary>
        /// Selects the named endpoint element from the configuration instead of the default one.
        /// </summary>
        public UploadMediaServiceClient(string endpointConfigurationName) :
                base(endpointConfigurationName) {
        }

        public FileUploadResponseMessage UploadFile(FileUploadMessage request) {
            return base.Channel.UploadFile(request);
        }

        public IAsyncResult BeginUploadFile(FileUploadMessage request, AsyncCallback callback, object asyncState) {
            return base.Channel.BeginUploadFile(request, callback, asyncState);
        }

        /// <summary>
        /// Takes the IAsyncResult that BeginUploadFile returned, usually inside its callback, and
        /// blocks until the response arrives.
        /// </summary>
        public FileUploadResponseMessage EndUploadFile(IAsyncResult result) {
            return base.Channel.EndUploadFile(result);
        }
    }
}
