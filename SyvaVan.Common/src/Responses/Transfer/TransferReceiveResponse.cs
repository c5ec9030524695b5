/*
 * Returns one transfer receive object in Entity.
 */
using SyvaVan.Common.TransferObjects.Transfer;

namespace SyvaVan.Common.Responses.Transfer
{
    public sealed class TransferReceiveResponse : EntityResponse<TransferReceiveDTO>
    {
    }
}
