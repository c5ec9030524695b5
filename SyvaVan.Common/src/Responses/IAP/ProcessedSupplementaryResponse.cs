/*
 * List response of MainLabelDataSourceDTO items, the label type IAPAlternativePackingResponse also
 * carries.
 */
using SyvaVan.Common.TransferObjects.Report;

namespace SyvaVan.Common.Responses.IAP
{
    public sealed class ProcessedSupplementaryResponse : EntityListResponse<MainLabelDataSourceDTO>
    {
    }
}
