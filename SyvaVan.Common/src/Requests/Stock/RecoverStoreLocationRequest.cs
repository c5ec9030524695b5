/*
 * Sealed recover request; every member comes from RecoverEntityRequest, and dispatch is by type.
 */
using Agatha.Common;
using SyvaVan.Common.TransferObjects.Admin;
using SyvaVan.Common.TransferObjects.Stock;

namespace SyvaVan.Common.Requests.Stock
{
    public sealed class RecoverStoreLocationRequest : RecoverEntityRequest { }
}
