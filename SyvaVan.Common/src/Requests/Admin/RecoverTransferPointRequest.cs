using Agatha.Common;

namespace SyvaVan.Common.Requests.Admin
{
    /// <summary>
    /// Restores a transfer point that RemoveTransferPointRequest removed.
    /// </summary>
    public sealed class RecoverTransferPointRequest : RecoverEntityRequest
    {
    }
}
