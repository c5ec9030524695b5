/*
 * Sealed SaveEntityRequest carrying a DespatchTrolleyReturnFromRepairServiceDTO, with no further
 * members.
 */
using SyvaVan.Common.TransferObjects.Despatch;

namespace SyvaVan.Common.Requests.Despatch
{
    public sealed class TrolleyRepairServiceReturnRequest: SaveEntityRequest<DespatchTrolleyReturnFromRepairServiceDTO>
    {
    }
}
