/*
 * Search request sharing TrolleyFilterDTO with SearchTrolleyRequest and SearchTrolleyResetRequest.
 */
using SyvaVan.Common.TransferObjects.Despatch;

namespace SyvaVan.Common.Requests.Despatch
{
    public sealed class GetActiveDespatchTrolleyRequest: SearchEntityRequest<TrolleyFilterDTO>
    { }
}
