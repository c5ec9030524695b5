using SyvaVan.Common.TransferObjects.Report;

namespace SyvaVan.Common.Responses.Report
{
    /// <summary>
    /// Unpaged list of the saved filters of one report.
    /// </summary>
    public sealed class ReportFilterParameterListResponse : EntityListResponse<ReportFilterParameterDTO>
    {
    }
}
