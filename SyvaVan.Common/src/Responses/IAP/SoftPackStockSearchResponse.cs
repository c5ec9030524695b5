/*
 * Search response whose rows are SoftPackStockHeaderDTO; adds nothing.
 */
using SyvaVan.Common.TransferObjects.IAP;

namespace SyvaVan.Common.Responses.IAP
{
    public sealed class SoftPackStockSearchResponse : SearchEntityResponse<SoftPackStockHeaderDTO>
    {   
    }
}
