/*
 * Sealed single-entity request that adds nothing to GetEntityRequest.
 */
using Agatha.Common;

namespace SyvaVan.Common.Requests.Theatre 
{
    public sealed class GetTheatreProductRequest : GetEntityRequest
    {
    }
}
