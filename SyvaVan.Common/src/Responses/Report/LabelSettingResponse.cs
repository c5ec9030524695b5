using SyvaVan.Common.TransferObjects.Report;

namespace SyvaVan.Common.Responses.Report
{
    /// <summary>
    /// Reply returning a label setting with full detail.
    /// </summary>
    public sealed class LabelSettingResponse : EntityResponse<LabelSettingFullDTO>
    {
    }
}
