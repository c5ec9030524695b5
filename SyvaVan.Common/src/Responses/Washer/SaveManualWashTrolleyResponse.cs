/*
 * Returns the manual wash trolley objects from a save as a list.
 */
using SyvaVan.Common.TransferObjects.Despatch;

namespace SyvaVan.Common.Responses.Washer
{
    public sealed class SaveManualWashTrolleyResponse : EntityListResponse<ManualWashTrolleyDTO>
    {
    }
}
