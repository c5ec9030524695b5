/*
 * Supplier requests: a search typed on SupplierFilterDTO, a memberless list request and a
 * single-entity get, each told apart only by its type.
 */
using Agatha.Common;
using SyvaVan.Common.TransferObjects.Admin;
namespace SyvaVan.Common.Requests.Admin
{
    public sealed class SearchSupplierRequest : SearchEntityRequest<SupplierFilterDTO>
    {
    }
    public sealed class GetSuppliersNotInTheatreRequest : GetEntityListRequest
    {

    }
    public sealed class GetSupplierRequest : GetEntityRequest
    {
    }
}
