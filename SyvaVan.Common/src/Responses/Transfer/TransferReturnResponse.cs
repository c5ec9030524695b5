/*
 * Returns one transfer return object in Entity.
 */
using SyvaVan.Common.TransferObjects.Transfer;

namespace SyvaVan.Common.Responses.Transfer
{
    public sealed class TransferReturnResponse : EntityResponse<TransferReturnDTO>
    {
    }
}
