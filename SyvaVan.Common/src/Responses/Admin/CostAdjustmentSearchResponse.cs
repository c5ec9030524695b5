/*
 * Search response that returns CostAdjustmentHeaderDTO rows and adds no members of its own.
 */
using SyvaVan.Common.TransferObjects.Admin;

namespace SyvaVan.Common.Responses.Admin
{
    public sealed class CostAdjustmentSearchResponse : SearchEntityResponse<CostAdjustmentHeaderDTO>
    {
    }
}
