/*
 * Returns one transfer object in Entity.
 */
using SyvaVan.Common.TransferObjects.Transfer;

namespace SyvaVan.Common.Responses.Transfer
{
    public sealed class TransferResponse : EntityResponse<TransferDTO>
    {
    }
}
