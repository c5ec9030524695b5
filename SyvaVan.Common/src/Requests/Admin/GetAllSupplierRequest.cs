/*
 * A sealed, memberless list request; its type alone identifies it.
 */
using Agatha.Common;
namespace SyvaVan.Common.Requests.Admin
{
    public sealed class GetAllSupplierRequest : GetEntityListRequest
    {
    }

}
