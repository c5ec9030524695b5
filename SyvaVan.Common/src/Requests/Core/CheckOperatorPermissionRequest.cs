using SyvaVan.Common.Enums;
using SyvaVan.Common.TransferObjects.Core;

namespace SyvaVan.Common.Requests.Core
{
    /// <summary>
    /// Asks whether the operator with the credentials given holds one permission.
    /// </summary>
    public sealed class CheckOperatorPermissionRequest : CustomRequest
    {
        public OperatorScanCredentialsDTO Credentials { get; set; }

        public PermissionEnum ReferenceCode { get; set; }
    }
}
