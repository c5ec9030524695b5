/*
 * Returns the transfer print data as one object in Entity.
 */
using SyvaVan.Common.TransferObjects.Transfer;

namespace SyvaVan.Common.Responses.Transfer
{
    public sealed class TransferPrintResponse : EntityResponse<TransferPrintDTO>
    {
    }
}
