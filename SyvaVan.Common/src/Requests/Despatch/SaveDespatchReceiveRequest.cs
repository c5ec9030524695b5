/*
 * Saves a list of DespatchReceiveDTO items through SaveEntityListRequest.
 */
using SyvaVan.Common.TransferObjects.Despatch;

namespace SyvaVan.Common.Requests.Despatch
{
    public sealed class SaveDespatchReceiveRequest: SaveEntityListRequest<DespatchReceiveDTO>
    {}
}
