/*
 * Search request sharing TrolleyFilterDTO with SearchTrolleyResetRequest and
 * GetActiveDespatchTrolleyRequest.
 */
using SyvaVan.Common.TransferObjects.Despatch;

namespace SyvaVan.Common.Requests.Despatch
{
    public sealed class SearchTrolleyRequest: SearchEntityRequest<TrolleyFilterDTO>
    { }
}
