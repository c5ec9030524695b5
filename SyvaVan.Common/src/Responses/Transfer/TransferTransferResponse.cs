/*
 * Returns one TransferTransferDTO object in Entity.
 */
using SyvaVan.Common.TransferObjects.Transfer;

namespace SyvaVan.Common.Responses.Transfer
{
    public sealed class TransferTransferResponse : EntityResponse<TransferTransferDTO>
    {
    }
}
