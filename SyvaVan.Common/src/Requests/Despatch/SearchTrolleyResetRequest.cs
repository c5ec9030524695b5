/*
 * Search request sharing TrolleyFilterDTO with SearchTrolleyRequest and
 * GetActiveDespatchTrolleyRequest.
 */
using SyvaVan.Common.TransferObjects.Despatch;

namespace SyvaVan.Common.Requests.Despatch
{
    public sealed class SearchTrolleyResetRequest : SearchEntityRequest<TrolleyFilterDTO>
    { }
}
