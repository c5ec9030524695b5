/*
 * Sealed list request that adds nothing to GetEntityListRequest.
 */
using Agatha.Common;
using SyvaVan.Common.TransferObjects.Theatre;

namespace SyvaVan.Common.Requests.Theatre
{
    public sealed class GetSuppliersInTheatreRequest : GetEntityListRequest { }
}
