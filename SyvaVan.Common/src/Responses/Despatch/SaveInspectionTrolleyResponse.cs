/*
 * List response of InspectionTrolleyDTO items; the class body is empty.
 */
using SyvaVan.Common.TransferObjects.Despatch;

namespace SyvaVan.Common.Responses.Despatch
{
    public sealed class SaveInspectionTrolleyResponse : EntityListResponse<InspectionTrolleyDTO>
    {
    }
}
