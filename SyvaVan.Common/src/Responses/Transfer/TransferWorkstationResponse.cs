/*
 * Returns one transfer workstation object in Entity.
 */
using SyvaVan.Common.TransferObjects.Transfer;

namespace SyvaVan.Common.Responses.Transfer
{
    public sealed class TransferWorkstationResponse : EntityResponse<TransferWorkstationDTO>
    {
    }
}
