/*
 * Sealed SaveEntityRequest carrying a DespatchTrolleySendToRepairServiceDTO, with no further
 * members.
 */
using SyvaVan.Common.TransferObjects.Despatch;

namespace SyvaVan.Common.Requests.Despatch
{
    public sealed class TrolleyRepairServiceSendRequest: SaveEntityRequest<DespatchTrolleySendToRepairServiceDTO>
    { }
}
