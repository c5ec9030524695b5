using SyvaVan.Common.TransferObjects.Report;

namespace SyvaVan.Common.Responses.Report
{
    /// <summary>
    /// Paged results of the autoclave content report.
    /// </summary>
    public sealed class ReportAutoclaveContentResponse : SearchEntityResponse<ReportAutoclaveContentDTO>
    {
    }
}
