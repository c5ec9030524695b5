/*
 * Single-entity response typed to CostAdjustmentFullDTO, adding nothing beyond EntityResponse.
 */
using SyvaVan.Common.TransferObjects.Admin;

namespace SyvaVan.Common.Responses.Admin
{
    public sealed class CostAdjustmentResponse : EntityResponse<CostAdjustmentFullDTO>
    {
    }
}
