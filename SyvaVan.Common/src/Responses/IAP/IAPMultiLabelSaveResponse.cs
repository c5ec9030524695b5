/*
 * Carries a MainLabelDataSourceDTO from the Report transfer objects via EntityResponse.
 */
namespace SyvaVan.Common.Responses.IAP
{
    using SyvaVan.Common.TransferObjects.Report;

    public sealed class IAPMultiLabelSaveResponse : EntityResponse<MainLabelDataSourceDTO>
    {
    }
}
