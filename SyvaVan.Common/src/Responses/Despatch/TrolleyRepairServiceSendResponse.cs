/*
 * EntityResponse over DespatchTrolleySendToRepairServiceDTO; the class is empty.
 */
using SyvaVan.Common.TransferObjects.Despatch;

namespace SyvaVan.Common.Responses.Despatch
{
    public sealed class TrolleyRepairServiceSendResponse : EntityResponse<DespatchTrolleySendToRepairServiceDTO>
    {
    }
}
