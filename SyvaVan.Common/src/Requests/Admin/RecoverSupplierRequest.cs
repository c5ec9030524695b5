using Agatha.Common;
namespace SyvaVan.Common.Requests.Admin
{
    /// <summary>
    /// Restores a supplier that RemoveSupplierRequest removed.
    /// </summary>
    public sealed class RecoverSupplierRequest : RecoverEntityRequest
    {
    }

}
