using SyvaVan.Common.TransferObjects.Report;

namespace SyvaVan.Common.Responses.Report
{
    /// <summary>
    /// Paged search results for label settings.
    /// </summary>
    public sealed class LabelSettingSearchResponse : SearchEntityResponse<LabelSettingHeaderDTO>
    {
    }
}
