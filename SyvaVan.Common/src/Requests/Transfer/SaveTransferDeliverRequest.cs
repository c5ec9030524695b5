/*
 * SaveEntityRequest over TransferReceiveDTO, the same payload type that SaveTransferReceiveRequest
 * uses.
 */
using SyvaVan.Common.TransferObjects.Transfer;

namespace SyvaVan.Common.Requests.Transfer
{
    public sealed class SaveTransferDeliverRequest : SaveEntityRequest<TransferReceiveDTO>
    {
    }
}
