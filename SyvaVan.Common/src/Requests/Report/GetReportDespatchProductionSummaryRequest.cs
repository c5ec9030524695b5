namespace SyvaVan.Common.Requests.Report
{
    using SyvaVan.Common.TransferObjects.Report;

    /// <summary>
    /// Request object for Get
    /// </summary>
    public sealed class GetReportDespatchProductionSummaryRequest : SearchEntityRequest<ReportDespatchProductionSummaryFilterDTO>
    {
    }
}
