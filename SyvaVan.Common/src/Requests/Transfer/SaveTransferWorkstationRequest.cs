/*
 * SaveEntityRequest specialised to TransferWorkstationDTO, with no members of its own.
 */
using SyvaVan.Common.TransferObjects.Transfer;

namespace SyvaVan.Common.Requests.Transfer
{
    public sealed class SaveTransferWorkstationRequest : SaveEntityRequest<TransferWorkstationDTO>
    {
    }
}
