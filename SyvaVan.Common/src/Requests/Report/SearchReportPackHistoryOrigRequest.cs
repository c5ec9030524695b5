/*
 * Sealed search request typed on ReportPackHistoryFilterDTO, sharing that filter with
 * SearchReportPackHistoryRequest.
 */
using Agatha.Common;
using SyvaVan.Common.TransferObjects.Report;

namespace SyvaVan.Common.Requests.Report
{
    public sealed class SearchReportPackHistoryOrigRequest : SearchEntityRequest<ReportPackHistoryFilterDTO> { }
}
