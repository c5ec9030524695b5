/*
 * Saves a CostAdjustmentFullDTO through SaveEntityRequest, adding no members.
 */
using SyvaVan.Common.TransferObjects.Admin;

namespace SyvaVan.Common.Requests.Admin
{
    public sealed class SaveCostAdjustmentRequest : SaveEntityRequest<CostAdjustmentFullDTO>
    {
    }
}
