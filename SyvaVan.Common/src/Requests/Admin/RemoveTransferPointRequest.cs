using Agatha.Common;

namespace SyvaVan.Common.Requests.Admin
{

    /// <summary>
    /// A removed transfer point can be brought back with RecoverTransferPointRequest.
    /// </summary>
    public sealed class RemoveTransferPointRequest : RemoveEntityRequest
    {
    }

}
