/*
 * Gives each MEF import its own WCF client (NonShared). Each method passes the call straight to
 * the channel that ClientBase builds from the endpoint configuration. GetMedia waits for the
 * stream. BeginGetMedia and EndGetMedia split the same call into the asynchronous pattern, and
 * EndGetMedia takes the IAsyncResult that BeginGetMedia returned.
 */
namespace SyvaVan.Client.Infrastructure.DownloadMediaService {
    using System;
    using System.IO;
    using System.ComponentModel.Composition;
    using System.ServiceModel;

    /// <summary>
    /// WCF client of the server's download service, configured by the
    /// "DownloadMediaService.IDownloadMediaService" endpoint of the application configuration.
    /// </summary>
    [Export(typeof(IDownloadMediaService))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public partial class DownloadMediaServiceClient : ClientBase<IDownloadMediaService>, IDownloadMediaService {

        /// <summary>
        /// With no ImportingConstructor marked, MEF creates the part through this parameterless
        /// constructor.
        /// </summary>
        public DownloadMediaServiceClient() {
        }

        public DownloadMediaServiceClient(string endpointConfigurationName) :
                base(endpointConfigurationName) {
        }

        public Stream GetMedia(string name) {
            return base.Channel.GetMedia(name);
        }

        public IAsyncResult BeginGetMedia(string name, AsyncCallback callback, object asyncState) {
            return base.Channel.BeginGetMedia(name, callback, asyncState);
        }

        public Stream EndGetMedia(IAsyncResult result) {
            return base.Channel.EndGetMedia(result);
        }
    }
}
