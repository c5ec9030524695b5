/*
 * Sealed SaveEntityRequest carrying a DespatchTransferDTO, with no further members.
 */
using SyvaVan.Common.TransferObjects.Despatch;

namespace SyvaVan.Common.Requests.Despatch
{
    public sealed class SaveDespatchTransferRequest: SaveEntityRequest<DespatchTransferDTO>
    {}
}
