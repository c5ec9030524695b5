using SyvaVan.Common.TransferObjects.Core;

namespace SyvaVan.Common.Requests.Core
{
    /// <summary>
    /// Identifies an operator from the credentials scanned; the reply carries the operator's
    /// permissions.
    /// </summary>
    public sealed class AttemptOperatorScanRequest : CustomRequest
    {
        public OperatorScanCredentialsDTO Credentials { get; set; }
    }
}
