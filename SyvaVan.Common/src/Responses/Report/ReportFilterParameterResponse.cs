using SyvaVan.Common.TransferObjects.Report;

namespace SyvaVan.Common.Responses.Report
{
    /// <summary>
    /// One saved filter of a report, with its stored filter data.
    /// </summary>
    public sealed class ReportFilterParameterResponse : EntityResponse<ReportFilterParameterDTO>
    {
    }
}
