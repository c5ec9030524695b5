using SyvaVan.Common.TransferObjects.Core;

namespace SyvaVan.Common.Requests.Core
{
    /// <summary>
    /// Identifies a theatre operator from the credentials scanned; the reply carries the operator's
    /// permissions.
    /// </summary>
    public sealed class AttemptTheatreOperatorScanRequest : CustomRequest
    {
        public OperatorScanCredentialsDTO Credentials { get; set; }

        /// <summary>
        /// True when the scan is made in the background rather than at the operator prompt.
        /// </summary>
        public bool BackgroundScan { get; set; }
    }
}
