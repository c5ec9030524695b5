/*
 * EntityResponse over IAPAlternativePackingDTO that also carries a MainLabelDataSourceDTO in
 * LabelData, null until assigned.
 */
using SyvaVan.Common.TransferObjects.IAP;
using SyvaVan.Common.TransferObjects.Report;

namespace SyvaVan.Common.Responses.IAP
{
    public sealed class IAPAlternativePackingResponse : EntityResponse<IAPAlternativePackingDTO>
    {
        public MainLabelDataSourceDTO LabelData { get; set; }
    }
}
