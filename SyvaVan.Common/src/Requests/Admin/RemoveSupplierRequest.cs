using Agatha.Common;
namespace SyvaVan.Common.Requests.Admin
{

    /// <summary>
    /// Removing a supplier can be undone with RecoverSupplierRequest.
    /// </summary>
    public sealed class RemoveSupplierRequest : RemoveEntityRequest
    {
    }

}
