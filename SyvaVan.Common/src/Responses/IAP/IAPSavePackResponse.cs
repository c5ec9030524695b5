/*
 * Derives from EntityResponse over IAPPackDTO and also returns label data as a
 * MainLabelDataSourceDTO.
 */
namespace SyvaVan.Common.Responses.IAP
{
    using SyvaVan.Common.TransferObjects.IAP;
    using SyvaVan.Common.TransferObjects.Report;

    public sealed class IAPSavePackResponse : EntityResponse<IAPPackDTO>
    {
        public MainLabelDataSourceDTO LabelData { get; set; }
    }
}
