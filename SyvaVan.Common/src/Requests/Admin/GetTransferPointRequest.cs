/*
 * A sealed, memberless single-entity get request for transfer points.
 */
using Agatha.Common;

namespace SyvaVan.Common.Requests.Admin
{
    public sealed class GetTransferPointRequest : GetEntityRequest
    {
    }
}
