/*
 * Sealed search request on ReportPackHistoryFilterDTO; only its type differs from
 * SearchReportPackHistoryOrigRequest.
 */
using Agatha.Common;
using SyvaVan.Common.TransferObjects.Report;

namespace SyvaVan.Common.Requests.Report
{
    public sealed class SearchReportPackHistoryRequest : SearchEntityRequest<ReportPackHistoryFilterDTO> { }
}
