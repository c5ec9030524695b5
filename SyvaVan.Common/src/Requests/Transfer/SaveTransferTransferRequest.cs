/*
 * SaveEntityRequest specialised to TransferTransferDTO, with no members of its own.
 */
using SyvaVan.Common.TransferObjects.Transfer;

namespace SyvaVan.Common.Requests.Transfer
{
    public sealed class SaveTransferTransferRequest : SaveEntityRequest<TransferTransferDTO>
    {
    }
}
