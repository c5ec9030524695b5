/*
 * Sealed single-entity request that adds nothing to GetEntityRequest.
 */
using Agatha.Common;
using SyvaVan.Common.TransferObjects.Theatre;

namespace SyvaVan.Common.Requests.Theatre
{
    public sealed class GetTheatreUserRequest : GetEntityRequest {
    }
}
